// Part of the stand-in for the Unity engine: the Timeline TrackClipType attribute.
using System;

namespace UnityEngine.Timeline
{
	/// <summary>
	/// Specifies the type of PlayableAsset that a track can contain as clips.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public class TrackClipTypeAttribute : Attribute
	{
		#region Construction

		/// <summary>Specifies the clip type.</summary>
		public TrackClipTypeAttribute(Type clipClass)
		{
		}

		#endregion
	}
}
