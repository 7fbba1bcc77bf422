namespace Landano.CYLAVEL.Scoring
{
	/// <summary>
	/// The game's scoring. The first commit's files import this namespace but use none of its types (the star counter
	/// and star events sit with the common parts and the game events, where their callers find them); this class
	/// keeps it declared.
	/// </summary>
	internal static class NamespaceDoc
	{
	}
}
