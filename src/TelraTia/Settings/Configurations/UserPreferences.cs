using UnityEngine;

namespace TelraTia.Settings.Configurations
{
	/// <summary>
	/// The player's settings, kept in PlayerPrefs; each is on until the player turns it off.
	/// </summary>
	public static class UserPreferences
	{
		#region Constants
		private const string MOBILE_DATA_ENABLED_KEY = "UserPreferences.MobileDataEnabled";
		private const string MUSIC_ENABLED_KEY = "UserPreferences.MusicEnabled";
		private const string SOUND_EFFECTS_ENABLED_KEY = "UserPreferences.SoundEffectsEnabled";
		private const string VOICEOVERS_ENABLED_KEY = "UserPreferences.VoiceoversEnabled";
		#endregion

		#region Properties
		/// <summary>
		/// Whether the game may use mobile data.
		/// </summary>
		public static bool MobileDataEnabled
		{
			get { return IsEnabled(MOBILE_DATA_ENABLED_KEY); }
			set { SetEnabled(MOBILE_DATA_ENABLED_KEY, value); }
		}

		/// <summary>
		/// Whether music plays.
		/// </summary>
		public static bool MusicEnabled
		{
			get { return IsEnabled(MUSIC_ENABLED_KEY); }
			set { SetEnabled(MUSIC_ENABLED_KEY, value); }
		}

		/// <summary>
		/// Whether sound effects play.
		/// </summary>
		public static bool SoundEffectsEnabled
		{
			get { return IsEnabled(SOUND_EFFECTS_ENABLED_KEY); }
			set { SetEnabled(SOUND_EFFECTS_ENABLED_KEY, value); }
		}

		/// <summary>
		/// Whether voice-overs play.
		/// </summary>
		public static bool VoiceoversEnabled
		{
			get { return IsEnabled(VOICEOVERS_ENABLED_KEY); }
			set { SetEnabled(VOICEOVERS_ENABLED_KEY, value); }
		}
		#endregion

		#region Private Methods
		private static bool IsEnabled(string key)
		{
			return PlayerPrefs.GetInt(key, 1) != 0;
		}

		private static void SetEnabled(string key, bool value)
		{
			PlayerPrefs.SetInt(key, value ? 1 : 0);
		}
		#endregion
	}
}
