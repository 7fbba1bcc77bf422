// Part of the stand-in for the Unity engine: the ContextMenu attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Adds a method to the context menu of the component in the Inspector.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		#region Construction

		/// <summary>Creates a context menu item.</summary>
		public ContextMenu(string itemName)
		{
		}

		#endregion
	}
}
