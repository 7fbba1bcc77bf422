namespace Landano.CYLAVEL.GameEvents
{
	/// <summary>
	/// A game event told apart by its key; the base of the game's other events.
	/// </summary>
	public class BaseGameEvent : IGameEvent
	{
		#region Public properties
		/// <summary>
		/// What happened.
		/// </summary>
		public string Key { get; set; }
		#endregion
	}
}
