/*
 * A ScriptableObject, created from the Assets menu, that stores a root path in the Inspector. It
 * builds a BuiltinResources with that path each time it is enabled.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace Landano.Assets.Builtin
{
    [SuppressMessage("ReSharper", "ConvertToAutoPropertyWithPrivateSetter")]
    [CreateAssetMenu(fileName = "BuiltinResources",
                     menuName = "ScriptableObjects/Assets/Builtin Resources")]
    public class BuiltinResourcesAsset : AssetResourcesAsset
    {
        [SerializeField]
        [Tooltip("The root path (relative to Resources/) under which assets are located.")]
        private string m_Path = string.Empty;

        /// <summary>
        /// m_Path is read only here, so an edited path takes effect at the next enable.
        /// </summary>
        protected override IAssetResources Create()
        {
            var resources = new BuiltinResources(m_Path);
            return resources;
        }
    }
}
