// Part of the stand-in for the Unity engine: the CreateAssetMenu attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Marks a ScriptableObject-derived type to be listed in the Assets/Create menu.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		#region Properties

		/// <summary>The display name for this type shown in the Assets/Create menu.</summary>
		public string menuName { get; set; }

		/// <summary>The default file name used by newly created instances of this type.</summary>
		public string fileName { get; set; }

		/// <summary>The position of the menu item within the Assets/Create menu.</summary>
		public int order { get; set; }

		#endregion
	}
}
