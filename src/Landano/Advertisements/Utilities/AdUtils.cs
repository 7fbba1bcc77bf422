using System;

namespace Landano.Advertisements.Utilities
{
	/// <summary>
	/// Helpers of the ads code.
	/// </summary>
	public static class AdUtils
	{
		#region Public Methods
		/// <summary>
		/// The current time, in seconds since 1 January 1970 (UTC).
		/// </summary>
		public static double GetUnixTimestamp()
		{
			return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}
		#endregion
	}
}
