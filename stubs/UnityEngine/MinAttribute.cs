// Part of the stand-in for the Unity engine: the Min attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Restricts a float or int field to be no lower than a minimum value.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class MinAttribute : PropertyAttribute
	{
		#region Fields

		/// <summary>The minimum allowed value.</summary>
		public readonly float min;

		#endregion

		#region Construction

		/// <summary>Restricts the field to values of at least <paramref name="min"/>.</summary>
		public MinAttribute(float min)
		{
			this.min = min;
		}

		#endregion
	}
}
