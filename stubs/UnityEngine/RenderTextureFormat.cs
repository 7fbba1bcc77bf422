// Part of the stand-in for the Unity engine: the pixel formats of a render texture.
namespace UnityEngine
{
	/// <summary>The pixel format of a render texture.</summary>
	public enum RenderTextureFormat
	{
		/// <summary>The platform's default color format.</summary>
		Default = 7
	}
}
