/// <summary>
/// The view that asks the player's age bracket during the first-run announcement. The question is asked only while it
/// is enabled; it is off.
/// </summary>
public class AgeBracketView : View
{
	#region Public Vars
	/// <summary>
	/// Whether the first-run announcement asks the age bracket.
	/// </summary>
	public static bool AgeBracketEnabled;
	#endregion
}
