namespace TelraTia.Telemetry
{
	/// <summary>
	/// Helpers for naming what telemetry reports.
	/// </summary>
	public static class TelemetryUtils
	{
		#region Public Methods
		/// <summary>
		/// The product's name from its store identifier: the part after the last dot, e.g. "characterpack" for
		/// "com.studio.game.characterpack". An identifier without dots is its own name.
		/// </summary>
		/// <param name="productId">The store identifier</param>
		/// <returns>The name</returns>
		public static string ProductNameFromID(string productId)
		{
			if(string.IsNullOrEmpty(productId))
			{
				return productId;
			}
			return productId.Substring(productId.LastIndexOf('.') + 1);
		}
		#endregion
	}
}
