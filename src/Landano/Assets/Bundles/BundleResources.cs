using System;
using UnityEngine;

namespace Landano.Assets.Bundles
{
	/// <summary>
	/// A store over a loaded asset bundle; its keys are the assets' paths in the project.
	/// </summary>
	public class BundleResources : AssetResources
	{
		#region Vars
		/// <summary>
		/// The bundle the assets are loaded from.
		/// </summary>
		private readonly AssetBundle m_Bundle;
		#endregion

		#region Constructors
		public BundleResources(AssetBundle bundle)
		{
			m_Bundle = bundle;
		}
		#endregion

		#region Public properties
		/// <summary>
		/// The bundle the assets are loaded from.
		/// </summary>
		public AssetBundle Bundle
		{
			get { return m_Bundle; }
		}
		#endregion

		#region Protected Methods
		protected override IAssetHandle<T> CreateHandle<T>(string key)
		{
			return new BundleAssetHandle<T>(this, key);
		}

		protected override IAssetHandle CreateHandle(string key, Type type)
		{
			return new BundleAssetHandle<UnityEngine.Object>(this, key, type);
		}
		#endregion
	}
}
