// Part of the stand-in for the Unity engine: a Java class of the Android player (see AndroidJavaObject).
namespace UnityEngine
{
	/// <summary>A Java class reached through JNI, for its static members.</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		/// <summary>Stands for the given Java class.</summary>
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
