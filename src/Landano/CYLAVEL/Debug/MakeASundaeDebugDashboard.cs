/*
 * A debug sub-dashboard that has an inspector-assigned text area and canvas and no logic of its
 * own.
 */
using static TelraTia.Debug;
using Landano.CYLAVEL.MicroGames;
using UnityEngine.UI;
using UnityEngine;

namespace Landano.CYLAVEL.Debug
{
    public class MakeASundaeDebugDashboard : SubDashboard
    {
        [SerializeField]
        Text m_ConfigTextArea;

        [SerializeField]
        Canvas m_Canvas;
    }
}
