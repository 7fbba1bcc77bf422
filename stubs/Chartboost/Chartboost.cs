// Stand-in for the Chartboost ad network's SDK (the static Chartboost class of its Unity plugin). No network: a request
// fills or is declined as Fills is set (a test sets it; by default nothing fills), an ad shown stays on screen until
// the player closes it (Close), and a rewarded video rewards once the player watches it to its end (WatchToEnd). It
// reports each of these through its events, and records each call it is sent, in order, as text such as
// "ShowInterstitial(Launch)".
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
	/// <summary>
	/// The ad network's client.
	/// </summary>
	public static class Chartboost
	{
		#region Vars
		private static List<string> s_Sent = new List<string>();
		private static HashSet<string> s_Cached = new HashSet<string>();
		private static bool s_Fills;
		private static string s_ShownLocation;
		private static bool s_ShownIsRewarded;
		#endregion

		#region Events
		/// <summary>Raised once the SDK has started, with whether it started.</summary>
		public static event Action<bool> DidInitialize;

		/// <summary>Raised with the location when a rewarded video is loaded.</summary>
		public static event Action<string> DidCacheRewardedVideo;

		/// <summary>Raised with the location when a request is declined: the network has no ad for it.</summary>
		public static event Action<string> DidFailToLoad;

		/// <summary>Raised with the location when an ad is shown.</summary>
		public static event Action<string> DidDisplay;

		/// <summary>Raised with the location when the player closes the ad shown.</summary>
		public static event Action<string> DidClose;

		/// <summary>Raised with the location when the player has watched a rewarded video to its end.</summary>
		public static event Action<string> DidCompleteRewardedVideo;
		#endregion

		#region Public properties
		/// <summary>
		/// Whether the network has ads to fill the requests (set by a test).
		/// </summary>
		public static bool Fills
		{
			get { return s_Fills; }
			set { s_Fills = value; }
		}

		/// <summary>
		/// The calls received, in order, each as its name and arguments.
		/// </summary>
		public static List<string> Sent
		{
			get { return s_Sent; }
		}
		#endregion

		#region Public Methods
		public static void Initialize()
		{
			Record("Initialize");
			if (DidInitialize != null)
			{
				DidInitialize(true);
			}
		}

		/// <summary>
		/// Loads a rewarded video of the location, for a later show.
		/// </summary>
		public static void CacheRewardedVideo(string location)
		{
			Record("CacheRewardedVideo", location);
			if (!s_Fills)
			{
				Raise(DidFailToLoad, location);
				return;
			}
			s_Cached.Add(location);
			Raise(DidCacheRewardedVideo, location);
		}

		public static void ShowInterstitial(string location)
		{
			Record("ShowInterstitial", location);
			Show(location, false);
		}

		public static void ShowRewardedVideo(string location)
		{
			Record("ShowRewardedVideo", location);
			Show(location, true);
		}
		#endregion

		#region The player's side
		/// <summary>
		/// The player closes the ad shown.
		/// </summary>
		public static void Close()
		{
			string location = s_ShownLocation;
			s_ShownLocation = null;
			if (location != null)
			{
				Raise(DidClose, location);
			}
		}

		/// <summary>
		/// The player watches the rewarded video shown to its end.
		/// </summary>
		public static void WatchToEnd()
		{
			if (s_ShownLocation != null && s_ShownIsRewarded)
			{
				Raise(DidCompleteRewardedVideo, s_ShownLocation);
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Shows a loaded ad of the location, or one the network fills now.
		/// </summary>
		private static void Show(string location, bool isRewarded)
		{
			if (!s_Cached.Remove(location) && !s_Fills)
			{
				Raise(DidFailToLoad, location);
				return;
			}
			s_ShownLocation = location;
			s_ShownIsRewarded = isRewarded;
			Raise(DidDisplay, location);
		}

		private static void Raise(Action<string> handler, string location)
		{
			if (handler != null)
			{
				handler(location);
			}
		}

		private static void Record(string name, params string[] arguments)
		{
			s_Sent.Add(name + "(" + string.Join(", ", arguments) + ")");
		}
		#endregion
	}
}
