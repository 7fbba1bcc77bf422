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

		#endregion

		#region Construction

		/// <summary>A node holding the given behaviour (none for a plain node).</summary>
		internal Playable(PlayableBehaviour behaviour)
		{
			m_Behaviour = behaviour;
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
