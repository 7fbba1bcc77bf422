namespace Landano.Advertisements.Configurations
{
	/// <summary>
	/// Values of the ads' remote configuration.
	/// </summary>
	public static class AdvertisementAdConfig
	{
		#region Types
		/// <summary>
		/// What the ads warning shows: a message box, a message box then the age gate, or the age gate then a message
		/// box.
		/// </summary>
		public enum eWarningViewAction
		{
			MESSAGE_BOX,
			MESSAGE_BOX_AGE_GATE,
			AGE_GATE_MESSAGE_BOX,
		}
		#endregion
	}
}
