// Part of the stand-in for the Unity engine: the graph a director builds from its asset.
namespace UnityEngine.Playables
{
	/// <summary>
	/// The graph of playables a director builds when it plays; the stand-in keeps the playables with the director.
	/// </summary>
	public struct PlayableGraph
	{
	}
}
