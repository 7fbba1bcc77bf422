// Part of the stand-in for the Unity engine: waits while a predicate is true.
using System;

namespace UnityEngine
{
	/// <summary>Suspends the coroutine while the predicate returns true.</summary>
	public sealed class WaitWhile : CustomYieldInstruction
	{
		#region Fields

		private readonly Func<bool> m_Predicate;

		#endregion

		#region Construction

		/// <summary>Creates the instruction.</summary>
		public WaitWhile(Func<bool> predicate)
		{
			m_Predicate = predicate;
		}

		#endregion

		#region Properties

		/// <summary>True while the predicate is true.</summary>
		public override bool keepWaiting
		{
			get { return m_Predicate(); }
		}

		#endregion
	}
}
