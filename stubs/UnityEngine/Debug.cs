// Part of the stand-in for the Unity engine: logging to the console and Application.logMessageReceived.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Logging. Each message is written to Console.Out as "[Log] msg", "[Warning] msg" or "[Error] msg"
	/// (exceptions and assertions also use "[Error]") and raised on Application.logMessageReceived.
	/// </summary>
	public class Debug
	{
		#region Fields

		private static readonly object s_Lock = new object();

		#endregion

		#region Properties

		/// <summary>False: the stand-in behaves like a release player.</summary>
		public static bool isDebugBuild
		{
			get { return false; }
		}

		#endregion

		#region Log

		/// <summary>Logs a message.</summary>
		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		/// <summary>Logs a formatted message.</summary>
		public static void LogFormat(string format, params object[] args)
		{
			Write(LogType.Log, Format(format, args));
		}

		/// <summary>Logs a warning.</summary>
		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		/// <summary>Logs a warning.</summary>
		public static void LogWarning(object message, Object context)
		{
			Write(LogType.Warning, message);
		}

		/// <summary>Logs a formatted warning.</summary>
		public static void LogWarningFormat(string format, params object[] args)
		{
			Write(LogType.Warning, Format(format, args));
		}

		/// <summary>Logs a formatted warning.</summary>
		public static void LogWarningFormat(Object context, string format, params object[] args)
		{
			Write(LogType.Warning, Format(format, args));
		}

		/// <summary>Logs an error.</summary>
		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		/// <summary>Logs a formatted error.</summary>
		public static void LogErrorFormat(string format, params object[] args)
		{
			Write(LogType.Error, Format(format, args));
		}

		/// <summary>Logs an exception.</summary>
		public static void LogException(Exception exception)
		{
			LogException(exception, null);
		}

		/// <summary>Logs an exception.</summary>
		public static void LogException(Exception exception, Object context)
		{
			if (exception == null)
			{
				return;
			}
			string condition = exception.GetType().Name + ": " + exception.Message;
			Emit(LogType.Exception, condition, exception.StackTrace ?? string.Empty, exception.ToString());
		}

		/// <summary>Logs an error when the condition is false.</summary>
		public static void Assert(bool condition)
		{
			if (!condition)
			{
				Emit(LogType.Assert, "Assertion failed", Environment.StackTrace, "Assertion failed");
			}
		}

		/// <summary>Logs the message as an error when the condition is false.</summary>
		public static void Assert(bool condition, object message)
		{
			if (!condition)
			{
				string text = ToText(message);
				Emit(LogType.Assert, text, Environment.StackTrace, text);
			}
		}

		#endregion

		#region Internal

		private static void Write(LogType type, object message)
		{
			string text = ToText(message);
			string stackTrace = type == LogType.Error ? Environment.StackTrace : string.Empty;
			Emit(type, text, stackTrace, text);
		}

		private static void Emit(LogType type, string condition, string stackTrace, string consoleText)
		{
			string prefix = type == LogType.Log ? "[Log] " : type == LogType.Warning ? "[Warning] " : "[Error] ";
			lock (s_Lock)
			{
				Console.Out.WriteLine(prefix + consoleText);
			}
			Application.RaiseLogMessage(condition, stackTrace, type);
		}

		private static string ToText(object message)
		{
			if (message == null)
			{
				return "Null";
			}
			Object unityObject = message as Object;
			if (!ReferenceEquals(unityObject, null) && unityObject == null)
			{
				return "null";
			}
			IFormattable formattable = message as IFormattable;
			return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : message.ToString();
		}

		private static string Format(string format, object[] args)
		{
			if (format == null)
			{
				return "Null";
			}
			return args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
		}

		#endregion
	}
}
