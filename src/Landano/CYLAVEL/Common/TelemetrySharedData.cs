using System;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// What the game's parts note down for the telemetry events that others send: the store and collection entry
	/// points, times and counters of the current run.
	/// </summary>
	public static class TelemetrySharedData
	{
		#region Vars
		/// <summary>
		/// What opened the store, e.g. "crate".
		/// </summary>
		public static string m_StoreEntryPoint = string.Empty;

		/// <summary>
		/// The detail of what opened the store, e.g. "_" and the character's name.
		/// </summary>
		public static string m_StoreEntryPointDetail = string.Empty;

		/// <summary>
		/// When the store was opened.
		/// </summary>
		public static DateTime m_StoreEntryTime = DateTime.Now;

		/// <summary>
		/// What opened the collection screen: "mainMenu" or "payoff".
		/// </summary>
		public static string m_CollectionEntryPoint = string.Empty;

		/// <summary>
		/// When the collection screen was opened.
		/// </summary>
		public static DateTime m_CollectionScreenEntryTime = DateTime.Now;

		/// <summary>
		/// The comics pressed on the collection screen.
		/// </summary>
		public static int m_TimesComicsPressed;

		/// <summary>
		/// The crates opened before the run.
		/// </summary>
		public static int m_NumberOfCratesOpenedBeforeRun;

		/// <summary>
		/// The pauses of the run.
		/// </summary>
		public static int m_NumberOfPauses;

		/// <summary>
		/// The micro games won in the run.
		/// </summary>
		public static int m_MicroGamesWonThisRun;

		/// <summary>
		/// The micro games lost in the run.
		/// </summary>
		public static int m_MicroGamesLostThisRun;

		/// <summary>
		/// The seconds the last micro game was played.
		/// </summary>
		public static float m_LastMicroGameDuration;

		/// <summary>
		/// The difficulty the last micro game was played at.
		/// </summary>
		public static float m_PlayingDifficulty;
		#endregion

		#region Public Methods
		/// <summary>
		/// Clears the last micro game's duration and difficulty.
		/// </summary>
		public static void ResetMicroGameSharedData()
		{
			m_LastMicroGameDuration = 0f;
			m_PlayingDifficulty = 0f;
		}

		/// <summary>
		/// Clears the collection screen's entry point and count, and takes now as its entry time.
		/// </summary>
		public static void ResetCollectionScreenTelemetrySharedData()
		{
			m_CollectionEntryPoint = string.Empty;
			m_CollectionScreenEntryTime = DateTime.Now;
			m_TimesComicsPressed = 0;
		}
		#endregion
	}
}
