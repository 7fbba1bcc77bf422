namespace TelraTia.Telemetry
{
	/// <summary>
	/// Where the player's device is, for telemetry. Nothing in the game reads a location, so there is none to gather.
	/// </summary>
	public static class TelemetryLocationInfo
	{
		#region Public Methods
		/// <summary>
		/// Called when telemetry starts; gathers nothing, since nothing reads a location.
		/// </summary>
		public static void Initialize()
		{
		}
		#endregion
	}
}
