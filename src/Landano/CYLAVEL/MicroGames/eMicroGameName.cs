namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// The names of the micro games whose configurations are looked up by their name.
	/// </summary>
	public enum eMicroGameName
	{
		EscapeTheVent,
		SuperGirlKryptoniteContainment
	}
}
