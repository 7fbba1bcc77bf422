using System.Collections;

using TelraTia.JsonUtilities;

using UnityEngine;

namespace TelraTia.Telemetry.TimedEvents
{
	/// <summary>
	/// The running time of a timed event: it adds each frame's time while started, and is saved and restored as a
	/// table.
	/// </summary>
	public class TelemetryTimer
	{
		#region Constants
		private static class Keys
		{
			public const string PARAMETERS = "Parameters";
			public const string ACCUMULATED_TIME = "AccumulatedTime";
			public const string IS_STARTED = "IsStarted";
			public const string EVENT_ID = "EventId";
		}
		#endregion

		#region Vars
		private string m_EventName;
		private string m_ParametersJson;
		private string m_EventId;
		private float m_AccumulatedTime;
		private bool m_IsStarted;
		#endregion

		#region Constructors
		/// <summary>
		/// A stopped timer at zero.
		/// </summary>
		/// <param name="eventName">The event's name</param>
		/// <param name="parametersJson">The event's parameters as a JSON object, or null</param>
		public TelemetryTimer(string eventName, string parametersJson)
		{
			m_EventName = eventName;
			m_ParametersJson = parametersJson;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// The event's name.
		/// </summary>
		public string EventName
		{
			get
			{
				return m_EventName;
			}
		}

		/// <summary>
		/// The event's parameters as a JSON object, or null.
		/// </summary>
		public string ParametersJson
		{
			get
			{
				return m_ParametersJson;
			}
		}

		/// <summary>
		/// The event's id in its session.
		/// </summary>
		public string EventId
		{
			get
			{
				return m_EventId;
			}
			set
			{
				m_EventId = value;
			}
		}

		/// <summary>
		/// The seconds counted since the timer was last reset.
		/// </summary>
		public float AccumulatedTime
		{
			get
			{
				return m_AccumulatedTime;
			}
		}

		/// <summary>
		/// Whether the timer counts.
		/// </summary>
		public bool IsStarted
		{
			get
			{
				return m_IsStarted;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Starts counting, from zero when reset, else on from the time counted so far.
		/// </summary>
		/// <param name="reset">Whether the time counted so far is dropped</param>
		public void Start(bool reset)
		{
			if(reset)
			{
				m_AccumulatedTime = 0f;
			}
			m_IsStarted = true;
		}

		/// <summary>
		/// Stops counting, keeping the time counted.
		/// </summary>
		public void Stop()
		{
			m_IsStarted = false;
		}

		/// <summary>
		/// Adds this frame's time while started.
		/// </summary>
		public void Update()
		{
			if(m_IsStarted)
			{
				m_AccumulatedTime += Time.deltaTime;
			}
		}

		/// <summary>
		/// The timer as a table to save.
		/// </summary>
		public Hashtable ToHashtable()
		{
			Hashtable table = new Hashtable();
			table[Keys.PARAMETERS] = m_ParametersJson;
			table[Keys.ACCUMULATED_TIME] = m_AccumulatedTime;
			table[Keys.IS_STARTED] = m_IsStarted;
			table[Keys.EVENT_ID] = m_EventId;
			return table;
		}

		/// <summary>
		/// Restores the timer from a saved table; a value the table lacks is kept.
		/// </summary>
		/// <param name="table">The saved table</param>
		public void FromHashtable(Hashtable table)
		{
			m_ParametersJson = table.GetValue(Keys.PARAMETERS, m_ParametersJson);
			m_AccumulatedTime = table.GetValue(Keys.ACCUMULATED_TIME, m_AccumulatedTime);
			m_IsStarted = table.GetValue(Keys.IS_STARTED, m_IsStarted);
			m_EventId = table.GetValue(Keys.EVENT_ID, m_EventId);
		}
		#endregion
	}
}
