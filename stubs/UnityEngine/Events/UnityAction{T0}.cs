// Part of the stand-in for the Unity engine: one-argument callback delegate.
namespace UnityEngine.Events
{
	/// <summary>A one-argument callback.</summary>
	public delegate void UnityAction<T0>(T0 arg0);
}
