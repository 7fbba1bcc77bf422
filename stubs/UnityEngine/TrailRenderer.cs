// Part of the stand-in for the Unity engine: the trail a moving object leaves (nothing is drawn).
namespace UnityEngine
{
	/// <summary>
	/// The trail behind a moving object: its width.
	/// </summary>
	public class TrailRenderer : Renderer
	{
		#region Properties

		/// <summary>The width of the trail.</summary>
		public float widthMultiplier { get; set; } = 1f;

		#endregion

		#region Public API

		/// <summary>Removes the trail left so far.</summary>
		public void Clear()
		{
		}

		#endregion
	}
}
