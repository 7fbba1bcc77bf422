using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls a method later: on the next frame, or after some seconds of scaled time. Calls made with a tag can be
/// cancelled together. The pending calls are checked each frame through <see cref="UpdateRunner"/>.
/// </summary>
public static class DelayCall
{
	#region Types
	/// <summary>
	/// A call waiting for its frame or its time.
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
	#endregion

	#region Vars
	/// <summary>
	/// The calls not made yet, in the order they were asked for.
	/// </summary>
	private static readonly List<PendingCall> s_PendingCalls = new List<PendingCall>();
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
		s_PendingCalls.RemoveAll(call => call.m_Tag == tag);
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Adds a pending call, and subscribes to the update runner.
	/// </summary>
	/// <param name="callback">The method</param>
	/// <param name="seconds">The delay, in seconds</param>
	/// <param name="tag">The tag</param>
	private static void Add(Action callback, float seconds, string tag)
	{
		s_PendingCalls.Add(new PendingCall
		{
			m_Callback = callback,
			m_Tag = tag,
			m_Frame = Time.frameCount,
			m_Time = Time.time + seconds
		});

		// Removed first so that it is subscribed once; subscribing makes the runner if there is none.
		UpdateRunner.UpdateCallback -= Update;
		UpdateRunner.UpdateCallback += Update;
	}

	/// <summary>
	/// Makes the calls whose frame and time have come, in the order they were asked for. A call may ask for new ones;
	/// they wait at least until the next frame.
	/// </summary>
	private static void Update()
	{
		PendingCall[] calls = s_PendingCalls.ToArray();
		foreach(PendingCall call in calls)
		{
			if(call.m_Frame < Time.frameCount && call.m_Time <= Time.time && s_PendingCalls.Remove(call))
			{
				call.m_Callback();
			}
		}

		if(s_PendingCalls.Count == 0)
		{
			UpdateRunner.UpdateCallback -= Update;
		}
	}
	#endregion
}
