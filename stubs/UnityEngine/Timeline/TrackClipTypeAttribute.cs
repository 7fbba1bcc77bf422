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
		#region Fields

		/// <summary>The type of the clip class associated with this track.</summary>
		public readonly Type inspectedType;

		/// <summary>Whether to allow automatic creation of these types.</summary>
		public readonly bool allowAutoCreate;

		#endregion

		#region Construction

		/// <summary>Specifies the clip type, allowing automatic creation.</summary>
		public TrackClipTypeAttribute(Type clipClass)
		{
			inspectedType = clipClass;
			allowAutoCreate = true;
		}

		/// <summary>Specifies the clip type and whether it can be created automatically.</summary>
		public TrackClipTypeAttribute(Type clipClass, bool allowAutoCreate)
		{
			inspectedType = clipClass;
			this.allowAutoCreate = allowAutoCreate;
		}

		#endregion
	}
}
