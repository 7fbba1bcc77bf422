// Part of the stand-in for the Unity engine: zero-argument callback delegate.
namespace UnityEngine.Events
{
	/// <summary>A zero-argument callback.</summary>
	public delegate void UnityAction();
}
