namespace Landano.CYLAVEL.StateMachineSystem
{
	/// <summary>
	/// The state machine. The first commit's files import this namespace but use none of its types; this class keeps it declared.
	/// </summary>
	internal static class NamespaceDoc
	{
	}
}
