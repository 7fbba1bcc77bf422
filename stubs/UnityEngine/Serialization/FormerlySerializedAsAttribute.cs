// Part of the stand-in for the Unity engine: the FormerlySerializedAs attribute.
using System;

namespace UnityEngine.Serialization
{
	/// <summary>
	/// Keeps serialized data of a field after it was renamed, by naming its former name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		#region Construction

		/// <summary>Names the field's former serialized name.</summary>
		public FormerlySerializedAsAttribute(string oldName)
		{
		}

		#endregion
	}
}
