using System;
using UnityEngine;

namespace TelraTia.Utilities.Attributes
{
	/// <summary>
	/// Edits an enum field in the inspector as a set of flags, one for each value of the enum.
	/// </summary>
	public class BitmaskAttribute : PropertyAttribute
	{
		#region Public fields
		/// <summary>
		/// The enum whose values are the flags.
		/// </summary>
		public readonly Type EnumType;
		#endregion

		#region Constructors
		/// <summary>
		/// Flags of the given enum.
		/// </summary>
		/// <param name="enumType">The enum whose values are the flags</param>
		public BitmaskAttribute(Type enumType)
		{
			EnumType = enumType;
		}
		#endregion
	}
}
