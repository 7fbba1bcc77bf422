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
		#region Fields

		private string m_OldName;

		#endregion

		#region Construction

		/// <summary>Names the field's former serialized name.</summary>
		public FormerlySerializedAsAttribute(string oldName)
		{
			m_OldName = oldName;
		}

		#endregion

		#region Properties

		/// <summary>The name of the field before the rename.</summary>
		public string oldName { get { return m_OldName; } }

		#endregion
	}
}
