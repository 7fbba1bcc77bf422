using UnityEngine;

namespace Landano.CYLAVEL.CYLAVELExtentions
{
	/// <summary>
	/// Transform helpers of the game, for its flat scenes where depth orders the sprites.
	/// </summary>
	public static class TransformExtensions
	{
		#region Public Methods
		/// <summary>
		/// Sets the local z, keeping the local x and y.
		/// </summary>
		/// <param name="transform">The transform</param>
		/// <param name="depth">The local z</param>
		public static void SetLocalDepth(this Transform transform, float depth)
		{
			Vector3 localPosition = transform.localPosition;
			localPosition.z = depth;
			transform.localPosition = localPosition;
		}

		/// <summary>
		/// Sets the local x and y scale to the given scale, keeping the local z scale.
		/// </summary>
		/// <param name="transform">The transform</param>
		/// <param name="scale">The x and y scale</param>
		public static void Scale2D(this Transform transform, float scale)
		{
			transform.localScale = new Vector3(scale, scale, transform.localScale.z);
		}
		#endregion
	}
}
