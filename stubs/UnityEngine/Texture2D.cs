// Part of the stand-in for the Unity engine: a 2D texture that keeps its pixels (blank until set: the game's art is not written).
namespace UnityEngine
{
	/// <summary>
	/// A 2D image: its size and its pixels, row after row from the bottom left, as Unity's GetPixels gives them.
	/// </summary>
	public class Texture2D : Texture
	{
		#region Fields

		private Color[] m_Pixels;

		#endregion

		#region Construction

		/// <summary>A blank (clear) texture of the given size.</summary>
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color[width * height];
		}

		#endregion

		#region Properties

		/// <summary>The width in pixels.</summary>
		public int width { get; private set; }

		/// <summary>The height in pixels.</summary>
		public int height { get; private set; }

		#endregion

		#region Public API

		/// <summary>A copy of the pixels, row after row from the bottom left.</summary>
		public Color[] GetPixels()
		{
			return (Color[])m_Pixels.Clone();
		}

		/// <summary>Sets every pixel, row after row from the bottom left.</summary>
		public void SetPixels(Color[] colors)
		{
			if (colors.Length != m_Pixels.Length)
			{
				throw new UnityException("Texture2D.SetPixels: " + colors.Length + " colors for " + m_Pixels.Length + " pixels");
			}
			colors.CopyTo(m_Pixels, 0);
		}

		/// <summary>Uploads the pixels set to the graphics card: nothing to do, as nothing is drawn.</summary>
		public void Apply()
		{
		}

		#endregion
	}
}
