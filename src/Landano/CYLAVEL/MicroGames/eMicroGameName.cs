namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// Names of the micro games whose tuning is looked up by the enum's name rather than by the micro game's ID.
	/// </summary>
	public enum eMicroGameName
	{
		EscapeTheVent,
		SuperGirlKryptoniteContainment
	}
}
