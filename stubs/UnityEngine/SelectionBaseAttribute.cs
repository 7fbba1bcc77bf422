// Part of the stand-in for the Unity engine: the SelectionBase attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Marks a GameObject's component as the one picked first in Scene view selection.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
	public class SelectionBaseAttribute : Attribute
	{
	}
}
