/// <summary>
/// The credits screen. Its entries are CreditsInfo values; nothing in the game shows it.
/// </summary>
public class Credits
{
	#region Types
	/// <summary>
	/// The kind of a credits entry.
	/// </summary>
	public enum TextType
	{
		Image
	}
	#endregion
}
