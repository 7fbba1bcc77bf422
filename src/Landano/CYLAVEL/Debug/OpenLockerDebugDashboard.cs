/*
 * Sub-dashboard holding a text area and a canvas assigned in the inspector.
 */
using Landano.CYLAVEL.MicroGames;
using UnityEngine;
using UnityEngine.UI;

namespace Landano.CYLAVEL.Debug
{
	public class OpenLockerDebugDashboard : SubDashboard
	{
		[SerializeField]
		private Text m_ConfigTextArea;
		[SerializeField]
		private Canvas m_Canvas;
	}
}
