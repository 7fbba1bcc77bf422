using System.Collections;

using TelraTia.Configurations;
using TelraTia.JsonUtilities;

using UnityEngine;

namespace TelraTia.MoreApps.Configurations
{
	/// <summary>
	/// The More Apps page's remote settings (key "MoreApps"): the page's address, whether the web view caches it,
	/// and whether an age gate guards leaving the game from it.
	/// </summary>
	[CreateAssetMenu(fileName = "MoreAppsConfiguration", menuName = "ScriptableObjects/MoreApps/MoreAppsConfiguration", order = 0)]
	public class MoreAppsConfiguration : SwrveDynamicConfiguration
	{
		#region Constants
		private const string CONFIG_FILENAME = "MoreApps";
		#endregion

		#region Keys
		private static class Keys
		{
			public const string CONTENT_URL = "ContentURL";
			public const string USE_CONTENT_AGE_GATE = "UseContentAgeGate";
			public const string WEB_VIEW_CACHING = "WebViewCaching";
		}
		#endregion

		#region Fields
		[Tooltip("The address of the More Apps page; none is built in.")]
		[SerializeField]
		[ReadOnly]
		private string m_ContentURL = string.Empty;

		[Tooltip("Whether an age gate guards leaving the game for a store or a web page.")]
		[SerializeField]
		[ReadOnly]
		private bool m_UseContentAgeGate = true;

		[Tooltip("Whether the web view caches the page.")]
		[SerializeField]
		[ReadOnly]
		private bool m_WebViewCaching = true;
		#endregion

		#region Properties
		public string ContentURL
		{
			get { return m_ContentURL; }
		}

		public bool UseContentAgeGate
		{
			get { return m_UseContentAgeGate; }
		}

		public bool WebViewCaching
		{
			get { return m_WebViewCaching; }
		}
		#endregion

		#region Overrides
		protected override string Key
		{
			get { return CONFIG_FILENAME; }
		}

		/// <summary>
		/// A missing file or value keeps the current one.
		/// </summary>
		protected override void LoadFromJsonFile(JSONFile jsonFile)
		{
			Hashtable hashtable = jsonFile != null ? jsonFile.Values : null;
			if(hashtable != null)
			{
				m_ContentURL = hashtable.GetValue<string>(Keys.CONTENT_URL, m_ContentURL);
				m_UseContentAgeGate = hashtable.GetValue<bool>(Keys.USE_CONTENT_AGE_GATE, m_UseContentAgeGate);
				m_WebViewCaching = hashtable.GetValue<bool>(Keys.WEB_VIEW_CACHING, m_WebViewCaching);
			}
		}
		#endregion
	}
}
