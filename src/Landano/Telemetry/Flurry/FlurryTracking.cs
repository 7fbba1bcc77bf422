namespace Landano.Telemetry.Flurry
{
	/// <summary>
	/// What only Flurry tracks: errors and page views.
	/// </summary>
	public class FlurryTracking : Singleton<FlurryTracking>
	{
		#region Public Methods
		/// <summary>
		/// Reports an error; its name is also its class.
		/// </summary>
		/// <param name="errorName">The error</param>
		/// <param name="message">What happened</param>
		public void LogError(string errorName, string message)
		{
			FlurrySDK.Flurry.OnError(errorName, message, errorName);
		}

		/// <summary>
		/// Counts a page view.
		/// </summary>
		public void LogPageView()
		{
			FlurrySDK.Flurry.OnPageView();
		}
		#endregion
	}
}
