// Part of the stand-in for the Unity engine: a node of a playable graph.
namespace UnityEngine.Playables
{
	/// <summary>
	/// A node of a playable graph; a script playable's node holds its behaviour.
	/// </summary>
	public struct Playable
	{
		#region Fields

		private readonly PlayableBehaviour m_Behaviour;
		private readonly PlayableDirector m_Director;

		#endregion

		#region Construction

		/// <summary>A node holding the given behaviour (none for a plain node).</summary>
		internal Playable(PlayableBehaviour behaviour)
		{
			m_Behaviour = behaviour;
			m_Director = null;
		}

		/// <summary>The root node of a director's graph.</summary>
		internal Playable(PlayableDirector director)
		{
			m_Behaviour = null;
			m_Director = director;
		}

		#endregion

		#region Public API

		/// <summary>Sets the speed the root node's director plays at (negative plays backwards); other nodes ignore it.</summary>
		public void SetSpeed(double value)
		{
			if (m_Director != null)
			{
				m_Director.Speed = value;
			}
		}

		#endregion

		#region Internal

		/// <summary>The behaviour of a script playable, or null.</summary>
		internal PlayableBehaviour Behaviour
		{
			get { return m_Behaviour; }
		}

		#endregion
	}
}
