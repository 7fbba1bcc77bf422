// Part of the stand-in for the Unity engine: the Multiline attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Makes a string field editable with a multi-line text field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class MultilineAttribute : PropertyAttribute
	{
		#region Fields

		/// <summary>The number of lines of the text field.</summary>
		public readonly int lines;

		#endregion

		#region Construction

		/// <summary>Uses the default of 3 lines.</summary>
		public MultilineAttribute()
		{
			lines = 3;
		}

		/// <summary>Uses <paramref name="lines"/> lines.</summary>
		public MultilineAttribute(int lines)
		{
			this.lines = lines;
		}

		#endregion
	}
}
