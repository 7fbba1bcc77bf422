namespace TelraTia.LandanoAnimations
{
	/// <summary>
	/// What an animator sends its observers: what happened, and its details.
	/// </summary>
	public struct sNotification
	{
		#region Vars
		/// <summary>
		/// What happened (e.g. LandanoAnimator.ON_ANIMATION_ENDED).
		/// </summary>
		public string Key;

		/// <summary>
		/// The details, by LandanoAnimator.eNotificationArgs.
		/// </summary>
		public object[] args;
		#endregion
	}
}
