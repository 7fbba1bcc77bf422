using NativeWebView;

namespace TelraTia.MoreApps
{
	/// <summary>
	/// The More Apps page's native web view on Android.
	/// </summary>
	public static class MoreAppsAndroid
	{
		#region Public Methods
		/// <summary>
		/// Opens the page over the game; the page's messages go to the named object.
		/// </summary>
		public static void OpenMoreAppsWebView(string gameObjectName, string url, bool enableCaching)
		{
			WebViewPlugin.Open(gameObjectName, url, enableCaching);
		}

		public static void ShowMoreAppsWebView()
		{
			WebViewPlugin.Show();
		}

		public static void HideMoreAppsWebView()
		{
			WebViewPlugin.Hide();
		}

		public static void CloseMoreAppsWebView()
		{
			WebViewPlugin.Close();
		}

		/// <summary>
		/// Tells the web view's own analytics that the player went to a store from the page.
		/// </summary>
		public static void SendToAnalytics()
		{
			WebViewPlugin.SendToAnalytics();
		}
		#endregion
	}
}
