/*
 * Wraps an IAssetResources in a ScriptableObject. The subclass's Create builds a fresh one on each
 * OnEnable, and OnDisable drops it. Both GetHandle overloads forward to it and return null while
 * it is absent.
 */
using System;
using UnityEngine;

namespace Landano.Assets
{
    public abstract class AssetResourcesAsset : ScriptableObject, IAssetResources
    {
        private IAssetResources m_Resources;

        protected AssetResourcesAsset() { }

        public IAssetHandle<T> GetHandle<T>(string key) where T : UnityEngine.Object
        {
            IAssetHandle<T> assetHandle = null;
            if (m_Resources != null)
            {
                assetHandle = m_Resources.GetHandle<T>(key);
            }

            return assetHandle;
        }

        public IAssetHandle GetHandle(string key, Type type)
        {
            IAssetHandle assetHandle = null;
            if (m_Resources != null)
            {
                assetHandle = m_Resources.GetHandle(key, type);
            }

            return assetHandle;
        }

        /// <summary>
        /// Called on each enable. The previous instance is only dereferenced, and its Clear is not
        /// called.
        /// </summary>
        protected abstract IAssetResources Create();

        private void OnDisable()
        {
            m_Resources = null;
        }

        private void OnEnable()
        {
            m_Resources = Create();
        }
    }
}
