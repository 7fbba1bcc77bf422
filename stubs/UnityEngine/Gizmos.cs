// Part of the stand-in for the Unity engine: the editor's scene-view drawing (nothing is drawn, as there is no editor).
namespace UnityEngine
{
	/// <summary>Draws shapes in the editor's scene view; here nothing is drawn.</summary>
	public static class Gizmos
	{
		#region Properties

		/// <summary>The colour the next shapes are drawn in.</summary>
		public static Color color { get; set; }

		#endregion

		#region Public API

		/// <summary>Draws a box of the size around the centre.</summary>
		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		#endregion
	}
}
