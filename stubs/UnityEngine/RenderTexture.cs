// Part of the stand-in for the Unity engine: a texture a camera renders into (no pixels are kept, nothing is rendered).
namespace UnityEngine
{
	/// <summary>
	/// A texture a camera can render into. Temporary ones are handed out and back by GetTemporary and
	/// ReleaseTemporary.
	/// </summary>
	public class RenderTexture : Texture
	{
		#region Temporary textures

		/// <summary>A texture for temporary use, to be handed back with ReleaseTemporary.</summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			return new RenderTexture();
		}

		/// <summary>Hands a temporary texture back; it is no longer to be used.</summary>
		public static void ReleaseTemporary(RenderTexture temp)
		{
			Destroy(temp);
		}

		#endregion
	}
}
