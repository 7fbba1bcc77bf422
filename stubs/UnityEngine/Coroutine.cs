// Part of the stand-in for the Unity engine: a running coroutine and its scheduler state.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A coroutine started with <see cref="MonoBehaviour.StartCoroutine(IEnumerator)"/>. Yielding it from
	/// another coroutine waits until it finishes.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		#region Constants

		private const int k_WaitFrame = 0;
		private const int k_WaitSeconds = 1;
		private const int k_WaitEndOfFrame = 2;
		private const int k_WaitCoroutine = 4;
		private const int k_WaitOperation = 5;

		#endregion

		#region Fields

		private readonly MonoBehaviour m_Owner;
		private readonly IEnumerator m_Routine;
		private readonly string m_MethodName;
		private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		private int m_WaitKind;
		private object m_WaitObject;
		private float m_WaitUntilTime;
		private int m_TargetStep;
		private bool m_Done;
		private bool m_Running;

		#endregion

		#region Construction

		/// <summary>Creates the coroutine; the scheduler runs it.</summary>
		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}

		#endregion

		#region Properties

		/// <summary>The behaviour running the coroutine.</summary>
		internal MonoBehaviour Owner
		{
			get { return m_Owner; }
		}

		/// <summary>The enumerator the coroutine was started with.</summary>
		internal IEnumerator Routine
		{
			get { return m_Routine; }
		}

		/// <summary>The method name when started by name, else null.</summary>
		internal string MethodName
		{
			get { return m_MethodName; }
		}

		/// <summary>True once finished or stopped.</summary>
		internal bool IsDone
		{
			get { return m_Done; }
		}

		/// <summary>True when waiting for the end of the frame.</summary>
		internal bool WaitsForEndOfFrame
		{
			get { return m_WaitKind == k_WaitEndOfFrame; }
		}

		/// <summary>The coroutine this one waits on, if any.</summary>
		internal Coroutine WaitedCoroutine
		{
			get { return m_WaitKind == k_WaitCoroutine ? (Coroutine)m_WaitObject : null; }
		}

		#endregion

		#region Scheduling

		/// <summary>Is the current wait over (for the regular after-Update pass)?</summary>
		internal bool IsReadyAfterUpdate()
		{
			if (m_Done || m_Running || EngineLoop.StepIndex < m_TargetStep)
			{
				return false;
			}
			switch (m_WaitKind)
			{
				case k_WaitFrame:
					return true;
				case k_WaitSeconds:
					return Time.time >= m_WaitUntilTime;
				case k_WaitCoroutine:
					return ((Coroutine)m_WaitObject).IsDone;
				case k_WaitOperation:
					return ((AsyncOperation)m_WaitObject).isDone;
				default:
					return false;
			}
		}

		/// <summary>Is the coroutine waiting for this frame's end?</summary>
		internal bool IsReadyAtEndOfFrame()
		{
			return !m_Done && !m_Running && m_WaitKind == k_WaitEndOfFrame && EngineLoop.StepIndex >= m_TargetStep;
		}

		/// <summary>Runs the coroutine up to its next yield (or its end).</summary>
		internal void Resume()
		{
			if (m_Done || m_Running)
			{
				return;
			}
			m_Running = true;
			try
			{
				while (!m_Done)
				{
					if (m_Owner.IsDestroyed)
					{
						Finish();
						return;
					}
					IEnumerator top = m_Stack.Peek();
					bool hasNext;
					try
					{
						hasNext = top.MoveNext();
					}
					catch (Exception exception)
					{
						Debug.LogException(exception, m_Owner);
						Finish();
						return;
					}
					if (m_Done)
					{
						return;
					}
					if (!hasNext)
					{
						m_Stack.Pop();
						if (m_Stack.Count == 0)
						{
							Finish();
							return;
						}
						continue;
					}
					object current = top.Current;
					IEnumerator nested = current as IEnumerator;
					if (nested != null)
					{
						m_Stack.Push(nested);
						continue;
					}
					SetWait(current);
					return;
				}
			}
			finally
			{
				m_Running = false;
			}
		}

		/// <summary>Stops the coroutine.</summary>
		internal void Stop()
		{
			if (!m_Done)
			{
				m_Done = true;
				m_Owner.RemoveCoroutine(this);
			}
		}

		private void SetWait(object instruction)
		{
			m_WaitObject = instruction;
			m_TargetStep = EngineLoop.StepIndex + 1;
			if (instruction is WaitForSeconds seconds)
			{
				m_WaitKind = k_WaitSeconds;
				m_WaitUntilTime = Time.time + seconds.Seconds;
			}
			else if (instruction is WaitForEndOfFrame)
			{
				m_WaitKind = k_WaitEndOfFrame;
				m_TargetStep = EngineLoop.EndOfFrameStepForNewWaits();
			}
			else if (instruction is Coroutine other)
			{
				m_WaitKind = k_WaitCoroutine;
				if (!other.IsDone)
				{
					m_TargetStep = EngineLoop.StepIndex;
				}
			}
			else if (instruction is AsyncOperation)
			{
				m_WaitKind = k_WaitOperation;
			}
			else
			{
				m_WaitKind = k_WaitFrame;
			}
		}

		private void Finish()
		{
			Stop();
			EngineLoop.ResumeWaitersOf(this);
		}

		#endregion
	}
}
