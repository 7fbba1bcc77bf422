// Part of the stand-in for the Unity engine: an asset a director can play (a timeline, a clip's asset).
namespace UnityEngine.Playables
{
	/// <summary>
	/// An asset that makes the playables a director plays.
	/// </summary>
	public abstract class PlayableAsset : ScriptableObject
	{
		#region Public API

		/// <summary>Makes the asset's playable in the graph, for the object that owns the director.</summary>
		public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);

		/// <summary>How long the asset plays, in seconds; unbounded unless the asset says otherwise.</summary>
		public virtual double duration
		{
			get { return double.PositiveInfinity; }
		}

		#endregion
	}
}
