namespace Landano.CYLAVEL.Common.Motion
{
	/// <summary>
	/// Motion helpers. The first commit's files import this namespace but use none of its types; this class keeps it
	/// declared.
	/// </summary>
	internal static class NamespaceDoc
	{
	}
}
