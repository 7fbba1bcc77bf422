/*
 * Drives LandanoTelemetry the way the game does and asserts on the `Sent` lists recorded for
 * Amplitude, Swrve and Flurry. Each test starts from a process with no served configuration and
 * empty lists. `Configure` serves one JSON configuration, has telemetry load it, and then serves
 * nothing again. `Restart` followed by `FreshProcess` acts as a new launch, so timed events saved
 * under the configuration key are logged by `Initialize` at that start.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using FlurrySDK;
using Landano.Telemetry.Amplitude;
using SwrveUnity;
using TelraTia.Telemetry;
using TelraTia.Telemetry.Services;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Telemetry through LandanoTelemetry as the game calls it; the SDK stand-ins record what reaches each service.
	/// </summary>
	public class TelemetryTests : GameTest
	{
		private const string CONFIGURATION_KEY = "LandanoTelemetryWrapper";

		public TelemetryTests()
		{
			Serve(CONFIGURATION_KEY, null);
			FreshProcess();
			ClearSent();
		}

		[Fact]
		public void EventReachesEachEnabledServiceAndTheWhitelistHoldsItBack()
		{
			// Flurry only appears in the Flurry assertions once this flag is enabled.
			Configure("{\"FlurryEnabled\":true}");

			LandanoTelemetry.LogEvent("Menu.Play", new Dictionary<string, string> { { "view", "Main" } });

			Assert.Contains("logEvent(Menu.Play, {view=Main})", Amplitude.Instance.Sent);
			Assert.Contains("NamedEvent(Menu.Play, {view=Main})", SwrveSDK.Sent);
			Assert.Contains("LogEvent(Menu.Play, {view=Main})", Flurry.Sent);

			// Under this whitelist, `Menu.Quit` reaches no service. `Menu.Play`, sent with no
			// parameters, shows as a bare call for Amplitude and as `null` parameters for Swrve
			// and Flurry.
			Configure("{\"FlurryEnabled\":true,\"WhitelistEnabled\":true,\"EventsWhitelist\":[\"Menu.Play\"]}");
			ClearSent();
			LandanoTelemetry.LogEvent("Menu.Quit");
			LandanoTelemetry.LogEvent("Menu.Play");

			Assert.Equal(new[] { "logEvent(Menu.Play)" }, Amplitude.Instance.Sent.ToArray());
			Assert.Equal(new[] { "NamedEvent(Menu.Play, null)" }, SwrveSDK.Sent.ToArray());
			Assert.Equal(new[] { "LogEvent(Menu.Play, null)" }, Flurry.Sent.ToArray());
		}

		[Fact]
		public void TimedEventCountsSteppedFramesAndPausesWithTheGame()
		{
			LandanoTelemetry.StartTimedEvent("Level.Play", new Dictionary<string, string> { { "level", "3" } });
			UnityHost.Step(60);
			// The 60 steps taken while paused must not count. 120 counted steps giving 2 s means
			// each step counts 1/60 s.
			UnityHost.SendApplicationPause(true);
			UnityHost.Step(60);
			UnityHost.SendApplicationPause(false);
			UnityHost.Step(60);
			LandanoTelemetry.EndTimedEvent("Level.Play");

			Assert.Equal(2f, LoggedDuration("Level.Play"), 2);
			Assert.Contains("level=3", SwrveSDK.Sent.Single());
			// The ID checked is 32 upper-case hex digits followed by `_0`.
			Assert.Matches("EVENT_ID=[0-9A-F]{32}_0", SwrveSDK.Sent.Single());
			Assert.StartsWith("logEvent(Level.Play, ", Amplitude.Instance.Sent.Single());
		}

		[Fact]
		public void TimedEventRunningAtQuitIsLoggedAtTheNextStart()
		{
			LandanoTelemetry.StartTimedEvent("Level.Play");
			UnityHost.Step(6 * 60);

			// `FreshProcess` runs `Initialize` after clearing the lists, so anything logged for
			// saved timers at this start stays in them.
			Restart();
			ClearSent();
			FreshProcess();

			// The timers are saved every 5 seconds: the time counted at the last save is logged.
			Assert.Equal(5f, LoggedDuration("Level.Play"), 1);
		}

		[Fact]
		public void TimedEventEndedAfterASaveIsNotLoggedAgainAtTheNextStart()
		{
			LandanoTelemetry.StartTimedEvent("Level.Play");
			UnityHost.Step(6 * 60);
			LandanoTelemetry.EndTimedEvent("Level.Play");

			Restart();
			ClearSent();
			FreshProcess();

			// Ending the event after the save must stop the next start from logging it again.
			Assert.DoesNotContain(SwrveSDK.Sent, sent => sent.Contains("Level.Play"));
		}

		[Fact]
		public void TimedEventsSavedWithAnotherHashAreDroppedAndReported()
		{
			LandanoTelemetry.StartTimedEvent("Level.Play");
			UnityHost.Step(6 * 60);
			// Puts a 9 in front of the saved accumulated time, so a saved 5 becomes 95. The saved
			// hash then no longer matches the data, and loading must drop the events and send one
			// DEBUG event instead.
			SaveManager.Instance.Save(CONFIGURATION_KEY, SaveManager.Instance.Load(CONFIGURATION_KEY, string.Empty).Replace("\"AccumulatedTime\":", "\"AccumulatedTime\":9"));

			Restart();
			ClearSent();
			FreshProcess();

			Assert.Equal(new[] { "NamedEvent(DEBUG, {TYPE=Failed to load timed events. Invalid hash.})" }, SwrveSDK.Sent.ToArray());
		}

		[Fact]
		public void UserPropertiesReachTheServices()
		{
			LandanoTelemetry.SetUserProperty("NUMBER_OF_COMICS_OWNED", "3");
			LandanoTelemetry.SetUserProperty("STARS", () => "12");
			LandanoTelemetry.SetUserProperties(new Dictionary<string, string> { { "MoreApps_ButtonTapped", "True" } });

			// The three calls reach Swrve as one `UserUpdate` in this order, with the lazily read
			// `STARS` value last. Amplitude gets one call whose order is not checked.
			Assert.Equal(new[] { "UserUpdate({NUMBER_OF_COMICS_OWNED=3, MoreApps_ButtonTapped=True, STARS=12})" }, SwrveSDK.Sent.ToArray());
			string sent = Amplitude.Instance.Sent.Single();
			Assert.StartsWith("setUserProperties(", sent);
			Assert.Contains("NUMBER_OF_COMICS_OWNED=3", sent);
			Assert.Contains("MoreApps_ButtonTapped=True", sent);
			Assert.Contains("STARS=12", sent);
		}

		[Fact]
		public void PurchaseIsLoggedWithProductAndPrice()
		{
			Configure("{\"FlurryEnabled\":true}");

			LandanoTelemetry.LogIAPEvent("com.studio.game.characterpack", 2.99, "USD", "receipt-1", "transaction-1");

			// Amplitude and Swrve both receive a quantity of 1.
			Assert.Equal(new[] { "logRevenue(com.studio.game.characterpack, 1, 2.99, receipt-1, transaction-1)" }, Amplitude.Instance.Sent.ToArray());
			Assert.Equal(new[] { "Iap(1, com.studio.game.characterpack, 2.99, USD)" }, SwrveSDK.Sent.ToArray());
			// Flurry's first argument is the last dot-separated part of the product ID.
			Assert.Equal(new[] { "LogPayment(characterpack, com.studio.game.characterpack, 1, 2.99, USD, transaction-1, null)" }, Flurry.Sent.ToArray());
		}

		/// <summary>
		/// The game's static telemetry state as a fresh process has it: telemetry starts again (its services and the
		/// timed events they saved), and the stand-ins have been sent nothing.
		/// </summary>
		private static void FreshProcess()
		{
			FreshStatics(typeof(AmplitudeWrapper));
			FreshStatics(typeof(LandanoTelemetry));
			FreshStatics(typeof(TelemetryServiceManager));
			// Clearing here, before `Initialize` runs, keeps whatever `Initialize` sends visible
			// to the test.
			ClearSent();
			// What LandanoTelemetry's static constructor does on first use.
			typeof(LandanoTelemetry).GetMethod("Initialize", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
		}

		/// <summary>
		/// The server sends the telemetry configuration once, and telemetry takes it up.
		/// </summary>
		private static void Configure(string json)
		{
			Serve(CONFIGURATION_KEY, json);
			LandanoTelemetry.Configuration.Load();
			// Serving null afterwards means any later load finds no configuration.
			Serve(CONFIGURATION_KEY, null);
		}

		private static void ClearSent()
		{
			Amplitude.Instance.Sent.Clear();
			SwrveSDK.Sent.Clear();
			Flurry.Sent.Clear();
		}

		/// <summary>
		/// The duration of the event that reached Swrve, its only call.
		/// </summary>
		private static float LoggedDuration(string eventName)
		{
			// `Single` fails unless Swrve got exactly one call. The anchored pattern requires
			// `DURATION` to be the last parameter.
			Match match = Regex.Match(SwrveSDK.Sent.Single(), "^NamedEvent\\(" + Regex.Escape(eventName) + ", \\{.*DURATION=([0-9.]+)\\}\\)$");
			Assert.True(match.Success, SwrveSDK.Sent.Single());
			// The invariant culture makes `2.0` parse the same in every locale.
			return float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
		}
	}
}
