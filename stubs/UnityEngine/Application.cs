// Part of the stand-in for the Unity engine: application-wide state (paths, platform, quit, logging event).
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>Access to application run-time data. The stand-in plays an Android player.</summary>
	public class Application
	{
		#region Types

		/// <summary>Handler for log messages.</summary>
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		#endregion

		#region Fields

		private const string k_Identifier = "com.standin.game";
		private static bool s_QuitRequested;
		private static NetworkReachability s_Reachability = NetworkReachability.NotReachable;
		private static LogCallback s_LogMessageReceived;

		#endregion

		#region Events

		/// <summary>Raised for every logged message.</summary>
		public static event LogCallback logMessageReceived
		{
			add { s_LogMessageReceived += value; }
			remove { s_LogMessageReceived -= value; }
		}

		#endregion

		#region Properties

		/// <summary>Always true: the game is playing.</summary>
		public static bool isPlaying
		{
			get { return true; }
		}

		/// <summary>
		/// Folder for persistent data: the UNITY_PERSISTENT_DATA_PATH environment variable, else a folder
		/// under the system temp folder. Created if missing.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Path.GetTempPath(), "unity-standin", identifier, "persistent");
				}
				return EnsureFolder(path);
			}
		}

		/// <summary>The folder of the files shipped beside the game (StreamingAssets, beside the program).</summary>
		public static string streamingAssetsPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
		}

		/// <summary>Folder for temporary data under the system temp folder. Created if missing.</summary>
		public static string temporaryCachePath
		{
			get { return EnsureFolder(Path.Combine(Path.GetTempPath(), "unity-standin", identifier, "cache")); }
		}

		/// <summary>The application (bundle) identifier.</summary>
		public static string identifier
		{
			get { return k_Identifier; }
		}

		/// <summary>Network reachability, set by the host (UnityHost.InternetReachability).</summary>
		public static NetworkReachability internetReachability
		{
			get { return s_Reachability; }
		}

		#endregion

		#region Public API

		/// <summary>Opens the address in the device's browser or store app: there is none, so it is only logged.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>Asks the host to quit (see UnityHost.QuitRequested).</summary>
		public static void Quit()
		{
			s_QuitRequested = true;
		}

		#endregion

		#region Internal

		/// <summary>True once Quit was called.</summary>
		internal static bool QuitRequested
		{
			get { return s_QuitRequested; }
		}

		/// <summary>Sets the reachability reported to the game.</summary>
		internal static void SetReachability(NetworkReachability value)
		{
			s_Reachability = value;
		}

		/// <summary>Raises logMessageReceived; handler exceptions are swallowed to avoid log loops.</summary>
		internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
		{
			LogCallback handlers = s_LogMessageReceived;
			if (handlers == null)
			{
				return;
			}
			foreach (LogCallback handler in handlers.GetInvocationList())
			{
				try
				{
					handler(condition, stackTrace, type);
				}
				catch (Exception exception)
				{
					Console.Out.WriteLine("[Error] logMessageReceived handler threw: " + exception);
				}
			}
		}

		/// <summary>Back to startup state: no quit request, not reachable, no log handlers.</summary>
		internal static void Reset()
		{
			s_QuitRequested = false;
			s_Reachability = NetworkReachability.NotReachable;
			s_LogMessageReceived = null;
		}

		private static string EnsureFolder(string path)
		{
			Directory.CreateDirectory(path);
			return path;
		}

		#endregion
	}
}
