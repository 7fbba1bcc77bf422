// Part of the stand-in for the Unity engine: the root of a UI hierarchy.
namespace UnityEngine
{
	/// <summary>
	/// The area UI elements are laid out and drawn in. Nothing is drawn; only the component exists.
	/// </summary>
	public class Canvas : Behaviour
	{
	}
}
