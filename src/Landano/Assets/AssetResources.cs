/*
 * Hands out asset handles and counts references to loaded assets by key, so that a shared asset is
 * released only when its last loaded handle unloads. GetHandle lets the subclass build the handle,
 * then OnCreated subscribes to its Disposed, Loaded and Unloaded events and files it in a per-key
 * collection. Loaded events raise the key's count, and the first one records the asset; Unloaded
 * events lower it, and the last one releases the recorded asset. Disposed events remove the handle
 * from its collection, and when no collection is left, OnCleared frees unused Unity assets and
 * runs a garbage collection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Landano.Assets
{
    public abstract class AssetResources : IAssetResources
    {
        /// <summary>
        /// Handles grouped by key. OnCreated adds an entry, and OnDisposed removes it once its
        /// collection is empty.
        /// </summary>
        private readonly IDictionary<string, AssetHandleCollection> m_HandleCollections =
            new Dictionary<string, AssetHandleCollection>();

        /// <summary>
        /// Holds the asset from the first handle to load each key. It is removed together with the
        /// key's reference count.
        /// </summary>
        private readonly IDictionary<string, UnityEngine.Object> m_AssetsMap =
            new Dictionary<string, UnityEngine.Object>();

        /// <summary>
        /// Counts Loaded events minus Unloaded events per key. A key is present only while its
        /// count is 1 or more.
        /// </summary>
        private readonly IDictionary<string, int> m_ReferenceCounts =
            new Dictionary<string, int>();

        protected AssetResources() { }

        /// <summary>
        /// The subclass builds the handle, and OnCreated wires its events here before it is
        /// returned, so loads and disposals made through it are tracked.
        /// </summary>
        public IAssetHandle<T> GetHandle<T>(string key) where T : UnityEngine.Object
        {
            IAssetHandle<T> assetHandle = CreateHandle<T>(key);
            OnCreated(assetHandle);
            return assetHandle;
        }

        public IAssetHandle GetHandle(string key, Type type)
        {
            IAssetHandle assetHandle = CreateHandle(key, type);
            OnCreated(assetHandle);
            return assetHandle;
        }

        protected abstract IAssetHandle<T> CreateHandle<T>(string key) where T : UnityEngine.Object;

        protected abstract IAssetHandle CreateHandle(string key, Type type);

        /// <summary>
        /// Disposes every collection and then drops all handle tracking and reference counts.
        /// OnCleared runs once, after the dictionaries are emptied.
        /// </summary>
        protected void Clear()
        {
            IEnumerable<AssetHandleCollection> assetHandleCollections = m_HandleCollections.Values;
            foreach (AssetHandleCollection assetHandleCollection in assetHandleCollections)
            {
                assetHandleCollection.Dispose();
            }

            m_HandleCollections.Clear();
            m_ReferenceCounts.Clear();

            OnCleared();
        }

        protected virtual void OnCleared()
        {
            // Frees Unity assets that nothing references any more, then forces a managed garbage
            // collection.
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        /// <summary>
        /// Dropping the last handle of a key removes that key's collection. When no key remains at
        /// all, OnCleared runs.
        /// </summary>
        protected virtual void OnDisposed(IAssetHandle handle)
        {
            if (handle != null)
            {
                string key = handle.Key;
                if (m_HandleCollections.ContainsKey(key))
                {
                    AssetHandleCollection assetHandleCollection = m_HandleCollections[key];
                    if (assetHandleCollection != null)
                    {
                        assetHandleCollection.Remove(handle);
                    }

                    if (assetHandleCollection.Count == 0)
                    {
                        m_HandleCollections.Remove(key);
                    }

                    if (m_HandleCollections.Count == 0)
                    {
                        OnCleared();
                    }
                }
            }
        }

        /// <summary>
        /// Example: two handles for "a" load. The first stores its asset and sets the count to 1,
        /// and the second only raises the count to 2.
        /// </summary>
        protected virtual void OnLoaded(IAssetHandle handle)
        {
            if (handle != null)
            {
                string key = handle.Key;
                if (m_ReferenceCounts.ContainsKey(key))
                {
                    m_ReferenceCounts[key]++;
                }
                else
                {
                    m_AssetsMap[key] = handle.Asset;
                    m_ReferenceCounts[key] = 1;
                }
            }
        }

        /// <summary>
        /// Example: with a count of 2, one unload lowers it to 1 and releases nothing; the next
        /// unload releases the stored asset and removes the key. Unloads for a key with no count
        /// are ignored.
        /// </summary>
        protected virtual void OnUnloaded(IAssetHandle handle)
        {
            if (handle != null)
            {
                string key = handle.Key;
                if (m_ReferenceCounts.ContainsKey(key))
                {
                    if (m_ReferenceCounts[key] > 1)
                    {
                        m_ReferenceCounts[key]--;
                    }
                    else
                    {
                        UnityEngine.Object asset = m_AssetsMap[key];
                        // A Component is passed on as its GameObject, which IsUnloadableType also
                        // rejects, so components and GameObjects never reach
                        // Resources.UnloadAsset.
                        Component component = asset as Component;
                        if (component != null)
                        {
                            Unload(component.gameObject);
                        }
                        else
                        {
                            Unload(asset);
                        }

                        m_AssetsMap.Remove(key);
                        m_ReferenceCounts.Remove(key);
                    }
                }
            }
        }

        /// <summary>
        /// Resources.UnloadAsset works only on plain assets, so asset bundles, components and
        /// GameObjects are filtered out.
        /// </summary>
        private static bool IsUnloadableType(UnityEngine.Object asset)
        {
            bool result = true;
            result &= !(asset is AssetBundle);
            result &= !(asset is Component);
            result &= !(asset is GameObject);
            return result;
        }

        private static void Unload(UnityEngine.Object asset)
        {
            if (asset != null)
            {
                if (IsUnloadableType(asset))
                {
                    Resources.UnloadAsset(asset);
                }
            }
        }

        /// <summary>
        /// A null handle is reported through AssetExceptions.Handle, and no tracking happens for
        /// it.
        /// </summary>
        private void OnCreated(IAssetHandle handle)
        {
            if (handle == null)
            {
                string message = string.Format("handle is null.");
                var exception = new ArgumentNullException(message);
                AssetExceptions.Handle(exception);
                return;
            }

            string key = handle.Key;

            // Subscribing before the handle is stored means the handle's later events reach this
            // instance regardless of its collection.
            handle.Disposed += OnDisposed;
            handle.Loaded += OnLoaded;
            handle.Unloaded += OnUnloaded;

            AssetHandleCollection assetHandleCollection = null;
            if (m_HandleCollections.ContainsKey(key))
            {
                assetHandleCollection = m_HandleCollections[key];
            }
            else
            {
                assetHandleCollection = new AssetHandleCollection();
                m_HandleCollections[key] = assetHandleCollection;
            }

            if (assetHandleCollection != null)
            {
                assetHandleCollection.Add(handle);
            }
        }
    }
}
