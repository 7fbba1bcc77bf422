// Part of the stand-in for the Unity engine: the Preserve attribute.
using System;

namespace UnityEngine.Scripting
{
	/// <summary>
	/// Prevents byte code stripping from removing a class, method, field, or property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate
		| AttributeTargets.Enum | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface
		| AttributeTargets.Method | AttributeTargets.Module | AttributeTargets.Property | AttributeTargets.Struct, Inherited = false)]
	public class PreserveAttribute : Attribute
	{
	}
}
