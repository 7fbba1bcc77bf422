using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Measures the text of a TextMesh in world units: the glyph advances and line height of its font at its font size,
/// times its character size, at ten font pixels to the unit, times the object's scale. Glyph widths are remembered
/// until Reset.
/// </summary>
public class TextSizeCalculator
{
	#region Constants
	/// <summary>
	/// Font pixels in one world unit at a character size of 1.
	/// </summary>
	private const float PIXELS_PER_UNIT = 10f;
	#endregion

	#region Vars
	private TextMesh m_TextMesh;
	private Dictionary<char, int> m_Advances = new Dictionary<char, int>();
	#endregion

	#region Constructors
	/// <summary>
	/// A calculator for the given text.
	/// </summary>
	/// <param name="textMesh">The text measured</param>
	public TextSizeCalculator(TextMesh textMesh)
	{
		m_TextMesh = textMesh;
	}
	#endregion

	#region Public properties
	/// <summary>
	/// Width of the text mesh's current text: its widest line.
	/// </summary>
	public float Width
	{
		get
		{
			return GetTextWidth(m_TextMesh.text);
		}
	}

	/// <summary>
	/// Height of the text mesh's current text: its lines at the font's line height and the text's line spacing.
	/// </summary>
	public float Height
	{
		get
		{
			string text = m_TextMesh.text ?? string.Empty;
			int lines = text.Split('\n').Length;
			Font font = m_TextMesh.font;
			float lineHeight = font.lineHeight * (float)FontSize / font.fontSize;
			return lines * lineHeight * m_TextMesh.lineSpacing * UnitsPerPixel(m_TextMesh.transform.lossyScale.y);
		}
	}
	#endregion

	#region Private properties
	/// <summary>
	/// The size the font is drawn at: the text's own, or the font's when the text's is 0.
	/// </summary>
	private int FontSize
	{
		get
		{
			return m_TextMesh.fontSize > 0 ? m_TextMesh.fontSize : m_TextMesh.font.fontSize;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Width the given text would take in the text mesh: its widest line.
	/// </summary>
	/// <param name="text">The text measured</param>
	/// <returns>The width in world units</returns>
	public float GetTextWidth(string text)
	{
		int widest = 0;
		foreach(string line in (text ?? string.Empty).Split('\n'))
		{
			int width = 0;
			foreach(char character in line)
			{
				width += GetAdvance(character);
			}
			widest = Mathf.Max(widest, width);
		}
		return widest * UnitsPerPixel(m_TextMesh.transform.lossyScale.x);
	}

	/// <summary>
	/// Forgets the glyph widths measured so far.
	/// </summary>
	public void Reset()
	{
		m_Advances.Clear();
	}
	#endregion

	#region Private Methods
	private float UnitsPerPixel(float scale)
	{
		return m_TextMesh.characterSize / PIXELS_PER_UNIT * scale;
	}

	private int GetAdvance(char character)
	{
		int advance;
		if(!m_Advances.TryGetValue(character, out advance))
		{
			Font font = m_TextMesh.font;
			font.RequestCharactersInTexture(character.ToString(), FontSize);
			CharacterInfo info;
			advance = font.GetCharacterInfo(character, out info, FontSize) ? info.advance : 0;
			m_Advances[character] = advance;
		}
		return advance;
	}
	#endregion
}
