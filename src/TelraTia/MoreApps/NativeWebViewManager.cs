using NativeWebView;

namespace TelraTia.MoreApps
{
	/// <summary>
	/// The in-app browser of the device.
	/// </summary>
	public static class NativeWebViewManager
	{
		/// <summary>
		/// Shows the web page in the in-app browser.
		/// </summary>
		public static void NativeWebViewShowView(string url)
		{
			WebViewPlugin.ShowView(url);
		}
	}
}
