using System.IO;
using Landano.Assets.Builtin;
using Landano.Assets.Bundles;
using UnityEngine;

namespace Landano.Assets
{
	/// <summary>
	/// Hands out the game's asset handles: those of the Resources folders, loaded asynchronously, and those of the
	/// menu bundle, loaded at once once the bundle is in memory. Handles of one key share their asset, which is freed
	/// when the last of them is disposed.
	/// </summary>
	public class AssetLoader : SingletonComponent<AssetLoader>
	{
		#region Constants
		/// <summary>
		/// The file of the menu bundle, in the streaming assets.
		/// </summary>
		private const string MENU_BUNDLE_NAME = "menu";
		#endregion

		#region Vars
		/// <summary>
		/// The store of the Resources folders, keyed from their root.
		/// </summary>
		private readonly BuiltinResources m_Resources = new BuiltinResources();

		/// <summary>
		/// The store of the menu bundle, null until the bundle is loaded.
		/// </summary>
		private BundleResources m_MenuResources;

		/// <summary>
		/// The load of the menu bundle, null before LoadMenuBundle.
		/// </summary>
		private AssetBundleCreateRequest m_MenuBundleRequest;
		#endregion

		#region Public properties
		/// <summary>
		/// True once the menu bundle is loaded and its assets can be asked for.
		/// </summary>
		public bool IsMenuBundleLoaded
		{
			get { return m_MenuResources != null; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// A handle to the asset at the key under the Resources folders (a path, its extension ignored); its Load
		/// runs asynchronously.
		/// </summary>
		public IAssetHandle<T> LoadAssetAsync<T>(string key) where T : Object
		{
			return m_Resources.GetHandle<T>(key);
		}

		/// <summary>
		/// Starts loading the menu bundle, once.
		/// </summary>
		public void LoadMenuBundle()
		{
			if (m_MenuBundleRequest == null)
			{
				m_MenuBundleRequest = AssetBundle.LoadFromFileAsync(Path.Combine(Application.streamingAssetsPath, MENU_BUNDLE_NAME));
				m_MenuBundleRequest.completed += OnMenuBundleLoaded;
			}
		}

		/// <summary>
		/// A handle to the menu bundle's asset at the path; its Load has the asset before it returns. Null until the
		/// bundle is loaded.
		/// </summary>
		public IAssetHandle<T> LoadMenuAsset<T>(string path) where T : Object
		{
			return m_MenuResources != null ? m_MenuResources.GetHandle<T>(path) : null;
		}
		#endregion

		#region Private Methods
		private void OnMenuBundleLoaded(AsyncOperation operation)
		{
			AssetBundle bundle = m_MenuBundleRequest.assetBundle;
			if (bundle == null)
			{
				Debug.LogErrorFormat("The menu bundle could not be loaded ({0}).", MENU_BUNDLE_NAME);
				m_MenuBundleRequest = null;
				return;
			}
			m_MenuResources = new BundleResources(bundle);
		}
		#endregion
	}
}
