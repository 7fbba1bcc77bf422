namespace Landano.CYLAVEL.Saving
{
	/// <summary>
	/// The game's saving. The first commit's files import this namespace but use none of its types; this class keeps it
	/// declared.
	/// </summary>
	internal static class NamespaceDoc
	{
	}
}
