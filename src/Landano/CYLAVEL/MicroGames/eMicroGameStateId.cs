namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// Type-safe identifiers for the micro game states, convertible to and from their string value.
	/// </summary>
	public class eMicroGameStateId : TypeSafeEnum
	{
		#region Values
		public static readonly eMicroGameStateId INTRO_STATE = new eMicroGameStateId();
		public static readonly eMicroGameStateId PLAY_STATE = new eMicroGameStateId();
		public static readonly eMicroGameStateId SUCCESS_STATE = new eMicroGameStateId();
		public static readonly eMicroGameStateId FAIL_STATE = new eMicroGameStateId();
		#endregion

		#region Conversions
		/// <summary>
		/// The id of the given string value; null when no id has it.
		/// </summary>
		public static implicit operator eMicroGameStateId(string value)
		{
			return CastedImplicitOperator<eMicroGameStateId>(value);
		}

		/// <summary>
		/// The string value of the given id.
		/// </summary>
		public static implicit operator string(eMicroGameStateId typeSafeEnum)
		{
			return typeSafeEnum.Value;
		}
		#endregion
	}
}
