// Part of the stand-in for the Unity engine: the Timeline TrackBindingType attribute.
using System;

namespace UnityEngine.Timeline
{
	/// <summary>
	/// Specifies the type of object that a track binds to.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class TrackBindingTypeAttribute : Attribute
	{
		#region Fields

		/// <summary>The type of binding for the associated track.</summary>
		public readonly Type type;

		/// <summary>Options for the binding.</summary>
		public readonly TrackBindingFlags flags;

		#endregion

		#region Construction

		/// <summary>Specifies the binding type, allowing component creation.</summary>
		public TrackBindingTypeAttribute(Type type)
		{
			this.type = type;
			flags = TrackBindingFlags.All;
		}

		/// <summary>Specifies the binding type and its options.</summary>
		public TrackBindingTypeAttribute(Type type, TrackBindingFlags flags)
		{
			this.type = type;
			this.flags = flags;
		}

		#endregion
	}
}
