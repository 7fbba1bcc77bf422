using System.Collections.Generic;

/// <summary>
/// A telemetry event built up before it is logged: its name and its parameters.
/// </summary>
public class TelemetryEvent
{
	#region Vars
	/// <summary>
	/// The event's name.
	/// </summary>
	private string m_EventName;

	/// <summary>
	/// The event's parameters.
	/// </summary>
	private Dictionary<string, string> m_Parameters = new Dictionary<string, string>();
	#endregion

	#region Constructors
	/// <summary>
	/// An event of the given name with no parameters yet.
	/// </summary>
	/// <param name="eventName">The event's name</param>
	public TelemetryEvent(string eventName)
	{
		m_EventName = eventName;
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
	/// The event's parameters.
	/// </summary>
	public Dictionary<string, string> GetParameters
	{
		get
		{
			return m_Parameters;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Sets a parameter, replacing an earlier value of that key.
	/// </summary>
	/// <param name="key">The parameter</param>
	/// <param name="value">Its value</param>
	public void AddParameter(string key, string value)
	{
		m_Parameters[key] = value;
	}
	#endregion
}
