using System.Collections.Generic;

using TelraTia.Telemetry;
using TelraTia.Telemetry.Services;

namespace Landano.Telemetry.Flurry
{
	/// <summary>
	/// Sends telemetry to Flurry. Flurry starts no timers of its own: timed events reach it as events with their
	/// duration, logged by the timed events manager when they end.
	/// </summary>
	public class FlurryTelemetryService : TelemetryService
	{
		#region Constants
		public const string SERVICE_NAME = "Flurry";
		#endregion

		#region Public properties
		public override string Name
		{
			get
			{
				return SERVICE_NAME;
			}
		}
		#endregion

		#region Public Methods
		public override void LogEvent(string eventName, Dictionary<string, string> parameters = null)
		{
			FlurrySDK.Flurry.LogEvent(eventName, parameters);
		}

		public override void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null)
		{
		}

		public override void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null)
		{
		}

		/// <summary>
		/// Sends the purchase as a payment of one product.
		/// </summary>
		public override void LogIAPEvent(string productId, double price, string currency, string receipt, string transactionId)
		{
			FlurrySDK.Flurry.LogPayment(TelemetryUtils.ProductNameFromID(productId), productId, 1, price, currency, transactionId, null);
		}

		/// <summary>
		/// Flurry takes the property at once.
		/// </summary>
		public override void SetUserProperty(string key, string value)
		{
			FlurrySDK.Flurry.UserProperties.Set(key, value);
		}

		/// <summary>
		/// Nothing waits: each property was sent when set.
		/// </summary>
		public override void UpdateUserProperties()
		{
		}
		#endregion
	}
}
