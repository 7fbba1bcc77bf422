// Part of the stand-in for the Unity engine: the operation returned by AssetBundle.LoadFromFileAsync.
namespace UnityEngine
{
	/// <summary>Asynchronous load of an asset bundle; finished on the next frame step.</summary>
	public class AssetBundleCreateRequest : AsyncOperation
	{
		#region Fields

		private readonly AssetBundle m_AssetBundle;

		#endregion

		#region Construction

		/// <summary>A request that yields the bundle once done.</summary>
		internal AssetBundleCreateRequest(AssetBundle assetBundle)
		{
			m_AssetBundle = assetBundle;
		}

		#endregion

		#region Properties

		/// <summary>The loaded bundle, null until the request is done.</summary>
		public AssetBundle assetBundle
		{
			get { return isDone ? m_AssetBundle : null; }
		}

		#endregion
	}
}
