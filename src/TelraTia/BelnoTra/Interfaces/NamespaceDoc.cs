namespace TelraTia.BelnoTra.Interfaces
{
	/// <summary>
	/// The UI toolkit's interfaces. The first commit's files import this namespace but use none of its types; this class
	/// keeps it declared.
	/// </summary>
	internal static class NamespaceDoc
	{
	}
}
