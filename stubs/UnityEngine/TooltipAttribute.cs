// Part of the stand-in for the Unity engine: the Tooltip attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Specifies a tooltip for a field in the Inspector window.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public class TooltipAttribute : PropertyAttribute
	{
		#region Construction

		/// <summary>Specifies a tooltip for a field.</summary>
		public TooltipAttribute(string tooltip)
		{
		}

		#endregion
	}
}
