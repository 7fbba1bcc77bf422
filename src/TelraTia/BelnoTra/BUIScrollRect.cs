using UnityEngine.UI;

namespace TelraTia.BelnoTra
{
	/// <summary>
	/// The toolkit's scroll view, which BUIAutoScroller finds among its children.
	/// </summary>
	public class BUIScrollRect : ScrollRect
	{
	}
}
