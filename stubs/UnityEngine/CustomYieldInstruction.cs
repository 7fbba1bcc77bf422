// Part of the stand-in for the Unity engine: base class of custom yield instructions.
using System.Collections;

namespace UnityEngine
{
	/// <summary>A yield instruction that keeps the coroutine suspended while <see cref="keepWaiting"/> is true.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		#region Properties

		/// <summary>While true the coroutine stays suspended; checked once a frame.</summary>
		public abstract bool keepWaiting { get; }

		/// <summary>Always null: the scheduler waits one frame between checks.</summary>
		public object Current
		{
			get { return null; }
		}

		#endregion

		#region IEnumerator

		/// <summary>Returns <see cref="keepWaiting"/>.</summary>
		public bool MoveNext()
		{
			return keepWaiting;
		}

		/// <summary>Does nothing.</summary>
		public virtual void Reset()
		{
		}

		#endregion
	}
}
