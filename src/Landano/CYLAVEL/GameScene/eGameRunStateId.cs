namespace Landano.CYLAVEL.GameScene
{
	/// <summary>
	/// Type-safe identifiers for the states of a game run, convertible to and from their string value.
	/// </summary>
	public class eGameRunStateId : TypeSafeEnum
	{
		#region Values
		/// <summary>
		/// The menu-to-game transition opens on the first micro game.
		/// </summary>
		public static readonly eGameRunStateId START_STATE = new eGameRunStateId();

		/// <summary>
		/// A micro game is played.
		/// </summary>
		public static readonly eGameRunStateId MICROGAME_STATE = new eGameRunStateId();

		/// <summary>
		/// The transition between micro games shows the result, stars and lives.
		/// </summary>
		public static readonly eGameRunStateId TRANSITION_STATE = new eGameRunStateId();

		/// <summary>
		/// The difficulty went up: the "faster" transition plays.
		/// </summary>
		public static readonly eGameRunStateId FASTER_STATE = new eGameRunStateId();

		/// <summary>
		/// No lives are left: the final payoff, then back to the main menu.
		/// </summary>
		public static readonly eGameRunStateId GAME_OVER_STATE = new eGameRunStateId();
		#endregion

		#region Conversions
		/// <summary>
		/// The id of the given string value; null when no id has it.
		/// </summary>
		public static implicit operator eGameRunStateId(string value)
		{
			return CastedImplicitOperator<eGameRunStateId>(value);
		}

		/// <summary>
		/// The string value of the given id.
		/// </summary>
		public static implicit operator string(eGameRunStateId typeSafeEnum)
		{
			return typeSafeEnum.Value;
		}
		#endregion
	}
}
