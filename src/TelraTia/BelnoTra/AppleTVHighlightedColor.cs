/*
 * Component with no members of its own; it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra
{
	public class AppleTVHighlightedColor : MonoBehaviour
	{
	}
}
