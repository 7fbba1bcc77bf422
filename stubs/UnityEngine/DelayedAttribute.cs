// Part of the stand-in for the Unity engine: the Delayed attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Makes a float, int or string field delay applying its value until the user presses enter or leaves the field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class DelayedAttribute : PropertyAttribute
	{
	}
}
