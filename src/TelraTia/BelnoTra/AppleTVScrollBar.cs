/*
 * Scrollbar subclass that adds no members and behaves exactly like Scrollbar.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra
{
	public class AppleTVScrollBar : Scrollbar
	{
	}
}
