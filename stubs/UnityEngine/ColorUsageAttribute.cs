// Part of the stand-in for the Unity engine: the ColorUsage attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Configures the Color field picker (alpha and HDR).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class ColorUsageAttribute : PropertyAttribute
	{
		#region Fields

		/// <summary>If false then the alpha bar is hidden in the color field and the alpha value is not shown in the picker.</summary>
		public readonly bool showAlpha = true;

		/// <summary>If set to true the color is treated as an HDR color.</summary>
		public readonly bool hdr = false;

		#endregion

		#region Construction

		/// <summary>Configures whether alpha is shown.</summary>
		public ColorUsageAttribute(bool showAlpha)
		{
			this.showAlpha = showAlpha;
		}

		/// <summary>Configures whether alpha is shown and whether the color is HDR.</summary>
		public ColorUsageAttribute(bool showAlpha, bool hdr)
		{
			this.showAlpha = showAlpha;
			this.hdr = hdr;
		}

		#endregion
	}
}
