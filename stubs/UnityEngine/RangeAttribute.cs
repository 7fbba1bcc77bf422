// Part of the stand-in for the Unity engine: the Range attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Restricts a float or int field to a specific range (shown as a slider in the Inspector).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class RangeAttribute : PropertyAttribute
	{
		#region Fields

		/// <summary>The minimum allowed value.</summary>
		public readonly float min;

		/// <summary>The maximum allowed value.</summary>
		public readonly float max;

		#endregion

		#region Construction

		/// <summary>Restricts the field to [min, max].</summary>
		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}

		#endregion
	}
}
