/*
 * Tests drive ads end to end through AdvertisementHelper. Each test has the server send
 * configuration, starts the helper and the Chartboost wrapper, sets whether the network fills,
 * then asks for an ad by placement, telemetry event or preload, and steps frames. The constructor
 * resets shared static state, makes the network reachable and records the helper's started,
 * success, failure and result events in order. Assertions read the calls logged on
 * Chartboost.Sent, the Swrve events sent and that event list. StartAds must run before any ad
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ChartboostSDK;
using Landano.Advertisements;
using Landano.Advertisements.Services;
using Landano.Chartboost;
using SwrveUnity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Ads through AdvertisementHelper as the game calls it, with the Chartboost network registered as the ads debugger
	/// starts it (AdvertisementHelper.Initialize, then CBWrapper.Load); the network's SDK stand-in fills as each test sets.
	/// </summary>
	public class AdvertisementTests : GameTest
	{
		/// <summary>
		/// Turns ads on, lists Chartboost as the ad service, and enables telemetry-driven ads for
		/// the CompleteMicroGame location, which the telemetry tests rely on.
		/// </summary>
		private const string ADS_CONFIGURATION = "{\"Enabled\":true,\"AdServices\":{\"CHARTBOOST\":1},\"EnabledTelemetryLocations\":[\"CompleteMicroGame\"]}";

		private readonly List<string> m_Events = new List<string>();

		public AdvertisementTests()
		{
			AdvertisementHelper.ResetAll();
			FreshStatics(typeof(Chartboost));
			SwrveSDK.Sent.Clear();
			UnityHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			AddViewScenes("NativeMoviePlayer");
			StartGame();
			// Each handler appends one word, so a test compares the whole sequence as one string,
			// e.g. "Started Success Result" when the network fills.
			AdvertisementHelper.OnAdStarted += () => m_Events.Add("Started");
			AdvertisementHelper.OnAdSuccess += () => m_Events.Add("Success");
			AdvertisementHelper.OnAdFailure += () => m_Events.Add("Failure");
			AdvertisementHelper.OnAdResult += () => m_Events.Add("Result");
		}

		[Fact]
		public void InitializedWithTheConfigurationTheRegisteredNetworkReportsTheAdsReady()
		{
			bool ready = false;
			AdvertisementHelper.AdvertisementsReady += () => ready = true;

			StartAds("[]");

			Assert.True(ready);
			Assert.True(AdvertisementHelper.Initialized);
			// The helper hands out the Chartboost wrapper for the base AdWrapper type as well.
			Assert.Same(AdvertisementHelper.GetAdWrapper<CBWrapper>(), AdvertisementHelper.GetAdWrapper<AdWrapper>());
			Assert.True(AdvertisementHelper.GetAdWrapper<CBWrapper>().Initialized);
		}

		[Theory]
		[InlineData(true, "Started Success Result")]
		[InlineData(false, "Started Failure Result")]
		public void InterstitialAtAPlacementReachesTheNetworkAndTheResultIsTold(bool fills, string events)
		{
			StartAds("[{\"Enabled\":true,\"Location\":\"Launch\",\"Id\":\"cb-launch\"}]");
			Chartboost.Fills = fills;

			AdvertisementHelper.ShowInterstitial("Launch");
			// Two frames let the show request reach the network. Close plays the player dismissing
			// the ad, and two more frames let the result reach the helper.
			UnityHost.Step(2);
			Chartboost.Close();
			UnityHost.Step(2);

			// Initialize comes from CBWrapper.Load. The show uses the placement's Id, cb-launch,
			// not its Location.
			Assert.Equal(new[] { "Initialize()", "ShowInterstitial(cb-launch)" }, Chartboost.Sent);
			Assert.Equal(events, string.Join(" ", m_Events));
			// An impression event is sent only when the network filled, so with fills false the
			// check must be false.
			Assert.Equal(fills, SwrveSDK.Sent.Contains("NamedEvent(ADIMPRESSION.INTERSTITIAL.LAUNCH.CHARTBOOST, {view=NativeMoviePlayer, custom=True})"));
			Assert.False(AdvertisementHelper.IsAttemptingToShowAd);
		}

		[Fact]
		public void LimitsOfThePlacementHoldAnAdBack()
		{
			StartAds("[{\"Enabled\":true,\"Location\":\"EveryOther\",\"Id\":\"a\",\"UnpaidFrequency\":2}," +
				"{\"Enabled\":true,\"Location\":\"Hourly\",\"Id\":\"b\",\"SecondsBetweenInterstitials\":3600}," +
				"{\"Enabled\":true,\"Location\":\"GrownUps\",\"Id\":\"c\",\"RequiredKeys\":{\"UNDERAGE\":false}}]");
			Chartboost.Fills = true;

			// With UnpaidFrequency 2, the first attempt is held back and the second is shown.
			Assert.False(Show("EveryOther"), "the first attempt of every other one");
			Assert.True(Show("EveryOther"));
			Assert.False(Show("Hourly"), "an ad was shown less than an hour ago");
			Assert.False(Show("GrownUps"), "no year of birth given: a child");
			SaveManager.Instance.Save("BIRTHYEAR", DateTime.Now.Year - 30);
			// The UNDERAGE key is recomputed only here, so the saved birth year would not count
			// without this call.
			AdvertisementHelper.UpdateUnderageStatus();
			Assert.True(Show("GrownUps"));
		}

		[Fact]
		public void RewardVideoIsPreloadedAndRewardsWhenWatchedToItsEnd()
		{
			StartAds("[{\"Enabled\":true,\"Location\":\"Shop\",\"Id\":\"cb-shop\",\"Type\":\"Reward\"}," +
				"{\"Enabled\":true,\"LocationPrefix\":\"LogEvent\",\"Location\":\"CompleteMicroGame\",\"Id\":\"cb-complete\"}]");
			List<string> results = new List<string>();
			AdvertisementHelper.OnPreloadResult += (success, location) => results.Add("Preloaded " + success + " " + location);
			AdvertisementHelper.OnAdRewardResult += (result, info) => results.Add(result + " " + info.RewardValue + " at " + info.Location);
			Chartboost.Fills = true;
			// An ad shown before, under another prefix, does not change the placement preloaded.
			Telemetry.CompleteMicroGame("TapMash", "1", "EASY", "0", "3", "True", "12", "1", "1", "0");
			// The earlier interstitial is dismissed and the log cleared, so the later assertion
			// sees only the rewarded-video calls.
			UnityHost.Step(2);
			Chartboost.Close();
			UnityHost.Step(2);
			Chartboost.Sent.Clear();

			AdvertisementHelper.PreLoadInterstitial("Shop");
			UnityHost.Step(2);
			Assert.True(AdvertisementHelper.IsRewardPreloaded);
			// Fills is off after preloading, yet the show still succeeds, because it plays the
			// cached video.
			Chartboost.Fills = false;
			// 5 becomes info.RewardValue, giving "SUCCESS 5 at Shop" once the video is watched to
			// its end before Close.
			AdvertisementHelper.ShowInterstitial("Shop", 5f);
			UnityHost.Step(2);
			Chartboost.WatchToEnd();
			Chartboost.Close();
			UnityHost.Step(2);

			Assert.Equal(new[] { "Preloaded True Shop", "SUCCESS 5 at Shop" }, results);
			Assert.Equal(new[] { "CacheRewardedVideo(cb-shop)", "ShowRewardedVideo(cb-shop)" }, Chartboost.Sent);
			// Showing the video uses up the preload.
			Assert.False(AdvertisementHelper.IsRewardPreloaded);
		}

		[Fact]
		public void TelemetryEventInTheRemoteListShowsAnInterstitial()
		{
			StartAds("[{\"Enabled\":true,\"LocationPrefix\":\"LogEvent\",\"Location\":\"CompleteMicroGame\",\"Id\":\"cb-complete\"}]");
			Chartboost.Fills = true;

			// The event's location matches both the enabled telemetry location and the placement
			// with prefix LogEvent.
			Telemetry.CompleteMicroGame("TapMash", "1", "EASY", "0", "3", "True", "12", "1", "1", "0");
			UnityHost.Step(2);

			Assert.Equal("ShowInterstitial(cb-complete)", Chartboost.Sent.Last());
		}

		[Fact]
		public void AdHandlerReportsEachStatusAndMutesTheGameWhileTheAdShows()
		{
			StartAds("[{\"Enabled\":true,\"Location\":\"Launch\",\"Id\":\"cb-launch\"}]");
			Chartboost.Fills = true;
			AudioListener.volume = 0.8f;

			AdvertisementHelper.ShowInterstitial("Launch");
			UnityHost.Step(2);
			float volumeWhileShown = AudioListener.volume;
			Chartboost.Close();
			UnityHost.Step(2);

			Assert.Equal(0f, volumeWhileShown);
			Assert.Equal(0.8f, AudioListener.volume);
			Assert.Equal(new[] { "AD_DISPLAY_REQUESTED", "AD_DISPLAYED", "AD_DISMISSED" },
				SwrveSDK.Sent.Where(sent => sent.StartsWith("NamedEvent(ADCACHERESULT.LAUNCH.CHARTBOOST.")).Select(sent => sent.Split('.', ',')[3]));
			// The ad handler object is gone once the ad has been dismissed.
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<CBAdHandler>());
		}

		/// <summary>
		/// The server sends the ads configuration and the network's (its placements), and the ads start.
		/// </summary>
		private static void StartAds(string locations)
		{
			Serve("AdvertisementHelper", ADS_CONFIGURATION);
			Serve("Chartboost", "{\"Enabled\":true,\"Locations\":" + locations + "}");
			AdvertisementHelper.Initialize();
			CBWrapper.Load();
			// Served values are withdrawn once loaded, so later steps run only on what
			// initialization read.
			Serve("AdvertisementHelper", null);
			Serve("Chartboost", null);
		}

		/// <summary>
		/// Asks for an ad at the placement; whether the network was asked to show one (then closed by the player).
		/// </summary>
		private static bool Show(string location)
		{
			int sent = Chartboost.Sent.Count;
			AdvertisementHelper.ShowInterstitial(location);
			UnityHost.Step(2);
			Chartboost.Close();
			UnityHost.Step(2);
			// Any call added to the log since the count was taken means the network was asked to
			// show an ad.
			return Chartboost.Sent.Count > sent;
		}
	}
}
