/*
 * Pairs a panel with an optional anchor object, so content can be parented under the anchor, or
 * under the panel itself when no anchor is assigned.
 */
using UnityEngine;

namespace Landano.CYLAVEL.Common
{
    [System.Serializable]
    public class AnchoredContentPanel
    {
        [SerializeField] private GameObject m_Panel;
        [SerializeField] private GameObject m_ContentAnchor;

        public GameObject Panel
        {
            get { return m_Panel; }
        }

        public Transform ContentAnchor
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed anchor as missing, falling
                // back to the panel.
                if (m_ContentAnchor != null)
                {
                    return m_ContentAnchor.transform;
                }
                else
                {
                    return m_Panel.transform;
                }
            }
        }
    }
}
