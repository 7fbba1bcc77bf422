namespace Landano.CYLAVEL.Duck
{
	/// <summary>
	/// Imported by the hold-to-fly micro game, which uses none of its types; this class keeps the namespace declared.
	/// </summary>
	internal static class NamespaceDoc
	{
	}
}
