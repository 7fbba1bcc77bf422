// Part of the stand-in for the Unity engine: the HideInInspector attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Makes a field not show up in the Inspector (it is still serialized).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public class HideInInspector : Attribute
	{
	}
}
