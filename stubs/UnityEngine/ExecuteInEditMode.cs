// Part of the stand-in for the Unity engine: the ExecuteInEditMode attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Makes instances of a script execute in Edit Mode (no effect in a player).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
