namespace TelraTia.Input
{
	/// <summary>
	/// A game controller (a remote or a gamepad) the player clicks with.
	/// </summary>
	public class Controller
	{
	}
}
