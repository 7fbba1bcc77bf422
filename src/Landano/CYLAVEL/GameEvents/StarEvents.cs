namespace Landano.CYLAVEL.GameEvents
{
	/// <summary>
	/// The player's star count changed.
	/// </summary>
	public class StarEvents : BaseGameEvent
	{
		#region Constants
		public const string STARS_CHANGED = "STARS_CHANGED";
		#endregion
	}
}
