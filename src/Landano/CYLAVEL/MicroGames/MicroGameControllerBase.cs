/*
 * Holds the asset visual for a micro-game controller. Subclasses override AssignVisual and Clear
 * and call the base so m_Visual is set and released.
 */
using Landano.CYLAVEL.Common;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class MicroGameControllerBase : MonoBehaviour
    {
        protected AssetVisual m_Visual;

        public virtual void AssignVisual(AssetVisual visual)
        {
            m_Visual = visual;
        }

        public virtual void Clear()
        {
            m_Visual = null;
        }
    }
}
