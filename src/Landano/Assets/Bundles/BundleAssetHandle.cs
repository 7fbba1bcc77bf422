using System;
using UnityEngine;

namespace Landano.Assets.Bundles
{
	/// <summary>
	/// Handle that loads one asset from a loaded bundle; the bundle is in memory, so Load has the asset before it
	/// returns.
	/// </summary>
	public class BundleAssetHandle<T> : AssetHandle<T, BundleResources>
		where T : UnityEngine.Object
	{
		#region Constructors
		public BundleAssetHandle(BundleResources resources, string key)
			: base(resources, key)
		{
		}

		public BundleAssetHandle(BundleResources resources, string key, Type type)
			: base(resources, key, type)
		{
		}
		#endregion

		#region Public properties
		public override float Progress
		{
			get { return GetProgress(null); }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Loads the asset from the bundle; a key the bundle lacks disposes the handle and is reported.
		/// </summary>
		public override void Load()
		{
			if (m_IsDisposed)
			{
				AssetExceptions.Handle(new ObjectDisposedException(string.Format("Handle has already been disposed (Key=\"{0}\").", m_Key)));
			}
			else if (m_IsLoaded)
			{
				Debug.LogWarningFormat("Handle is already loaded (Key=\"{0}\").", m_Key);
			}
			else
			{
				m_Asset = m_Resources.Bundle.LoadAsset<T>(m_Key);
				if (m_Asset == null)
				{
					Dispose();
					AssetExceptions.Handle(new IndexOutOfRangeException(string.Format("The bundle does not contain the requested key (\"{0}\").", m_Key)));
				}
				else
				{
					OnLoaded();
				}
			}
		}

		/// <summary>
		/// Forgets the asset.
		/// </summary>
		public override void Unload()
		{
			if (m_IsDisposed)
			{
				AssetExceptions.Handle(new ObjectDisposedException(string.Format("Handle has already been disposed (Key=\"{0}\").", m_Key)));
			}
			else
			{
				m_Asset = null;
				OnUnloaded();
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// A bundle's keys are the assets' paths.
		/// </summary>
		protected override string AssetPathToKey(string path)
		{
			return path;
		}
		#endregion
	}
}
