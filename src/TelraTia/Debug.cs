namespace TelraTia
{
	/// <summary>
	/// The logger of the TelraTia code, which names it Debug: it sends its messages to the engine's log.
	/// </summary>
	public static class Debug
	{
		#region Public Methods
		/// <summary>
		/// Logs a message.
		/// </summary>
		/// <param name="message">The message</param>
		public static void Log(object message)
		{
			UnityEngine.Debug.Log(message);
		}

		/// <summary>
		/// Logs a warning.
		/// </summary>
		/// <param name="message">The message</param>
		public static void LogWarning(object message)
		{
			UnityEngine.Debug.LogWarning(message);
		}

		/// <summary>
		/// Logs an error.
		/// </summary>
		/// <param name="message">The message</param>
		public static void LogError(object message)
		{
			UnityEngine.Debug.LogError(message);
		}
		#endregion
	}
}
