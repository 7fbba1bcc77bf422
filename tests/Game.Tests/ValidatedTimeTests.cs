/*
 * Runs the validated clock against an NTP responder local to the test. Frames are stepped and the
 * host's reachability is switched to check when the clock asks, when it becomes trusted and what
 * it saves. Trust changes arrive through a static event and are collected into a per-test list
 * that the constructor subscribes and Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using TelraTia.Utilities;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The trusted clock: internet time from a local NTP responder, kept across frames and saved.
	/// </summary>
	public class ValidatedTimeTests : GameTest, IDisposable
	{
		private readonly List<bool> m_TrustChanges = new List<bool>();

		public ValidatedTimeTests()
		{
			// The boot scene holds the save manager; the clock starts after the scene loads.
			new GameObject("SaveManager").AddComponent<SaveManager>();
			ValidatedTime.TrustChanged += m_TrustChanges.Add;
		}

		void IDisposable.Dispose()
		{
			// The event is static, so a handler left attached would keep feeding this instance's
			// list during later tests; Dispose() then runs GameTest's teardown.
			ValidatedTime.TrustChanged -= m_TrustChanges.Add;
			Dispose();
		}

		[Fact]
		public void ServerAnswerMakesTheTimeTrustedKeptAndSaved()
		{
			DateTime serverTime = new DateTime(2031, 5, 6, 7, 8, 9);
			using(new NtpResponder(serverTime))
			{
				UnityHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				// As its [RuntimeInitializeOnLoadMethod] does at the start.
				ValidatedTime.PrewarmInstance();
				NtpClientTests.StepUntil(() => m_TrustChanges.Count > 0);

				Assert.Equal(new[] { true }, m_TrustChanges);
				Assert.True(ValidatedTime.IsTrusted);
				DateTime answered = ValidatedTime.UtcTime;
				// 120 frames at 1/60 s are 2 seconds; the trusted time must advance with them,
				// within 20 ms.
				UnityHost.Step(120);
				Assert.Equal(answered.AddSeconds(2), ValidatedTime.UtcTime, TimeSpan.FromMilliseconds(20));
				Assert.Equal(serverTime.ToString(), SaveManager.Instance.Load("TelraTia.Utilities.ValidatedTime.UtcServerTime", string.Empty));
				// The saved offset since the response is "0", and the server time sits under an
				// encrypted key.
				Assert.Equal("0", SaveManager.Instance.Load("TelraTia.Utilities.ValidatedTime.SecondsSinceServerResponse", string.Empty));
				Assert.True(SaveManager.Instance.ContainsEncryptedKey("TelraTia.Utilities.ValidatedTime.UtcServerTime"));
			}
		}

		[Fact]
		public void WithoutNetworkTheTimeStaysUntrustedUntilItComesBack()
		{
			using(var responder = new NtpResponder(new DateTime(2032, 1, 1)))
			{
				ValidatedTime.PrewarmInstance();
				// Reachability is left unset here, and 60 frames pass with no request reaching the
				// responder.
				UnityHost.Step(60);

				Assert.False(ValidatedTime.IsTrusted);
				Assert.Equal(0, responder.Requests);

				UnityHost.InternetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
				// Once a network is reported, one request is enough to trust the time.
				NtpClientTests.StepUntil(() => m_TrustChanges.Count > 0);
				Assert.Equal(new[] { true }, m_TrustChanges);
				Assert.Equal(1, responder.Requests);
			}
		}

		[Fact]
		public void DebugPanelShowsTheClockInTheColourOfItsTrust()
		{
			using(new NtpResponder(new DateTime(2033, 1, 1)))
			{
				new GameObject("ValidatedTimeDebug").AddComponent<ValidatedTimeDebugGUI>();
				UnityHost.Step();
				// The panel draws one GUI entry: red and untrusted before any answer, green and
				// trusted after.
				var shown = Assert.Single(UnityHost.GUIShown);
				Assert.Equal(Color.red, shown.Color);
				Assert.StartsWith("IsTrusted=\"False\"", shown.Text);

				UnityHost.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				NtpClientTests.StepUntil(() => m_TrustChanges.Count > 0);
				UnityHost.Step();
				shown = Assert.Single(UnityHost.GUIShown);
				Assert.Equal(Color.green, shown.Color);
				Assert.StartsWith("IsTrusted=\"True\"", shown.Text);
			}
		}
	}
}
