using System;
using UnityEngine;

namespace TelraTia.Initialization
{
	/// <summary>
	/// A step of the start, run by the <see cref="InitializationRunner"/>, that reports once whether it succeeded.
	/// </summary>
	public abstract class Initializer : ScriptableObject
	{
		#region Events
		/// <summary>
		/// Raised with the step and whether it succeeded.
		/// </summary>
		public event Action<Initializer, bool> Completed;
		#endregion

		#region Public Methods
		/// <summary>
		/// Starts the step.
		/// </summary>
		public abstract void Run();
		#endregion

		#region Protected Methods
		/// <summary>
		/// Reports that the step succeeded.
		/// </summary>
		protected void OnSuccess()
		{
			Completed?.Invoke(this, true);
		}

		/// <summary>
		/// Reports that the step failed.
		/// </summary>
		protected void OnFailure()
		{
			Completed?.Invoke(this, false);
		}
		#endregion
	}
}
