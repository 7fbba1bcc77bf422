// Part of the stand-in for the Unity engine: four-argument callback delegate.
namespace UnityEngine.Events
{
	/// <summary>A four-argument callback.</summary>
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);
}
