// Part of the stand-in for the Unity engine: the graph a director builds from its asset.
namespace UnityEngine.Playables
{
	/// <summary>
	/// The graph of playables a director builds when it plays; the stand-in keeps the playables with the director.
	/// </summary>
	public struct PlayableGraph
	{
		#region Fields

		private readonly PlayableDirector m_Director;

		#endregion

		#region Construction

		/// <summary>The graph of the given director.</summary>
		internal PlayableGraph(PlayableDirector director)
		{
			m_Director = director;
		}

		#endregion

		#region Public API

		/// <summary>The root node, through which the director's speed is set.</summary>
		public Playable GetRootPlayable(int index)
		{
			return new Playable(m_Director);
		}

		#endregion
	}
}
