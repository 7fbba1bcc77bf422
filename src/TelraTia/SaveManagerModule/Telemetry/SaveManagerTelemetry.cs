using System;
using System.Collections.Generic;
using TelraTia.Telemetry;

namespace TelraTia.SaveManagerModule.Telemetry
{
	/// <summary>
	/// Reports what happens to the save files, events and exceptions, to telemetry as debug events: the event (or the
	/// exception's type) with the TAG of the part that sends it and what goes with it as DATA.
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
			Send(tag, type.ToString(), data);
		}

		/// <summary>
		/// Reports an exception that the exception itself describes.
		/// </summary>
		/// <param name="tag">The part that sends it</param>
		/// <param name="e">The exception</param>
		public static void SendException(string tag, Exception e)
		{
			Send(tag, e.GetType().Name, e.Message);
		}

		/// <summary>
		/// Reports an exception as an event.
		/// </summary>
		/// <param name="tag">The part that sends it</param>
		/// <param name="type">The event</param>
		/// <param name="e">The exception</param>
		public static void SendException(string tag, eEventType type, Exception e)
		{
			Send(tag, type.ToString(), e.GetType().Name + ": " + e.Message);
		}
		#endregion

		#region Private Methods
		private static void Send(string tag, string typeName, object data)
		{
			Dictionary<string, string> parameters = new Dictionary<string, string> { { "TAG", tag } };
			if (data != null)
			{
				parameters.Add("DATA", data.ToString());
			}
			LandanoTelemetry.LogDebug(typeName, parameters);
		}
		#endregion
	}
}
