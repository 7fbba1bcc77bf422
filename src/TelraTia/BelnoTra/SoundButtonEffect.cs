using UnityEngine;

namespace TelraTia.BelnoTra
{
	/// <summary>
	/// The sound of a toolkit button, which every BUIButton requires. Nothing calls it, and which sound it plays is
	/// not known from its callers (sounds are not written), so it holds nothing.
	/// </summary>
	public class SoundButtonEffect : MonoBehaviour
	{
	}
}
