// Part of the stand-in for the Unity engine: a font. No font files are read: every glyph of this placeholder font
// advances half the size it is drawn at, and a line is as high as the font's size.
namespace UnityEngine
{
	/// <summary>A font with placeholder metrics.</summary>
	public sealed class Font : Object
	{
		#region Constants

		private const int DEFAULT_SIZE = 16;

		#endregion

		#region Properties

		/// <summary>The size the font is drawn at when no size is asked for.</summary>
		public int fontSize
		{
			get { return DEFAULT_SIZE; }
		}

		/// <summary>Line height in pixels at the font's size.</summary>
		public int lineHeight
		{
			get { return DEFAULT_SIZE; }
		}

		#endregion

		#region Methods

		/// <summary>Makes the glyphs of the text ready at that size (the placeholder font holds every glyph).</summary>
		public void RequestCharactersInTexture(string characters, int size)
		{
		}

		/// <summary>Gives the metrics of a glyph at a size (0: the font's size); false when the font lacks it.</summary>
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
		{
			int drawnSize = size > 0 ? size : DEFAULT_SIZE;
			info = new CharacterInfo();
			info.advance = Mathf.RoundToInt(drawnSize * 0.5f);
			return true;
		}

		#endregion
	}
}
