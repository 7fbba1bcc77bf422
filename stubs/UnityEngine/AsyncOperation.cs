// Part of the stand-in for the Unity engine: an asynchronous operation finished by a later frame step.
using System;

namespace UnityEngine
{
	/// <summary>
	/// An asynchronous operation (scene load/unload, resource load, ...). Coroutines can yield it to wait
	/// until <see cref="isDone"/>.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		#region Fields

		private Action m_Work;
		private bool m_IsDone;
		private Action<AsyncOperation> m_Completed;

		#endregion

		#region Construction

		/// <summary>Creates an operation that is not queued (never completes by itself).</summary>
		public AsyncOperation()
		{
		}

		/// <summary>Creates an operation whose work runs when the engine completes it.</summary>
		internal AsyncOperation(Action work)
		{
			m_Work = work;
		}

		#endregion

		#region Properties

		/// <summary>Has the operation finished?</summary>
		public bool isDone
		{
			get { return m_IsDone; }
		}

		#endregion

		#region Events

		/// <summary>Raised when the operation completes; a handler added afterwards is called at once.</summary>
		public event Action<AsyncOperation> completed
		{
			add
			{
				if (m_IsDone)
				{
					value?.Invoke(this);
				}
				else
				{
					m_Completed += value;
				}
			}
			remove
			{
				m_Completed -= value;
			}
		}

		#endregion

		#region Internal

		/// <summary>Sets the work run on completion.</summary>
		internal void SetWork(Action work)
		{
			m_Work = work;
		}

		/// <summary>Runs the work (once), marks the operation done and raises <see cref="completed"/>.</summary>
		internal void Complete()
		{
			if (m_IsDone)
			{
				return;
			}
			Action work = m_Work;
			m_Work = null;
			if (work != null)
			{
				work();
			}
			m_IsDone = true;
			Action<AsyncOperation> handlers = m_Completed;
			m_Completed = null;
			if (handlers != null)
			{
				foreach (Action<AsyncOperation> handler in handlers.GetInvocationList())
				{
					try
					{
						handler(this);
					}
					catch (Exception exception)
					{
						Debug.LogException(exception);
					}
				}
			}
		}

		#endregion
	}
}
