/*
 * Debug sub-dashboard that holds an inspector-assigned text area and canvas; its constructor does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Landano.CYLAVEL.Debug
{
    public class BatGirlMemoryDebugDashboard : SubDashboard
    {
        [SerializeField] private Text m_ConfigTextArea = default;
        [SerializeField] private Canvas m_Canvas = default;

        public BatGirlMemoryDebugDashboard()
        {
        }

    }
}
