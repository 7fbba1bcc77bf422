using System;
using UnityEngine;

namespace TelraTia.SaveManagerModule.Telemetry
{
	/// <summary>
	/// Reports what happens to the save files: events and exceptions, under the tag of the part that sends them. They
	/// go to the log until the telemetry facade takes them.
	/// </summary>
	public static class SaveManagerTelemetry
	{
		#region Types
		/// <summary>
		/// What is reported.
		/// </summary>
		public enum eEventType
		{
			MODULE_UPDATE_FAILURE,
			MODULE_UPDATE_SUCCESS,
			SAVE_FILE_READ_EXCEPTION,
			SAVE_FILE_WRITE_EXCEPTION,
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Reports an event.
		/// </summary>
		/// <param name="tag">The part that sends it</param>
		/// <param name="type">The event</param>
		/// <param name="data">What goes with it, or null</param>
		public static void SendEvent(string tag, eEventType type, object data)
		{
			Debug.Log(string.Format("[{0}] {1} {2}", tag, type, data));
		}

		/// <summary>
		/// Reports an exception that the exception itself describes.
		/// </summary>
		/// <param name="tag">The part that sends it</param>
		/// <param name="e">The exception</param>
		public static void SendException(string tag, Exception e)
		{
			Debug.LogWarning(string.Format("[{0}] {1}: {2}", tag, e.GetType().Name, e.Message));
		}

		/// <summary>
		/// Reports an exception as an event.
		/// </summary>
		/// <param name="tag">The part that sends it</param>
		/// <param name="type">The event</param>
		/// <param name="e">The exception</param>
		public static void SendException(string tag, eEventType type, Exception e)
		{
			Debug.LogWarning(string.Format("[{0}] {1} {2}: {3}", tag, type, e.GetType().Name, e.Message));
		}
		#endregion
	}
}
