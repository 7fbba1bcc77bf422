// Stand-in for the Amplitude analytics SDK (the global Amplitude client of its Unity plugin). No network: it records
// each call it is sent, in order, as text such as "logEvent(Name, {key=value})", so that the program's log and the
// tests can see what the game would have sent.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// The analytics client.
/// </summary>
public class Amplitude
{
	#region Vars
	/// <summary>
	/// The client, created on first use.
	/// </summary>
	private static Amplitude s_Instance;

	/// <summary>
	/// Whether the client writes its own debug log.
	/// </summary>
	public bool logging;

	/// <summary>
	/// The calls received, in order.
	/// </summary>
	private readonly List<string> m_Sent = new List<string>();
	#endregion

	#region Public properties
	/// <summary>
	/// The client.
	/// </summary>
	public static Amplitude Instance
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = new Amplitude();
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// The calls received, in order, each as its name and arguments.
	/// </summary>
	public List<string> Sent
	{
		get
		{
			return m_Sent;
		}
	}
	#endregion

	#region Public Methods
	public void init(string apiKey)
	{
		Record("init", apiKey);
	}

	public void trackSessionEvents(bool trackSessionEvents)
	{
		Record("trackSessionEvents", trackSessionEvents);
	}

	public void setTrackingOptions(IDictionary<string, bool> trackingOptions)
	{
		Record("setTrackingOptions", trackingOptions);
	}

	public void setOnceUserProperty(string property, string value)
	{
		Record("setOnceUserProperty", property, value);
	}

	public void addUserProperty(string property, int value)
	{
		Record("addUserProperty", property, value);
	}

	public void addUserProperty(string property, double value)
	{
		Record("addUserProperty", property, value);
	}

	public void addUserProperty(string property, string value)
	{
		Record("addUserProperty", property, value);
	}

	public void addUserProperty(string property, IDictionary<string, object> values)
	{
		Record("addUserProperty", property, values);
	}

	public void appendUserProperty(string property, IDictionary<string, object> values)
	{
		Record("appendUserProperty", property, values);
	}

	public void setUserProperties(IDictionary<string, object> properties)
	{
		Record("setUserProperties", properties);
	}

	public void logEvent(string eventType)
	{
		Record("logEvent", eventType);
	}

	public void logEvent(string eventType, IDictionary<string, object> eventProperties)
	{
		Record("logEvent", eventType, eventProperties);
	}

	public void logRevenue(string productId, int quantity, double price, string receipt, string receiptSignature)
	{
		Record("logRevenue", productId, quantity, price, receipt, receiptSignature);
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Records a call as its name and arguments, a dictionary as {key=value, ...} in its order.
	/// </summary>
	private void Record(string name, params object[] arguments)
	{
		m_Sent.Add(name + "(" + string.Join(", ", arguments.Select(Format)) + ")");
	}

	private static string Format(object value)
	{
		IDictionary dictionary = value as IDictionary;
		if(dictionary != null)
		{
			return "{" + string.Join(", ", dictionary.Keys.Cast<object>().Select(key => key + "=" + Format(dictionary[key]))) + "}";
		}
		return value == null ? "null" : string.Format(CultureInfo.InvariantCulture, "{0}", value);
	}
	#endregion
}
