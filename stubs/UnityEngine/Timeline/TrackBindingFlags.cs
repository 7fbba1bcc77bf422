// Part of the stand-in for the Unity engine: Timeline track binding options.
using System;

namespace UnityEngine.Timeline
{
	/// <summary>
	/// Options for the binding of a track (see TrackBindingTypeAttribute).
	/// </summary>
	[Flags]
	public enum TrackBindingFlags
	{
		/// <summary>No options specified.</summary>
		None = 0,

		/// <summary>Allow a GameObject to be bound by automatically creating the required component.</summary>
		AllowCreateComponent = 1,

		/// <summary>All options specified.</summary>
		All = AllowCreateComponent,
	}
}
