// Part of the stand-in for the Unity engine: the Space attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Adds some spacing in the Inspector.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Class | AttributeTargets.Struct, Inherited = true, AllowMultiple = true)]
	public class SpaceAttribute : PropertyAttribute
	{
		#region Fields

		/// <summary>The spacing in pixels.</summary>
		public readonly float height;

		#endregion

		#region Construction

		/// <summary>Adds the default spacing of 8 pixels.</summary>
		public SpaceAttribute()
		{
			height = 8;
		}

		/// <summary>Adds <paramref name="height"/> pixels of spacing.</summary>
		public SpaceAttribute(float height)
		{
			this.height = height;
		}

		#endregion
	}
}
