using System;
using Landano.Telemetry.Amplitude;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The start initializes the Amplitude module from its remote configuration.
	/// </summary>
	public class AmplitudeStartTests : GameTest
	{
		public AmplitudeStartTests()
		{
			// A fresh process: the module is not started, and the client has been sent nothing.
			FreshStatics(typeof(AmplitudeWrapper));
			Amplitude.Instance.Sent.Clear();
		}

		[Fact]
		public void StartInitializesAmplitudeFromItsConfigurationAndTheInitializerReports()
		{
			StartGame();

			Assert.Contains("Initialization: AmplitudeInitializer succeeded", Log);
			Assert.True(AmplitudeWrapper.Initialized);
			Assert.Equal(new[]
			{
				"setTrackingOptions({disableRegion=True, disableCity=True, disableLatLng=True, disableIDFA=True, disableIPAddress=True})",
				"init()",
				"trackSessionEvents(True)",
				"setOnceUserProperty(FIRST_INSTALL_DATE, " + DateTime.UtcNow.ToString("dd/MM/yyyy") + ")",
				"addUserProperty(TOTAL_NB_SESSIONS, 1)",
			}, Amplitude.Instance.Sent.ToArray());
		}
	}
}
