// Part of the stand-in for the Unity engine: a 2D texture (blank: the game's art is not written).
namespace UnityEngine
{
	/// <summary>
	/// A 2D image; the stand-in keeps its size only.
	/// </summary>
	public class Texture2D : Texture
	{
		#region Construction

		/// <summary>A blank texture of the given size.</summary>
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		#endregion

		#region Properties

		/// <summary>The width in pixels.</summary>
		public int width { get; private set; }

		/// <summary>The height in pixels.</summary>
		public int height { get; private set; }

		#endregion
	}
}
