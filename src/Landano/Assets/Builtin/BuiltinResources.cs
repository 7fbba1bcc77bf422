/*
 * Supplies asset handles backed by Unity's Resources folder. It builds BuiltinAssetHandle
 * instances rooted at Path and owns the per-key ResourceRequest table those handles share. The
 * non-generic CreateHandle uses a handle typed as UnityEngine.Object and passes the requested Type
 * through.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using UnityEngine;

namespace Landano.Assets.Builtin
{
    [SuppressMessage("ReSharper", "RedundantBaseQualifier")]
    public class BuiltinResources : AssetResources
    {
        private readonly string m_Path;
        /// <summary>
        /// Keyed by handle key rather than by resource path. The handles themselves fill and read
        /// it through LoadOperations.
        /// </summary>
        private readonly IDictionary<string, ResourceRequest> m_LoadOperations =
            new Dictionary<string, ResourceRequest>();

        public string Path { get { return m_Path; } }

        public IDictionary<string, ResourceRequest> LoadOperations { get { return m_LoadOperations; } }

        /// <summary>
        /// The default empty path resolves keys directly under Resources/.
        /// </summary>
        public BuiltinResources(string path = "")
        {
            m_Path = path;
        }

        protected override IAssetHandle<T> CreateHandle<T>(string key)
        {
            return new BuiltinAssetHandle<T>(this, key);
        }

        protected override IAssetHandle  CreateHandle(string key, Type type)
        {
            return new BuiltinAssetHandle<UnityEngine.Object>(this, key, type);
        }

        private static string GetResourcePath(string rootPath, string relativePath)
        {
            string path = System.IO.Path.Combine(rootPath, relativePath);
            return System.IO.Path.ChangeExtension(path, null);
        }
    }
}
