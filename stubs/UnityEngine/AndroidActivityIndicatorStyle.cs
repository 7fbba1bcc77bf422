// Part of the stand-in for the Unity engine: the looks of the Android activity indicator.
namespace UnityEngine
{
	/// <summary>The looks of the activity indicator on Android.</summary>
	public enum AndroidActivityIndicatorStyle
	{
		Small = 2
	}
}
