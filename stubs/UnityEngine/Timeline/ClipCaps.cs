// Part of the stand-in for the Unity engine: what a Timeline clip can do.
using System;

namespace UnityEngine.Timeline
{
	/// <summary>
	/// The features (blending, looping, extrapolation, ...) a Timeline clip supports.
	/// </summary>
	[Flags]
	public enum ClipCaps
	{
		/// <summary>No features are supported.</summary>
		None = 0,
	}
}
