// Part of the stand-in for the Unity engine: an asset bundle. The game's bundles hold its art, which is not written:
// a bundle loads from any path and holds a blank placeholder texture under each name asked for as a texture.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// A bundle of assets loaded from a file. The stand-in's bundles hold blank textures (the art is not written),
	/// one per asset name, and nothing else.
	/// </summary>
	public class AssetBundle : Object
	{
		#region Fields

		private readonly Dictionary<string, Texture2D> m_Textures = new Dictionary<string, Texture2D>();

		#endregion

		#region Public API

		/// <summary>Loads the bundle at the path; it is ready on the next frame step.</summary>
		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			AssetBundleCreateRequest request = new AssetBundleCreateRequest(new AssetBundle { name = Path.GetFileName(path) });
			EngineLoop.QueueOperation(request);
			return request;
		}

		/// <summary>The asset of that name (its path in the project) as a <typeparamref name="T"/>, or null: a texture is blank.</summary>
		public T LoadAsset<T>(string name) where T : Object
		{
			if (!typeof(T).IsAssignableFrom(typeof(Texture2D)))
			{
				return null;
			}
			Texture2D texture;
			if (!m_Textures.TryGetValue(name, out texture))
			{
				texture = new Texture2D(1, 1) { name = Path.GetFileNameWithoutExtension(name), IsAsset = true };
				m_Textures[name] = texture;
			}
			return texture as T;
		}

		#endregion
	}
}
