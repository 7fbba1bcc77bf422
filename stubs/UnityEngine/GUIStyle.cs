// Part of the stand-in for the Unity engine: IMGUI styles (plain state; nothing is drawn).
namespace UnityEngine
{
	/// <summary>How an IMGUI control looks.</summary>
	public class GUIStyle
	{
		/// <summary>A style of default values.</summary>
		public GUIStyle()
		{
		}

		/// <summary>A copy of another style.</summary>
		public GUIStyle(GUIStyle other)
		{
			normal.textColor = other.normal.textColor;
			alignment = other.alignment;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			richText = other.richText;
		}

		/// <summary>The look in the normal state.</summary>
		public GUIStyleState normal { get; } = new GUIStyleState();

		/// <summary>Where the text is anchored.</summary>
		public TextAnchor alignment { get; set; }

		/// <summary>The font size in points (0: the font's own).</summary>
		public int fontSize { get; set; }

		/// <summary>The font style.</summary>
		public FontStyle fontStyle { get; set; }

		/// <summary>Whether the text is read as rich text.</summary>
		public bool richText { get; set; }
	}
}
