// Part of the stand-in for the Unity engine: a playable driven by a PlayableBehaviour.
namespace UnityEngine.Playables
{
	/// <summary>
	/// A playable whose logic is a <typeparamref name="T"/> behaviour.
	/// </summary>
	public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
	{
		#region Fields

		private readonly T m_Behaviour;

		#endregion

		#region Construction

		private ScriptPlayable(T behaviour)
		{
			m_Behaviour = behaviour;
		}

		#endregion

		#region Public API

		/// <summary>Creates a playable with a new behaviour.</summary>
		public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
		{
			return new ScriptPlayable<T>(new T());
		}

		/// <summary>Creates a playable whose behaviour is a copy of the template (a new one when it is null).</summary>
		public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
		{
			return new ScriptPlayable<T>(template != null ? (T)template.CloneBehaviour() : new T());
		}

		/// <summary>The playable's behaviour.</summary>
		public T GetBehaviour()
		{
			return m_Behaviour;
		}

		/// <summary>The playable as a plain graph node.</summary>
		public static implicit operator Playable(ScriptPlayable<T> playable)
		{
			return new Playable(playable.m_Behaviour);
		}

		#endregion
	}
}
