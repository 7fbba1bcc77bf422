/// <summary>
/// The framework's logger: messages, with or without a tag naming the part of the code they come from, sent to the
/// engine's log.
/// </summary>
public static class Debudge
{
	#region Public Methods
	/// <summary>
	/// Logs a formatted message under a tag.
	/// </summary>
	/// <param name="tag">The part of the code the message comes from</param>
	/// <param name="format">The message's composite format</param>
	/// <param name="args">The values of the format</param>
	public static void LogFormat(string tag, string format, params object[] args)
	{
		UnityEngine.Debug.Log(Tagged(tag, string.Format(format, args)));
	}

	/// <summary>
	/// Logs an error.
	/// </summary>
	/// <param name="message">The message</param>
	public static void LogError(string message)
	{
		UnityEngine.Debug.LogError(message);
	}

	/// <summary>
	/// Logs an error under a tag.
	/// </summary>
	/// <param name="tag">The part of the code the message comes from</param>
	/// <param name="message">The message</param>
	public static void LogError(string tag, string message)
	{
		UnityEngine.Debug.LogError(Tagged(tag, message));
	}

	/// <summary>
	/// Logs a formatted warning under a tag.
	/// </summary>
	/// <param name="tag">The part of the code the message comes from</param>
	/// <param name="format">The message's composite format</param>
	/// <param name="args">The values of the format</param>
	public static void LogWarningFormat(string tag, string format, params object[] args)
	{
		UnityEngine.Debug.LogWarning(Tagged(tag, string.Format(format, args)));
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// A message preceded by its tag in brackets.
	/// </summary>
	/// <param name="tag">The tag</param>
	/// <param name="message">The message</param>
	/// <returns>"[tag] message"</returns>
	private static string Tagged(string tag, string message)
	{
		return "[" + tag + "] " + message;
	}
	#endregion
}
