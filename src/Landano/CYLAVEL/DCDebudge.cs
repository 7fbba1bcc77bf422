namespace Landano.CYLAVEL
{
	/// <summary>
	/// The game's logger: messages, with or without a channel naming the part of the game they come from, sent to the
	/// engine's log.
	/// </summary>
	public static class DCDebudge
	{
		#region Public Methods
		/// <summary>
		/// Logs a message.
		/// </summary>
		/// <param name="message">The message</param>
		public static void Log(string message)
		{
			UnityEngine.Debug.Log(message);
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
		/// Logs an error on a channel.
		/// </summary>
		/// <param name="channel">The part of the game the message comes from</param>
		/// <param name="message">The message</param>
		public static void LogError(string channel, string message)
		{
			UnityEngine.Debug.LogError(OnChannel(channel, message));
		}

		/// <summary>
		/// Logs a formatted error on a channel.
		/// </summary>
		/// <param name="channel">The part of the game the message comes from</param>
		/// <param name="format">The message's composite format</param>
		/// <param name="args">The values of the format</param>
		public static void LogErrorFormat(string channel, string format, params object[] args)
		{
			UnityEngine.Debug.LogError(OnChannel(channel, string.Format(format, args)));
		}

		/// <summary>
		/// Logs a warning on a channel.
		/// </summary>
		/// <param name="channel">The part of the game the message comes from</param>
		/// <param name="message">The message</param>
		public static void LogWarning(string channel, string message)
		{
			UnityEngine.Debug.LogWarning(OnChannel(channel, message));
		}

		/// <summary>
		/// Logs a formatted warning on a channel.
		/// </summary>
		/// <param name="channel">The part of the game the message comes from</param>
		/// <param name="format">The message's composite format</param>
		/// <param name="args">The values of the format</param>
		public static void LogWarningFormat(string channel, string format, params object[] args)
		{
			UnityEngine.Debug.LogWarning(OnChannel(channel, string.Format(format, args)));
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// A message preceded by its channel in brackets.
		/// </summary>
		/// <param name="channel">The channel</param>
		/// <param name="message">The message</param>
		/// <returns>"[channel] message"</returns>
		private static string OnChannel(string channel, string message)
		{
			return "[" + channel + "] " + message;
		}
		#endregion
	}
}
