// Part of the stand-in for the Unity engine (UI module): the layout group that stacks its children vertically.
namespace UnityEngine.UI
{
	/// <summary>
	/// Stacks its children vertically. Nothing is laid out or drawn here; the game only holds references to it.
	/// </summary>
	public class VerticalLayoutGroup : MonoBehaviour
	{
	}
}
