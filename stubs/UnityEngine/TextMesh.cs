// Part of the stand-in for the Unity engine: text drawn in the 3D world (nothing is drawn; the settings are kept).
namespace UnityEngine
{
	/// <summary>
	/// A 3D text. Its size in the world is the font's glyph size (at fontSize, or the font's own size when 0) times
	/// characterSize, at ten font pixels to the unit. A TextMesh with no font set uses a placeholder font, as art is
	/// not written.
	/// </summary>
	public sealed class TextMesh : Component
	{
		#region Fields

		private string m_Text = string.Empty;
		private float m_CharacterSize = 1f;
		private int m_FontSize;
		private float m_LineSpacing = 1f;
		private Color m_Color = Color.white;
		private Font m_Font;

		#endregion

		#region Properties

		/// <summary>The text shown.</summary>
		public string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}

		/// <summary>Scale of the glyphs.</summary>
		public float characterSize
		{
			get { return m_CharacterSize; }
			set { m_CharacterSize = value; }
		}

		/// <summary>Font size in pixels; 0 uses the font's own size.</summary>
		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; }
		}

		/// <summary>Distance between lines, as a multiple of the font's line height.</summary>
		public float lineSpacing
		{
			get { return m_LineSpacing; }
			set { m_LineSpacing = value; }
		}

		/// <summary>Color of the text.</summary>
		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		/// <summary>The font of the text.</summary>
		public Font font
		{
			get
			{
				if (m_Font == null)
				{
					m_Font = new Font();
				}
				return m_Font;
			}
			set { m_Font = value; }
		}

		#endregion
	}
}
