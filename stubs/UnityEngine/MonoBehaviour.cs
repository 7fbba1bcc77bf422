// Part of the stand-in for the Unity engine: base class of game scripts (messages, coroutines, invokes).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Base class for scripts. The engine calls Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate,
	/// OnDisable, OnDestroy and the application messages by name, public or private.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		#region Fields

		private readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		#endregion

		#region Coroutines

		/// <summary>Starts a coroutine; its body runs at once up to its first yield.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutineInternal(routine, null);
		}

		/// <summary>Starts the coroutine method with the given name.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		/// <summary>Starts the coroutine method with the given name and one argument.</summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = MessageCache.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (method == null && value == null)
			{
				method = MessageCache.FindMethod(GetType(), methodName, 1);
			}
			if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)method.Invoke(this, args);
			}
			catch (TargetInvocationException exception)
			{
				Debug.LogException(exception.InnerException ?? exception, this);
				return null;
			}
			return StartCoroutineInternal(routine, methodName);
		}

		/// <summary>Stops the given coroutine.</summary>
		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.Owner == this)
			{
				routine.Stop();
			}
		}

		/// <summary>Stops the coroutine started with the given enumerator.</summary>
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine coroutine in m_Coroutines.ToArray())
			{
				if (coroutine.Routine == routine)
				{
					coroutine.Stop();
				}
			}
		}

		/// <summary>Stops every coroutine started by name with the given method name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine coroutine in m_Coroutines.ToArray())
			{
				if (coroutine.MethodName == methodName)
				{
					coroutine.Stop();
				}
			}
		}

		/// <summary>Stops every coroutine running on this behaviour.</summary>
		public void StopAllCoroutines()
		{
			foreach (Coroutine coroutine in m_Coroutines.ToArray())
			{
				coroutine.Stop();
			}
			m_Coroutines.Clear();
		}

		#endregion

		#region Invoke

		/// <summary>Calls the method with the given name after <paramref name="time"/> seconds.</summary>
		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(new InvokeCall(this, methodName, Time.time + Math.Max(0f, time), -1f));
		}

		/// <summary>Is any Invoke pending on this behaviour?</summary>
		public bool IsInvoking()
		{
			return EngineLoop.IsInvoking(this, null);
		}

		/// <summary>Is an Invoke of the given method pending on this behaviour?</summary>
		public bool IsInvoking(string methodName)
		{
			return EngineLoop.IsInvoking(this, methodName);
		}

		#endregion

		#region Logging

		#endregion

		#region Engine hooks

		/// <summary>Sends Awake.</summary>
		internal override void EngineAwake()
		{
			MessageCache.Send(this, "Awake");
		}

		/// <summary>Sends OnEnable.</summary>
		internal override void EngineOnEnable()
		{
			MessageCache.Send(this, "OnEnable");
		}

		/// <summary>Sends OnDisable.</summary>
		internal override void EngineOnDisable()
		{
			MessageCache.Send(this, "OnDisable");
		}

		/// <summary>Sends OnDestroy.</summary>
		internal override void EngineOnDestroy()
		{
			MessageCache.Send(this, "OnDestroy");
		}

		/// <summary>Forgets a finished or stopped coroutine.</summary>
		internal void RemoveCoroutine(Coroutine coroutine)
		{
			m_Coroutines.Remove(coroutine);
		}

		private Coroutine StartCoroutineInternal(IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (IsDestroyed || gameObject == null || !gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine, methodName);
			m_Coroutines.Add(coroutine);
			EngineLoop.AddCoroutine(coroutine);
			coroutine.Resume();
			return coroutine;
		}

		#endregion
	}
}
