using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls a method later: on the next frame, or after some seconds of scaled time. Calls made with a tag can be
/// cancelled together. The pending calls are held and made by a runner object, created with the first call and kept
/// across scene loads.
/// </summary>
public static class DelayCall
{
	#region Types
	/// <summary>
	/// A call waiting for its frame and its time.
	/// </summary>
	private class PendingCall
	{
		/// <summary>
		/// The method to call.
		/// </summary>
		public Action m_Callback;

		/// <summary>
		/// The tag it was made with.
		/// </summary>
		public string m_Tag;

		/// <summary>
		/// The frame it was made in; it is not called before a later frame.
		/// </summary>
		public int m_Frame;

		/// <summary>
		/// The scaled time from which it is called.
		/// </summary>
		public float m_Time;
	}

	/// <summary>
	/// The runner object's component: it holds the pending calls and makes them when they are due.
	/// </summary>
	private class Runner : MonoBehaviour
	{
		/// <summary>
		/// The calls not made yet, in the order they were asked for.
		/// </summary>
		public readonly List<PendingCall> m_PendingCalls = new List<PendingCall>();

		/// <summary>
		/// Makes the calls whose frame and time have come, in the order they were asked for. A call may ask for new
		/// ones; they wait at least until the next frame.
		/// </summary>
		private void Update()
		{
			foreach(PendingCall call in m_PendingCalls.ToArray())
			{
				if(call.m_Frame < Time.frameCount && call.m_Time <= Time.time && m_PendingCalls.Remove(call))
				{
					call.m_Callback();
				}
			}
		}
	}
	#endregion

	#region Vars
	/// <summary>
	/// The runner, null until the first call or once destroyed.
	/// </summary>
	private static Runner s_Runner;
	#endregion

	#region Public Methods
	/// <summary>
	/// Calls a method on the next frame.
	/// </summary>
	/// <param name="callback">The method</param>
	public static void ByOneFrame(Action callback)
	{
		Add(callback, 0f, string.Empty);
	}

	/// <summary>
	/// Calls a method once the given seconds of scaled time have passed, no sooner than the next frame.
	/// </summary>
	/// <param name="seconds">The delay, in seconds</param>
	/// <param name="callback">The method</param>
	/// <param name="tag">A tag that <see cref="CancelWithTag"/> can cancel the call by</param>
	public static void BySeconds(float seconds, Action callback, string tag = "")
	{
		Add(callback, seconds, tag);
	}

	/// <summary>
	/// Cancels every pending call made with the given tag.
	/// </summary>
	/// <param name="tag">The tag</param>
	public static void CancelWithTag(string tag)
	{
		if(s_Runner != null)
		{
			s_Runner.m_PendingCalls.RemoveAll(call => call.m_Tag == tag);
		}
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Adds a pending call, creating the runner when there is none.
	/// </summary>
	/// <param name="callback">The method</param>
	/// <param name="seconds">The delay, in seconds</param>
	/// <param name="tag">The tag</param>
	private static void Add(Action callback, float seconds, string tag)
	{
		if(s_Runner == null)
		{
			GameObject runnerObject = new GameObject(typeof(DelayCall).Name);
			UnityEngine.Object.DontDestroyOnLoad(runnerObject);
			s_Runner = runnerObject.AddComponent<Runner>();
		}

		s_Runner.m_PendingCalls.Add(new PendingCall
		{
			m_Callback = callback,
			m_Tag = tag,
			m_Frame = Time.frameCount,
			m_Time = Time.time + seconds
		});
	}
	#endregion
}
