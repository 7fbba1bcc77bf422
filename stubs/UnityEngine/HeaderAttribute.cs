// Part of the stand-in for the Unity engine: the Header attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Adds a header above some fields in the Inspector.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		#region Construction

		/// <summary>Adds a header above some fields in the Inspector.</summary>
		public HeaderAttribute(string header)
		{
		}

		#endregion
	}
}
