using System;
using UnityEngine;

/// <summary>
/// A countdown stepped by its owner: each call to <see cref="Update"/> takes the frame's scaled time off what is left,
/// and when nothing is left the timer stops and calls <see cref="m_OnDone"/> once.
/// </summary>
public class Timer
{
	#region Delegates
	/// <summary>
	/// Called when the countdown reaches zero.
	/// </summary>
	public delegate void OnDone();
	#endregion

	#region Public fields
	/// <summary>
	/// Called once each time the countdown reaches zero.
	/// </summary>
	public OnDone m_OnDone;

	/// <summary>
	/// Called on each update of a running countdown, after the time has been taken off.
	/// </summary>
	public Action m_OnUpdate;
	#endregion

	#region Vars
	/// <summary>
	/// The time the countdown starts from, in seconds.
	/// </summary>
	private float m_StartTime;

	/// <summary>
	/// The time left, in seconds.
	/// </summary>
	private float m_TimeLeft;

	/// <summary>
	/// Whether the countdown is running.
	/// </summary>
	private bool m_IsStarted;

	/// <summary>
	/// Whether the countdown reached zero since it was last started.
	/// </summary>
	private bool m_IsDone;

	/// <summary>
	/// Whether the countdown is held where it is.
	/// </summary>
	private bool m_IsPaused;
	#endregion

	#region Constructors
	/// <summary>
	/// A timer of no duration, not started.
	/// </summary>
	public Timer() : this(0f, false)
	{
	}

	/// <summary>
	/// A timer of the given duration, not started.
	/// </summary>
	/// <param name="startTime">The time the countdown starts from, in seconds</param>
	public Timer(float startTime) : this(startTime, false)
	{
	}

	/// <summary>
	/// A timer of the given duration, started at once or not.
	/// </summary>
	/// <param name="startTime">The time the countdown starts from, in seconds</param>
	/// <param name="startNow">Whether the countdown starts at construction</param>
	public Timer(float startTime, bool startNow)
	{
		m_StartTime = startTime;
		m_TimeLeft = startTime;
		if(startNow)
		{
			Start();
		}
	}
	#endregion

	#region Public properties
	/// <summary>
	/// The time the countdown starts from, in seconds. Setting it doesn't change a running countdown.
	/// </summary>
	public float StartTime
	{
		get
		{
			return m_StartTime;
		}
		set
		{
			m_StartTime = value;
		}
	}

	/// <summary>
	/// The time left, in seconds.
	/// </summary>
	public float TimeLeft
	{
		get
		{
			return m_TimeLeft;
		}
	}

	/// <summary>
	/// The time spent since the countdown started, in seconds.
	/// </summary>
	public float TimeSpent
	{
		get
		{
			return m_StartTime - m_TimeLeft;
		}
	}

	/// <summary>
	/// The part of the countdown spent, from 0 at the start to 1 at the end; 1 for a timer of no duration.
	/// </summary>
	public float Ratio
	{
		get
		{
			return m_StartTime > 0f ? Mathf.Clamp01(TimeSpent / m_StartTime) : 1f;
		}
	}

	/// <summary>
	/// Whether the countdown is running (it stops when done, stopped or reset).
	/// </summary>
	public bool IsStarted
	{
		get
		{
			return m_IsStarted;
		}
	}

	/// <summary>
	/// Whether the countdown reached zero since it was last started.
	/// </summary>
	public bool IsDone
	{
		get
		{
			return m_IsDone;
		}
	}

	/// <summary>
	/// Whether the countdown is held by <see cref="Pause"/>.
	/// </summary>
	public bool IsPaused
	{
		get
		{
			return m_IsPaused;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Starts the countdown from <see cref="StartTime"/>, whatever state it was in.
	/// </summary>
	public void Start()
	{
		m_TimeLeft = m_StartTime;
		m_IsStarted = true;
		m_IsDone = false;
		m_IsPaused = false;
	}

	/// <summary>
	/// Sets <see cref="StartTime"/> and starts the countdown from it.
	/// </summary>
	/// <param name="startTime">The time the countdown starts from, in seconds</param>
	public void Start(float startTime)
	{
		m_StartTime = startTime;
		Start();
	}

	/// <summary>
	/// Starts the countdown again from <see cref="StartTime"/>; safe to call from <see cref="m_OnDone"/>.
	/// </summary>
	public void Restart()
	{
		Start();
	}

	/// <summary>
	/// Stops the countdown where it is, without calling <see cref="m_OnDone"/>.
	/// </summary>
	public void Stop()
	{
		m_IsStarted = false;
	}

	/// <summary>
	/// Holds the countdown where it is: updates no longer take time off, and it can't reach zero until started again.
	/// </summary>
	public void Pause()
	{
		m_IsPaused = true;
	}

	/// <summary>
	/// Stops the countdown and puts it back to <see cref="StartTime"/>, neither done nor paused.
	/// </summary>
	public void Reset()
	{
		m_TimeLeft = m_StartTime;
		m_IsStarted = false;
		m_IsDone = false;
		m_IsPaused = false;
	}

	/// <summary>
	/// Takes the frame's scaled time off a running countdown, calls <see cref="m_OnUpdate"/>, and when nothing is left
	/// stops the countdown and calls <see cref="m_OnDone"/>.
	/// </summary>
	public void Update()
	{
		if(!m_IsStarted || m_IsPaused)
		{
			return;
		}

		m_TimeLeft = Mathf.Max(0f, m_TimeLeft - Time.deltaTime);

		if(m_OnUpdate != null)
		{
			m_OnUpdate();
		}

		if(m_TimeLeft <= 0f)
		{
			// The state is set first, so the callback may start the timer again.
			m_IsStarted = false;
			m_IsDone = true;
			if(m_OnDone != null)
			{
				m_OnDone();
			}
		}
	}
	#endregion
}
