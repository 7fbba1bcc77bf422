namespace TelraTia.UnityIAP.UI
{
	/// <summary>
	/// The store's notices to the player, and whether they may show.
	/// </summary>
	public static class StoreEventNotifications
	{
		#region Vars
		private static bool s_CanShowNotifications = true;
		private static IStoreEventNotification s_InternetUnreachable = new StoreEventNotification(StoreCallbacks.InternetNotReachable);
		#endregion

		#region Public properties
		/// <summary>
		/// Whether the store's notices may show; they do unless the game turns them off.
		/// </summary>
		public static bool CanShowNotifications
		{
			get
			{
				return s_CanShowNotifications;
			}
			set
			{
				s_CanShowNotifications = value;
			}
		}

		/// <summary>
		/// The notice that the store can't be reached without the internet.
		/// </summary>
		public static IStoreEventNotification InternetUnreachable
		{
			get
			{
				return s_InternetUnreachable;
			}
		}
		#endregion
	}
}
