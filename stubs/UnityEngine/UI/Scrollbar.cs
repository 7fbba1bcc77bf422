// Part of the stand-in for the Unity engine (UI module): a scroll bar control.
namespace UnityEngine.UI
{
	/// <summary>A scroll bar; only its type is used.</summary>
	public class Scrollbar : Selectable
	{
	}
}
