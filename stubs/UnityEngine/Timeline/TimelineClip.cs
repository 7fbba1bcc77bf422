// Part of the stand-in for the Unity engine: a clip placed on a Timeline track.
namespace UnityEngine.Timeline
{
	/// <summary>
	/// A clip of a track: its asset and where it lies on the timeline, in seconds.
	/// </summary>
	public class TimelineClip
	{
		#region Fields

		private readonly Object m_Asset;

		#endregion

		#region Construction

		/// <summary>A clip of the given asset.</summary>
		internal TimelineClip(Object asset)
		{
			m_Asset = asset;
		}

		#endregion

		#region Properties

		/// <summary>The clip's playable asset.</summary>
		public Object asset
		{
			get { return m_Asset; }
		}

		/// <summary>The time the clip starts at.</summary>
		public double start { get; set; }

		/// <summary>How long the clip lasts.</summary>
		public double duration { get; set; }

		/// <summary>The time the clip ends at.</summary>
		public double end
		{
			get { return start + duration; }
		}

		#endregion
	}
}
