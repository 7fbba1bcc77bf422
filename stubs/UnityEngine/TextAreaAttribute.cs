// Part of the stand-in for the Unity engine: the TextArea attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Makes a string field editable in a height-flexible, scrollable text area.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class TextAreaAttribute : PropertyAttribute
	{
		#region Fields

		/// <summary>The minimum amount of lines the text area will use.</summary>
		public readonly int minLines;

		/// <summary>The maximum amount of lines the text area can show before it starts using a scrollbar.</summary>
		public readonly int maxLines;

		#endregion

		#region Construction

		/// <summary>Uses the default of 3 to 3 lines.</summary>
		public TextAreaAttribute()
		{
			minLines = 3;
			maxLines = 3;
		}

		/// <summary>Uses the given minimum and maximum line counts.</summary>
		public TextAreaAttribute(int minLines, int maxLines)
		{
			this.minLines = minLines;
			this.maxLines = maxLines;
		}

		#endregion
	}
}
