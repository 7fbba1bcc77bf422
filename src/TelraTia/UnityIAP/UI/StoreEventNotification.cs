using System;

namespace TelraTia.UnityIAP.UI
{
	/// <summary>
	/// A store notice shown by the game's own handler of the event (one of the global StoreCallbacks), while store
	/// notifications may show.
	/// </summary>
	public class StoreEventNotification : IStoreEventNotification
	{
		#region Vars
		private readonly Action m_Show;
		#endregion

		#region Constructors
		/// <param name="show">The game's handler that shows the notice</param>
		public StoreEventNotification(Action show)
		{
			m_Show = show;
		}
		#endregion

		#region Public properties
		public bool ShouldBeDisplayed
		{
			get
			{
				return StoreEventNotifications.CanShowNotifications;
			}
		}
		#endregion

		#region Public Methods
		public void Show()
		{
			m_Show();
		}
		#endregion
	}
}
