using NativeWebView;

namespace TelraTia.MoreApps
{
	/// <summary>
	/// The device's native helpers that the More Apps page uses.
	/// </summary>
	public static class Utils
	{
		/// <summary>
		/// Opens the store's page of the app, or the url given for it.
		/// </summary>
		public static void OpenStore(string appId, string url)
		{
			WebViewPlugin.OpenStore(appId, url);
		}

		/// <summary>
		/// Shows or hides the activity spinner.
		/// </summary>
		public static void ShowSpinner(bool isShown)
		{
			WebViewPlugin.ShowSpinner(isShown);
		}
	}
}
