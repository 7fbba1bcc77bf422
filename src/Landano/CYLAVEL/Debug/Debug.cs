namespace Landano.CYLAVEL.Debug
{
	/// <summary>
	/// The logger of the game's debug tools, which files name through an alias (<c>using Debug = ...</c>) in place of
	/// the engine's. The files built so far call none of its members; they log through DCDebudge.
	/// </summary>
	public static class Debug
	{
	}
}
