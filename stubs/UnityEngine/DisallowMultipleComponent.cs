// Part of the stand-in for the Unity engine: the DisallowMultipleComponent attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Prevents a MonoBehaviour of same type (or subtype) from being added more than once to a GameObject.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	public sealed class DisallowMultipleComponent : Attribute
	{
	}
}
