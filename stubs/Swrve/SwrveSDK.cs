// Stand-in for the Swrve SDK's events, user attributes and purchases. No network: it records each call it is sent, in
// order, as text such as "NamedEvent(Name, {key=value})", so that the tests can see what the game would have sent.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SwrveUnity
{
	/// <summary>
	/// Sends the game's events to Swrve.
	/// </summary>
	public static class SwrveSDK
	{
		#region Vars
		/// <summary>
		/// The calls received, in order.
		/// </summary>
		private static readonly List<string> s_Sent = new List<string>();
		#endregion

		#region Public properties
		/// <summary>
		/// The calls received, in order, each as its name and arguments.
		/// </summary>
		public static List<string> Sent
		{
			get
			{
				return s_Sent;
			}
		}
		#endregion

		#region Public Methods
		public static void NamedEvent(string name, Dictionary<string, string> payload = null)
		{
			s_Sent.Add("NamedEvent(" + name + ", " + Format(payload) + ")");
		}

		public static void UserUpdate(Dictionary<string, string> attributes)
		{
			s_Sent.Add("UserUpdate(" + Format(attributes) + ")");
		}

		public static void Iap(int quantity, string productId, double productPrice, string currency)
		{
			s_Sent.Add(string.Format(CultureInfo.InvariantCulture, "Iap({0}, {1}, {2}, {3})", quantity, productId, productPrice, currency));
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// The values as {key=value, ...} in their order, or null.
		/// </summary>
		private static string Format(Dictionary<string, string> values)
		{
			return values == null ? "null" : "{" + string.Join(", ", values.Select(value => value.Key + "=" + value.Value)) + "}";
		}
		#endregion
	}
}
