// Part of the stand-in for the Unity engine: the AddComponentMenu attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Places a script under a custom path in the Component menu.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	public sealed class AddComponentMenu : Attribute
	{
		#region Fields

		private string m_AddComponentMenu;
		private int m_Ordering;

		#endregion

		#region Construction

		/// <summary>Places the script at <paramref name="menuName"/>; an empty string hides it.</summary>
		public AddComponentMenu(string menuName)
		{
			m_AddComponentMenu = menuName;
			m_Ordering = 0;
		}

		/// <summary>Places the script at <paramref name="menuName"/> with the given order.</summary>
		public AddComponentMenu(string menuName, int order)
		{
			m_AddComponentMenu = menuName;
			m_Ordering = order;
		}

		#endregion

		#region Properties

		/// <summary>The script's menu path.</summary>
		public string componentMenu { get { return m_AddComponentMenu; } }

		/// <summary>The order of the component in the component menu (lower is higher up).</summary>
		public int componentOrder { get { return m_Ordering; } }

		#endregion
	}
}
