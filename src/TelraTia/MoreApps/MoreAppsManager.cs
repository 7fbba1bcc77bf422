using System.Collections.Generic;

using TelraTia.Configurations;
using TelraTia.MoreApps.Configurations;
using TelraTia.Telemetry;

using UnityEngine;

namespace TelraTia.MoreApps
{
	/// <summary>
	/// The More Apps feature: the button a menu shows, which opens the More Apps page (a <see cref="MoreAppsInterface"/>
	/// over the native web view), the page's settings, and its telemetry tagged with the menu it was opened from.
	/// </summary>
	public class MoreAppsManager : SingletonComponent<MoreAppsManager>
	{
		#region Constants
		/// <summary>
		/// The resource of the More Apps button: an object holding a <see cref="UIButton"/>.
		/// </summary>
		private const string MORE_APPS_BUTTON_RESOURCE = "MoreAppsButton";

		/// <summary>
		/// The name of the page's object, to which the web view sends the page's messages.
		/// </summary>
		private const string MORE_APPS_OBJECT_NAME = "MoreApps";

		private const string TELEMETRY_LOCATION_KEY = "Location";
		#endregion

		#region Vars
		private MoreAppsConfiguration m_Configuration;
		private string m_Location = string.Empty;
		private string m_CustomOverlayPath;
		private UIButton m_MoreAppsButton;

		/// <summary>
		/// Whether the button stays hidden until a menu shows it again, rather than coming back when the page closes.
		/// </summary>
		private bool m_IsButtonHiddenUntilShown = true;

		private bool m_IsMoreAppsOpen;
		private bool m_WebViewLostFocus;
		private bool m_IsPaused;

		/// <summary>
		/// The game's volume before the page paused it.
		/// </summary>
		private float m_Volume;
		#endregion

		#region Public properties
		/// <summary>
		/// The page's remote settings.
		/// </summary>
		public MoreAppsConfiguration Configuration
		{
			get
			{
				return m_Configuration;
			}
		}

		/// <summary>
		/// The address of the page.
		/// </summary>
		public string ContentURL
		{
			get
			{
				return m_Configuration.ContentURL;
			}
		}

		/// <summary>
		/// The resource of the overlay shown under the page, when the menu gave one; null for the default one.
		/// </summary>
		public string CustomOverlayPath
		{
			get
			{
				return m_CustomOverlayPath;
			}
		}

		/// <summary>
		/// Whether the page was closed because the application lost the focus.
		/// </summary>
		public bool WebViewLostFocus
		{
			get
			{
				return m_WebViewLostFocus;
			}
			set
			{
				m_WebViewLostFocus = value;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Shows the More Apps button under the menu's transform; the page opened from it is told to be opened from
		/// that location.
		/// </summary>
		/// <param name="location">The menu showing the button, for telemetry</param>
		/// <param name="customOverlayPath">The resource of the overlay under the page; null for the default one</param>
		/// <param name="parent">Where the button goes</param>
		public void ShowMoreAppsButton(string location, string customOverlayPath, Transform parent)
		{
			m_Location = location;
			m_CustomOverlayPath = customOverlayPath;
			m_IsButtonHiddenUntilShown = false;
			if(m_MoreAppsButton == null)
			{
				GameObject prefab = Resources.Load<GameObject>(MORE_APPS_BUTTON_RESOURCE);
				if(prefab == null)
				{
					Debug.LogWarning("No More Apps button at " + MORE_APPS_BUTTON_RESOURCE);
					return;
				}
				m_MoreAppsButton = Instantiate(prefab).GetComponent<UIButton>();
				m_MoreAppsButton.ButtonFiredResponse += OpenMoreApps;
			}
			m_MoreAppsButton.transform.parent = parent;
			m_MoreAppsButton.SetActive(!m_IsMoreAppsOpen);
		}

		/// <summary>
		/// Hides the button until a menu shows it again.
		/// </summary>
		public void HideMoreAppsButton()
		{
			HideMoreAppsButtonImmediately(true);
		}

		/// <summary>
		/// Hides the button at once.
		/// </summary>
		/// <param name="untilShown">Whether it stays hidden until a menu shows it again; else it comes back when the
		/// page closes</param>
		public void HideMoreAppsButtonImmediately(bool untilShown)
		{
			m_IsButtonHiddenUntilShown = untilShown;
			if(m_MoreAppsButton != null)
			{
				m_MoreAppsButton.SetActive(false);
			}
		}

		/// <summary>
		/// The page is opening.
		/// </summary>
		public void MoreAppsOpeningCallback()
		{
			m_IsMoreAppsOpen = true;
			m_WebViewLostFocus = false;
		}

		/// <summary>
		/// The page has closed: the game is back, and so is the button unless it was hidden until shown.
		/// </summary>
		public void MoreAppsFinishedCallback()
		{
			m_IsMoreAppsOpen = false;
			if(m_MoreAppsButton != null && !m_IsButtonHiddenUntilShown)
			{
				m_MoreAppsButton.SetActive(true);
			}
		}

		/// <summary>
		/// Pauses the game under the shown page, as an ad does: its sound is silenced until resumed.
		/// </summary>
		public void Pause(bool isPaused)
		{
			if(isPaused && !m_IsPaused)
			{
				m_Volume = AudioListener.volume;
				AudioListener.volume = 0f;
			}
			else if(!isPaused && m_IsPaused)
			{
				AudioListener.volume = m_Volume;
			}
			m_IsPaused = isPaused;
		}

		/// <summary>
		/// Logs the event with the location the page was opened from.
		/// </summary>
		public void LogTelemetryEventWithLocation(string eventName, Dictionary<string, string> details, bool ignoreWhitelist)
		{
			Dictionary<string, string> parameters = details != null ? new Dictionary<string, string>(details) : new Dictionary<string, string>();
			parameters[TELEMETRY_LOCATION_KEY] = m_Location;
			LandanoTelemetry.LogEvent(eventName, parameters, ignoreWhitelist);
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Loads the page's settings.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			m_Configuration = DynamicConfiguration.Create<MoreAppsConfiguration>();
			m_Configuration.Load();
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// The button was pressed: opens the page, unless it is open.
		/// </summary>
		private void OpenMoreApps()
		{
			if(!m_IsMoreAppsOpen)
			{
				new GameObject(MORE_APPS_OBJECT_NAME).AddComponent<MoreAppsInterface>().ShowMoreAppsWebView();
			}
		}
		#endregion
	}
}
