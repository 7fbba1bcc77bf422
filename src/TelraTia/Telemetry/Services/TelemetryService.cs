using System.Collections.Generic;

namespace TelraTia.Telemetry.Services
{
	/// <summary>
	/// A back end that telemetry is sent to, created and held by the <see cref="TelemetryServiceManager"/>.
	/// </summary>
	public abstract class TelemetryService
	{
		#region Vars
		/// <summary>
		/// Whether events are sent to this service.
		/// </summary>
		protected bool m_IsEnabled;

		/// <summary>
		/// Whether <see cref="Initialize"/> has run.
		/// </summary>
		protected bool m_IsInitialized;
		#endregion

		#region Public properties
		/// <summary>
		/// The name of the service.
		/// </summary>
		public abstract string Name
		{
			get;
		}

		/// <summary>
		/// Whether events are sent to this service.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return m_IsEnabled;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Starts the service and enables it. The manager calls it each time it is asked for the service.
		/// </summary>
		/// <param name="saveManagerKey">The save key under which the service keeps its data</param>
		public virtual void Initialize(string saveManagerKey)
		{
			SetEnabled(true);
			m_IsInitialized = true;
		}

		/// <summary>
		/// Whether the service takes the event. Every event by default.
		/// </summary>
		/// <param name="eventName">The event's name</param>
		public virtual bool CanLogEvent(string eventName)
		{
			return true;
		}

		/// <summary>
		/// Sends an event.
		/// </summary>
		/// <param name="eventName">The event's name</param>
		/// <param name="parameters">Its parameters, or null</param>
		public abstract void LogEvent(string eventName, Dictionary<string, string> parameters = null);

		/// <summary>
		/// Starts timing an event.
		/// </summary>
		/// <param name="eventName">The event's name</param>
		/// <param name="parameters">Its parameters, or null</param>
		public abstract void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null);

		/// <summary>
		/// Ends timing an event.
		/// </summary>
		/// <param name="eventName">The event's name</param>
		/// <param name="parameters">Its parameters, or null</param>
		public abstract void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null);

		/// <summary>
		/// Sends a purchase.
		/// </summary>
		/// <param name="productId">The product bought</param>
		/// <param name="price">Its price</param>
		/// <param name="currency">The currency of the price</param>
		/// <param name="receipt">The store's receipt</param>
		/// <param name="transactionId">The store's transaction</param>
		public abstract void LogIAPEvent(string productId, double price, string currency, string receipt, string transactionId);

		/// <summary>
		/// Sets a property of the user; the service sends it now or on <see cref="UpdateUserProperties"/>.
		/// </summary>
		/// <param name="key">The property</param>
		/// <param name="value">Its value</param>
		public abstract void SetUserProperty(string key, string value);

		/// <summary>
		/// Sends the properties set so far.
		/// </summary>
		public abstract void UpdateUserProperties();

		/// <summary>
		/// Adds the values to a property of the user. A service that keeps no such properties ignores it.
		/// </summary>
		/// <param name="key">The property</param>
		/// <param name="parameters">The values</param>
		public virtual void AddUserProperty(string key, Dictionary<string, string> parameters)
		{
		}

		/// <summary>
		/// Appends the values to a property of the user. A service that keeps no such properties ignores it.
		/// </summary>
		/// <param name="key">The property</param>
		/// <param name="parameters">The values</param>
		public virtual void AppendUserProperty(string key, Dictionary<string, string> parameters)
		{
		}

		/// <summary>
		/// Removes a property of the user. A service that keeps no such properties ignores it.
		/// </summary>
		/// <param name="key">The property</param>
		public virtual void RemoveUserProperty(string key)
		{
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Enables or disables the service.
		/// </summary>
		/// <param name="isEnabled">Whether events are sent to it</param>
		protected virtual void SetEnabled(bool isEnabled)
		{
			m_IsEnabled = isEnabled;
		}
		#endregion
	}
}
