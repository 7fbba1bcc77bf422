/*
 * Tests the NTP client against a local NtpResponder, whose constructor points the client at its
 * own port through environment settings. Each test starts a request, then steps frames with
 * StepUntil until a callback fires. It then checks the time received, the thread that ran the
 * callback, and how many requests the responder counted.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The NTP client asking a local responder for the internet time.
	/// </summary>
	public class NtpClientTests : GameTest
	{
		/// <summary>
		/// Steps frames, giving the socket threads time between them, until the condition holds or the frames run out.
		/// </summary>
		internal static void StepUntil(Func<bool> condition, int frames = 300, float deltaTime = 1f / 60f)
		{
			// The condition is checked before each step, so the loop stops as soon as it holds,
			// after at most the given number of frames.
			for(int i = 0; i < frames && !condition(); i++)
			{
				// The pause gives the responder and client socket threads time to send and receive
				// before the next frame.
				Thread.Sleep(5);
				UnityHost.Step(deltaTime);
			}
		}

		[Fact]
		public void RequestGetsTheServerTimeOnTheMainThread()
		{
			DateTime serverTime = new DateTime(2031, 5, 6, 7, 8, 9, 250);
			using(var responder = new NtpResponder(serverTime))
			{
				DateTime? received = null;
				int callbackThread = 0;
				NtpClient.RequestInternetTime(time => { received = time; callbackThread = Environment.CurrentManagedThreadId; }, null, 1f);

				StepUntil(() => received != null);

				Assert.Equal(serverTime, received);
				// The callback must run on the thread that steps the frames, here the test's own
				// thread.
				Assert.Equal(Environment.CurrentManagedThreadId, callbackThread);
				Assert.Equal(1, responder.Requests);
			}
		}

		[Fact]
		public void NoAnswerCallsTheTimeoutAfterTheRetries()
		{
			using(var responder = new NtpResponder(null))
			{
				int timeouts = 0;
				NtpClient.RequestInternetTime(time => Assert.Fail("no time was sent"), () => timeouts++, 1f);

				StepUntil(() => timeouts > 0, 100, 0.5f);

				Assert.Equal(1, timeouts);
				// With no answer, one request makes 20 attempts before the timeout is called once.
				Assert.Equal(20, responder.Requests);

				// A later request has all its attempts again.
				NtpClient.RequestInternetTime(time => Assert.Fail("no time was sent"), () => timeouts++, 1f);
				StepUntil(() => timeouts > 1, 100, 0.5f);
				// The responder's count is never reset, so the second request's 20 attempts bring
				// it from 20 to 40.
				Assert.Equal(40, responder.Requests);
			}
		}

		[Fact]
		public void RefusedRequestsCallTheTimeoutOnTheMainThreadAfterTheRetries()
		{
			using(var responder = new NtpResponder(null))
			{
				// The settings still name the closed port, so the client's sends reach nothing
				// that listens.
				responder.Refuse();
				int timeouts = 0;
				int callbackThread = 0;
				NtpClient.RequestInternetTime(time => Assert.Fail("no time was sent"), () => { timeouts++; callbackThread = Environment.CurrentManagedThreadId; }, 1f);

				StepUntil(() => timeouts > 0, 100);

				Assert.Equal(1, timeouts);
				Assert.Equal(Environment.CurrentManagedThreadId, callbackThread);
			}
		}
	}
}
