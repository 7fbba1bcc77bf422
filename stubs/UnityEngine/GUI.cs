// Part of the stand-in for the Unity engine: IMGUI (nothing is drawn; what is shown is recorded for the host hook).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>The immediate-mode GUI, used from OnGUI.</summary>
	public class GUI
	{
		#region Fields

		private static GUISkin s_Skin;

		/// <summary>The text and text colour of each control shown by this frame's OnGUI calls.</summary>
		internal static readonly List<(string Text, Color Color)> s_Shown = new List<(string Text, Color Color)>();

		#endregion

		#region Properties

		/// <summary>The skin in use.</summary>
		public static GUISkin skin
		{
			get { return s_Skin ?? (s_Skin = new GUISkin()); }
		}

		#endregion
	}
}
