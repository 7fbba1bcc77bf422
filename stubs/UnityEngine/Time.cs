// Part of the stand-in for the Unity engine: simulated frame time, advanced by UnityHost.Step.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Time information. All clocks are simulated: they only move when the host steps a frame.
	/// </summary>
	public class Time
	{
		#region Fields

		private static float s_DeltaTime;
		private static float s_UnscaledDeltaTime;
		private static double s_Time;
		private static double s_Realtime;
		private static double s_FixedTime;
		private static double s_LevelLoadTime;
		private static float s_TimeScale = 1f;
		private static float s_FixedDeltaTime = 0.02f;
		private static int s_FrameCount;
		private static bool s_InFixedStep;

		#endregion

		#region Properties

		/// <summary>Scaled seconds the last frame took (fixedDeltaTime inside FixedUpdate).</summary>
		public static float deltaTime
		{
			get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; }
		}

		/// <summary>Unscaled seconds the last frame took.</summary>
		public static float unscaledDeltaTime
		{
			get { return s_UnscaledDeltaTime; }
		}

		/// <summary>Scaled time at the start of this frame (fixedTime inside FixedUpdate).</summary>
		public static float time
		{
			get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); }
		}

		/// <summary>Simulated real time since startup (advanced by each host step).</summary>
		public static float realtimeSinceStartup
		{
			get { return (float)s_Realtime; }
		}

		/// <summary>Scaled time since the last scene was loaded in Single mode.</summary>
		public static float timeSinceLevelLoad
		{
			get { return (float)(s_Time - s_LevelLoadTime); }
		}

		/// <summary>Scale applied to time (0 pauses scaled time).</summary>
		public static float timeScale
		{
			get { return s_TimeScale; }
			set
			{
				if (value < 0f)
				{
					Debug.LogError("Time.timeScale is out of range. The value cannot be less than 0.");
					return;
				}
				s_TimeScale = value;
			}
		}

		/// <summary>Interval in seconds of the fixed (physics) steps.</summary>
		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = Math.Max(0.0001f, value); }
		}

		/// <summary>Number of frames stepped so far.</summary>
		public static int frameCount
		{
			get { return s_FrameCount; }
		}

		#endregion

		#region Engine

		/// <summary>Advances the clocks for a new frame.</summary>
		internal static void BeginFrame(float unscaledDelta)
		{
			if (unscaledDelta < 0f)
			{
				unscaledDelta = 0f;
			}
			s_UnscaledDeltaTime = unscaledDelta;
			s_DeltaTime = unscaledDelta * s_TimeScale;
			s_Time += s_DeltaTime;
			s_Realtime += unscaledDelta;
		}

		/// <summary>Starts the next fixed step if one is due this frame.</summary>
		internal static bool BeginFixedStep()
		{
			if (s_FixedTime + s_FixedDeltaTime > s_Time + 1e-6)
			{
				return false;
			}
			s_FixedTime += s_FixedDeltaTime;
			s_InFixedStep = true;
			return true;
		}

		/// <summary>Ends the current fixed step.</summary>
		internal static void EndFixedStep()
		{
			s_InFixedStep = false;
		}

		/// <summary>Ends the frame.</summary>
		internal static void EndFrame()
		{
			s_InFixedStep = false;
			s_FrameCount++;
		}

		/// <summary>Restarts timeSinceLevelLoad.</summary>
		internal static void MarkLevelLoaded()
		{
			s_LevelLoadTime = s_Time;
		}

		/// <summary>Back to startup values.</summary>
		internal static void Reset()
		{
			s_DeltaTime = 0f;
			s_UnscaledDeltaTime = 0f;
			s_Time = 0;
			s_Realtime = 0;
			s_FixedTime = 0;
			s_LevelLoadTime = 0;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_FrameCount = 0;
			s_InFixedStep = false;
		}

		#endregion
	}
}
