// Part of the stand-in for the Unity engine: base class of property attributes.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Base class to derive custom property attributes from (they drive inspector drawing in Unity; here they are plain metadata).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
		#region Properties

		/// <summary>Optional field to specify the order that multiple property attributes should be applied.</summary>
		public int order { get; set; }

		#endregion
	}
}
