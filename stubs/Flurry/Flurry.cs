// Stand-in for the Flurry analytics SDK (the static Flurry class of its Unity plugin). No network: it records each call
// it is sent, in order, as text such as "LogEvent(Name, {key=value})", so that the tests can see what the game would
// have sent.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace FlurrySDK
{
	/// <summary>
	/// The analytics client.
	/// </summary>
	public static class Flurry
	{
		#region Types
		/// <summary>
		/// The properties of the user.
		/// </summary>
		public static class UserProperties
		{
			public static void Set(string propertyName, string propertyValue)
			{
				Record("UserProperties.Set", propertyName, propertyValue);
			}
		}
		#endregion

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
		public static void LogEvent(string eventId, IDictionary<string, string> parameters)
		{
			Record("LogEvent", eventId, Format(parameters));
		}

		public static void OnError(string errorId, string message, string errorClass)
		{
			Record("OnError", errorId, message, errorClass);
		}

		public static void OnPageView()
		{
			Record("OnPageView");
		}

		public static void LogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId, IDictionary<string, string> parameters)
		{
			Record("LogPayment", productName, productId, quantity.ToString(CultureInfo.InvariantCulture), price.ToString(CultureInfo.InvariantCulture), currency, transactionId, Format(parameters));
		}
		#endregion

		#region Private Methods
		private static void Record(string name, params string[] arguments)
		{
			s_Sent.Add(name + "(" + string.Join(", ", arguments) + ")");
		}

		/// <summary>
		/// The parameters as {key=value, ...} in their order, or null.
		/// </summary>
		private static string Format(IDictionary<string, string> parameters)
		{
			return parameters == null ? "null" : "{" + string.Join(", ", parameters.Select(parameter => parameter.Key + "=" + parameter.Value)) + "}";
		}
		#endregion
	}
}
