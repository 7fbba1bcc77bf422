// Part of the stand-in for the Unity engine: the ExecuteAlways attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Makes instances of a script always execute, both in Play Mode and Edit Mode.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	public sealed class ExecuteAlways : Attribute
	{
	}
}
