// Part of the stand-in for the Unity engine: IMGUI's automatic layout (nothing is drawn or laid out).
namespace UnityEngine
{
	/// <summary>IMGUI controls laid out automatically, used from OnGUI.</summary>
	public class GUILayout
	{
		/// <summary>Shows a box of text.</summary>
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.s_Shown.Add((text, style.normal.textColor));
		}

		/// <summary>Lets the control grow in width, or not.</summary>
		public static GUILayoutOption ExpandWidth(bool expand)
		{
			return new GUILayoutOption();
		}

		/// <summary>Lets the control grow in height, or not.</summary>
		public static GUILayoutOption ExpandHeight(bool expand)
		{
			return new GUILayoutOption();
		}

		/// <summary>A fixed width.</summary>
		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption();
		}

		/// <summary>A fixed height.</summary>
		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption();
		}
	}
}
