// Part of the stand-in for the Unity engine: waits until a predicate is true.
using System;

namespace UnityEngine
{
	/// <summary>Suspends the coroutine until the predicate returns true.</summary>
	public sealed class WaitUntil : CustomYieldInstruction
	{
		#region Fields

		private readonly Func<bool> m_Predicate;

		#endregion

		#region Construction

		/// <summary>Creates the instruction.</summary>
		public WaitUntil(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		#endregion

		#region Properties

		/// <summary>True while the predicate is false.</summary>
		public override bool keepWaiting
		{
			get { return !m_Predicate(); }
		}

		#endregion
	}
}
