namespace Landano.CYLAVEL.TouchSystem
{
	/// <summary>
	/// Touch helpers. The first commit's files import this namespace but use none of its types; this class keeps it declared.
	/// </summary>
	internal static class NamespaceDoc
	{
	}
}
