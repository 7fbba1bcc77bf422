/*
 * Loads one asset asynchronously from Unity's Resources folder for a single key. Load builds the
 * resource path from the resources' root and the key, then gets or creates a ResourceRequest in
 * the shared LoadOperations table, with OnAssetLoaded as its callback. On completion the handle
 * stores the asset cast to T and raises OnLoaded; if the asset is missing or of the wrong type, it
 * disposes itself and reports an exception. Unload detaches from any pending request, clears the
 * asset and raises OnUnloaded.
 */
using System;
using System.IO;
using UnityEngine;

namespace Landano.Assets.Builtin
{
    public class BuiltinAssetHandle<T> : AssetHandle<T, BuiltinResources>
            where T : UnityEngine.Object
    {
        /// <summary>
        /// The request in flight. It is set by Load and cleared on completion or by Unload.
        /// </summary>
        private ResourceRequest m_LoadOperation;

        public BuiltinAssetHandle(BuiltinResources resources, string key)
                : base(resources, key) { }

        public BuiltinAssetHandle(BuiltinResources resources, string key, Type type)
                : base(resources, key, type) { }

        public override float Progress
        {
            get
            {
                float progress = GetProgress(m_LoadOperation);
                return progress;
            }
        }

        /// <summary>
        /// Does nothing while a request is pending or an asset is already held. It warns only when
        /// the handle is already loaded.
        /// </summary>
        public override void Load()
        {
            if (m_IsDisposed)
            {
                string message = string.Format("Handle has already been disposed (Key=\"{0}\").",
                                               m_Key);
                var exception = new ObjectDisposedException(message);
                AssetExceptions.Handle(exception);
            }
            else if (m_LoadOperation == null)
            {
                if (m_IsLoaded)
                {
                    Debug.LogWarningFormat("Handle is already loaded (Key=\"{0}\").", m_Key);
                }
                else if (m_Asset == null)
                {
                    string resourcePath = GetResourcePath(m_Resources.Path, m_Key);
                    // Passes the shared LoadOperations table keyed by m_Key, Resources.LoadAsync
                    // as the request factory and OnAssetLoaded as the completion callback.
                    m_LoadOperation =
                            GetOrCreate<ResourceRequest>(m_Resources.LoadOperations, m_Key,
                                                         resourcePath, Resources.LoadAsync,
                                                         OnAssetLoaded);
                }
            }
        }

        public override void Unload()
        {
            if (m_IsDisposed)
            {
                string message = string.Format("Handle has already been disposed (Key=\"{0}\").",
                                               m_Key);
                var exception = new ObjectDisposedException(message);
                AssetExceptions.Handle(exception);
            }
            else if (!m_IsLoaded && m_LoadOperation == null)
            {
                Debug.LogWarningFormat("Handle is already unloaded (Key=\"{0}\").", m_Key);
            }
            else
            {
                if (m_LoadOperation != null)
                {
                    // Detaching the callback stops a request that completes later from setting
                    // m_Asset after the unload.
                    m_LoadOperation.completed -= OnAssetLoaded;
                }

                m_Asset = default(T);
                m_LoadOperation = null;

                // Raised even when the unload only cancelled a pending load.
                OnUnloaded();
            }
        }

        /// <summary>
        /// Example: root "Sprites" and path "Assets/Resources/Sprites/ui/icon.png". The match index
        /// plus 7 plus 1 skips the separator, giving the key "ui/icon.png". If the root is absent
        /// from the path, the result is an empty string.
        /// </summary>
        protected override string AssetPathToKey(string path)
        {
            string assetRootPath = m_Resources.Path;
            int rootPathIndex = path.IndexOf(assetRootPath);
            if (rootPathIndex >= 0)
            {
                int keyStartIndex = rootPathIndex + assetRootPath.Length + 1;
                int keyLength = path.Length - keyStartIndex;
                return path.Substring(keyStartIndex, keyLength);
            }

            return String.Empty;
        }

        /// <summary>
        /// Resources paths carry no extension. Example: "Sprites" and "icon.png" give
        /// "Sprites/icon" where the separator is a slash; an empty root leaves just "icon".
        /// </summary>
        private static string GetResourcePath(string rootPath, string relativePath)
        {
            string path = Path.Combine(rootPath, relativePath);
            return Path.ChangeExtension(path, null);
        }

        private void OnAssetLoaded(AsyncOperation request)
        {
            ResourceRequest loadOperation = request as ResourceRequest;
            if (loadOperation != null)
            {
                // Cleared first, so the Dispose calls below see no pending request.
                m_LoadOperation = null;

                var asset = loadOperation.asset;
                // A null asset means nothing exists at that resource path. The handle is disposed
                // before the exception is reported.
                if (asset == null)
                {
                    string resourcePath = GetResourcePath(m_Resources.Path, m_Key);
                    string message =
                            string.Format("Resources does not contain the requested key (\"{0}\").",
                                          resourcePath);
                    var exception = new IndexOutOfRangeException(message);
                    Dispose();
                    AssetExceptions.Handle(exception);
                }
                else
                {
                    // A null result from GetAssetReference is treated as a type mismatch with T.
                    m_Asset = GetAssetReference<T>(asset);
                    if (m_Asset == null)
                    {
                        string message =
                                string.Format("Loaded asset type mismatch (Expected: \"{0}\").",
                                              typeof(T));
                        var exception = new InvalidCastException(message);
                        Dispose();
                        AssetExceptions.Handle(exception);
                    }
                    else
                    {
                        OnLoaded();
                    }
                }
            }
        }
    }
}
