using System.Collections.Generic;

using TelraTia.Telemetry;

/// <summary>
/// The game's own telemetry events, each logged through LandanoTelemetry under the method's name with its arguments as
/// parameters.
/// </summary>
public static class Telemetry
{
	#region Public Methods
	/// <summary>
	/// A micro game ended.
	/// </summary>
	public static void CompleteMicroGame(string id, string uniqueId, string playingDifficulty, string difficultyIndex, string stars, string success, string duration, string totalPlayed, string wins, string losses)
	{
		LandanoTelemetry.LogEvent("CompleteMicroGame", new Dictionary<string, string>
		{
			{ "id", id },
			{ "uniqueId", uniqueId },
			{ "playingDifficulty", playingDifficulty },
			{ "difficultyIndex", difficultyIndex },
			{ "stars", stars },
			{ "success", success },
			{ "duration", duration },
			{ "totalPlayed", totalPlayed },
			{ "wins", wins },
			{ "losses", losses },
		});
	}

	/// <summary>
	/// The comic-book collection screen closed.
	/// </summary>
	public static void CloseCollectionScreen(string entryPoint, string inCollectionTime, string numberOfComicFlipped)
	{
		LandanoTelemetry.LogEvent("CloseCollectionScreen", new Dictionary<string, string>
		{
			{ "entryPoint", entryPoint },
			{ "inCollectionTime", inCollectionTime },
			{ "numberOfComicFlipped", numberOfComicFlipped },
		});
	}
	#endregion
}
