using System.Collections.Generic;

using SwrveUnity;

using TelraTia.Telemetry.Services;
using TelraTia.Telemetry.TimedEvents;

namespace TelraTia.Swrve
{
	/// <summary>
	/// Sends telemetry to Swrve. Swrve has no timers of its own, so this service times the events in a timed events
	/// manager that pauses with the game, saves running timers, and logs each event with its duration when it ends.
	/// </summary>
	public class SwrveTelemetryService : TelemetryService
	{
		#region Constants
		public const string SERVICE_NAME = "Swrve";
		#endregion

		#region Vars
		/// <summary>
		/// Times the events.
		/// </summary>
		private TimedEventsManager m_TimedEventsManager;

		/// <summary>
		/// The user attributes set since they were last sent.
		/// </summary>
		private Dictionary<string, string> m_UserProperties = new Dictionary<string, string>();
		#endregion

		#region Public properties
		public override string Name
		{
			get
			{
				return SERVICE_NAME;
			}
		}

		/// <summary>
		/// Whether the timed events manager writes its debug output.
		/// </summary>
		public bool IsDebugEnabled
		{
			set
			{
				m_TimedEventsManager.IsDebugEnabled = value;
			}
		}

		/// <summary>
		/// Whether timed events are logged when they end.
		/// </summary>
		public bool IsLoggingEnabled
		{
			set
			{
				m_TimedEventsManager.IsLoggingEnabled = value;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Enables the service, then starts its timed events manager under the save key, which logs the timers the
		/// last session left running.
		/// </summary>
		public override void Initialize(string saveManagerKey)
		{
			if(m_IsInitialized)
			{
				return;
			}

			base.Initialize(saveManagerKey);
			m_TimedEventsManager = new TimedEventsManager(saveManagerKey);
			m_TimedEventsManager.IsHandlingPauseManager = true;
		}

		public override void LogEvent(string eventName, Dictionary<string, string> parameters = null)
		{
			SwrveSDK.NamedEvent(eventName, parameters);
		}

		public override void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null)
		{
			m_TimedEventsManager.StartTimedEvent(eventName, parameters);
		}

		public override void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null)
		{
			m_TimedEventsManager.EndTimedEvent(eventName, parameters);
		}

		/// <summary>
		/// Sends the purchase as one product at its price; Swrve takes no receipt here.
		/// </summary>
		public override void LogIAPEvent(string productId, double price, string currency, string receipt, string transactionId)
		{
			SwrveSDK.Iap(1, productId, price, currency);
		}

		/// <summary>
		/// Keeps the attribute until <see cref="UpdateUserProperties"/>.
		/// </summary>
		public override void SetUserProperty(string key, string value)
		{
			m_UserProperties[key] = value;
		}

		/// <summary>
		/// Sends the attributes set since the last update.
		/// </summary>
		public override void UpdateUserProperties()
		{
			if(m_UserProperties.Count > 0)
			{
				SwrveSDK.UserUpdate(m_UserProperties);
				m_UserProperties = new Dictionary<string, string>();
			}
		}
		#endregion
	}
}
