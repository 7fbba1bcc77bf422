namespace TelraTia.UnityIAP.UI
{
	/// <summary>
	/// A notice the store shows the player about one of its events.
	/// </summary>
	public interface IStoreEventNotification
	{
		/// <summary>
		/// Whether the notice may show now.
		/// </summary>
		bool ShouldBeDisplayed { get; }

		/// <summary>
		/// Shows the notice.
		/// </summary>
		void Show();
	}
}
