// Part of the stand-in for the Unity engine: three-argument callback delegate.
namespace UnityEngine.Events
{
	/// <summary>A three-argument callback.</summary>
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
}
