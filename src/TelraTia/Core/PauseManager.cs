using UnityEngine;

namespace TelraTia.Core
{
	/// <summary>
	/// Tells whether the game is paused: by the player (time frozen) or by the system (the application sent to the
	/// background).
	/// </summary>
	public class PauseManager : SingletonComponent<PauseManager>
	{
		#region Vars
		/// <summary>
		/// Whether the application is paused by the system.
		/// </summary>
		private bool m_IsApplicationPaused;
		#endregion

		#region Public properties
		/// <summary>
		/// Whether the game is paused: time is frozen, or the application is in the background.
		/// </summary>
		public bool IsPaused
		{
			get
			{
				return m_IsApplicationPaused || Time.timeScale == 0f;
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Follows the application's pause and resume.
		/// </summary>
		/// <param name="isPaused">Whether the application is paused</param>
		private void OnApplicationPause(bool isPaused)
		{
			m_IsApplicationPaused = isPaused;
		}
		#endregion
	}
}
