// Part of the stand-in for the Unity engine: two-argument callback delegate.
namespace UnityEngine.Events
{
	/// <summary>A two-argument callback.</summary>
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
