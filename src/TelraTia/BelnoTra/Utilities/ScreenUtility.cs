using UnityEngine;

namespace TelraTia.BelnoTra.Utilities
{
	/// <summary>
	/// Screen helpers for the toolkit's screen-space elements, whose world positions are screen pixels.
	/// </summary>
	public static class ScreenUtility
	{
		#region Public Methods

		/// <summary>
		/// Whether the point lies on the screen grown by <paramref name="edgeBuffer"/> pixels on each side: a
		/// negative buffer counts points within that distance of an edge as off screen.
		/// </summary>
		public static bool IsPointOnScreen(Vector3 position, float edgeBuffer)
		{
			return position.x >= -edgeBuffer && position.x <= Screen.width + edgeBuffer
				&& position.y >= -edgeBuffer && position.y <= Screen.height + edgeBuffer;
		}

		#endregion
	}
}
