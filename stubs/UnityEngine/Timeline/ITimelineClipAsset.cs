// Part of the stand-in for the Unity engine: a clip asset that tells its Timeline features.
namespace UnityEngine.Timeline
{
	/// <summary>
	/// A playable asset used as a Timeline clip, telling the features its clips support.
	/// </summary>
	public interface ITimelineClipAsset
	{
		/// <summary>The features the clip supports.</summary>
		ClipCaps clipCaps { get; }
	}
}
