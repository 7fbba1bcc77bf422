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
		#region Fields

		/// <summary>The name of the context menu item.</summary>
		public readonly string menuItem;

		/// <summary>Whether this is a validate function.</summary>
		public readonly bool validate;

		/// <summary>Priority used to override the ordering of the menu items.</summary>
		public readonly int priority;

		#endregion

		#region Construction

		/// <summary>Creates a context menu item.</summary>
		public ContextMenu(string itemName) : this(itemName, false)
		{
		}

		/// <summary>Creates a context menu item or its validate function.</summary>
		public ContextMenu(string itemName, bool isValidateFunction) : this(itemName, isValidateFunction, 1000000)
		{
		}

		/// <summary>Creates a context menu item or its validate function with a priority.</summary>
		public ContextMenu(string itemName, bool isValidateFunction, int priority)
		{
			menuItem = itemName;
			validate = isValidateFunction;
			this.priority = priority;
		}

		#endregion
	}
}
