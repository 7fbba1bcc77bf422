// Stand-in for the device's native web view plugin (the Android side of the More Apps page, the in-app browser, the
// store page and the activity spinner). Nothing is shown and nothing is loaded: it keeps whether the page is open and
// shown, and records each call it is sent, in order, as text such as "Open(MoreApps, http://127.0.0.1/, True)". A test
// plays the page's part with PageSends, which reaches the game as the plugin's UnitySendMessage does.
using System.Collections.Generic;
using UnityEngine;

namespace NativeWebView
{
	/// <summary>
	/// The native web views.
	/// </summary>
	public static class WebViewPlugin
	{
		#region Constants
		/// <summary>
		/// The method of the callback object that the page's messages call.
		/// </summary>
		private const string PAGE_MESSAGE_METHOD = "HandleCommand";
		#endregion

		#region Vars
		private static List<string> s_Sent = new List<string>();
		private static string s_CallbackObject;
		private static bool s_IsShown;
		#endregion

		#region Public properties
		/// <summary>
		/// The calls received, in order, each as its name and arguments.
		/// </summary>
		public static List<string> Sent
		{
			get { return s_Sent; }
		}

		/// <summary>
		/// Whether the page is open and shown over the game.
		/// </summary>
		public static bool IsShown
		{
			get { return s_IsShown; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Opens the page of the url over the game; its messages go to the named object.
		/// </summary>
		public static void Open(string callbackObject, string url, bool enableCaching)
		{
			Record("Open", callbackObject, url, enableCaching.ToString());
			s_CallbackObject = callbackObject;
			s_IsShown = true;
		}

		/// <summary>
		/// Shows the open page again.
		/// </summary>
		public static void Show()
		{
			Record("Show");
			s_IsShown = s_CallbackObject != null;
		}

		/// <summary>
		/// Hides the open page, keeping it.
		/// </summary>
		public static void Hide()
		{
			Record("Hide");
			s_IsShown = false;
		}

		/// <summary>
		/// Closes the page.
		/// </summary>
		public static void Close()
		{
			Record("Close");
			s_CallbackObject = null;
			s_IsShown = false;
		}

		/// <summary>
		/// Tells the plugin's own analytics that the player went to a store page from the page.
		/// </summary>
		public static void SendToAnalytics()
		{
			Record("SendToAnalytics");
		}

		/// <summary>
		/// Shows the url in the in-app browser.
		/// </summary>
		public static void ShowView(string url)
		{
			Record("ShowView", url);
		}

		/// <summary>
		/// Opens the store's page of the app (or the url given).
		/// </summary>
		public static void OpenStore(string appId, string url)
		{
			Record("OpenStore", appId, url);
		}

		/// <summary>
		/// Shows or hides the activity spinner.
		/// </summary>
		public static void ShowSpinner(bool isShown)
		{
			Record("ShowSpinner", isShown.ToString());
		}
		#endregion

		#region The page's side
		/// <summary>
		/// For tests: the open page sends a message (e.g. "jcallback://command/close") to the game.
		/// </summary>
		public static void PageSends(string message)
		{
			GameObject callbackObject = s_CallbackObject != null ? GameObject.Find(s_CallbackObject) : null;
			if (callbackObject != null)
			{
				callbackObject.SendMessage(PAGE_MESSAGE_METHOD, message);
			}
		}
		#endregion

		#region Private Methods
		private static void Record(string name, params string[] arguments)
		{
			s_Sent.Add(name + "(" + string.Join(", ", arguments) + ")");
		}
		#endregion
	}
}
