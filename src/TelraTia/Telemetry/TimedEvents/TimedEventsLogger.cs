using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using TelraTia.JsonUtilities;

namespace TelraTia.Telemetry.TimedEvents
{
	/// <summary>
	/// Logs a timed event whose time is reported (it ended, or its time was flushed) as a telemetry event: its
	/// parameters and the seconds counted.
	/// </summary>
	public class TimedEventsLogger
	{
		#region Constants
		/// <summary>
		/// The parameter that holds the seconds counted.
		/// </summary>
		public const string DURATION_PARAMETER_KEY = "DURATION";
		#endregion

		#region Vars
		private bool m_IsEnabled = true;
		#endregion

		#region Constructors
		/// <summary>
		/// A logger for the timed events manager of the given save key.
		/// </summary>
		/// <param name="saveManagerKey">The manager's save key; the logger keeps nothing of its own under it</param>
		public TimedEventsLogger(string saveManagerKey)
		{
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Whether reported timed events are logged.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return m_IsEnabled;
			}
			set
			{
				m_IsEnabled = value;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Logs the timer's event with its parameters and the seconds counted.
		/// </summary>
		/// <param name="timer">The timer</param>
		public void LogEvent(TelemetryTimer timer)
		{
			if(!m_IsEnabled)
			{
				return;
			}

			Dictionary<string, string> parameters = new Dictionary<string, string>();
			Hashtable savedParameters = timer.ParametersJson.hashtableFromJson();
			if(savedParameters != null)
			{
				foreach(DictionaryEntry parameter in savedParameters)
				{
					parameters[(string)parameter.Key] = Convert.ToString(parameter.Value, CultureInfo.InvariantCulture);
				}
			}
			parameters[DURATION_PARAMETER_KEY] = timer.AccumulatedTime.ToString(CultureInfo.InvariantCulture);
			LandanoTelemetry.LogEvent(timer.EventName, parameters);
		}
		#endregion
	}
}
