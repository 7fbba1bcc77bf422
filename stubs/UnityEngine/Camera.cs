// Part of the stand-in for the Unity engine: an orthographic camera over the whole screen (nothing is rendered).
namespace UnityEngine
{
	/// <summary>
	/// A camera looking along its transform's forward axis. Every camera here is orthographic and covers the whole
	/// screen: it sees orthographicSize world units above and below its centre, and that times aspect to either side.
	/// </summary>
	public class Camera : Behaviour
	{
		#region Fields

		private float? m_Aspect;

		#endregion

		#region Properties

		/// <summary>Half the height of the view, in world units.</summary>
		public float orthographicSize { get; set; } = 5f;

		/// <summary>The colour the camera clears the screen to.</summary>
		public Color backgroundColor { get; set; }

		/// <summary>What the camera clears before it draws.</summary>
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		/// <summary>The texture the camera renders into instead of the screen; null for the screen.</summary>
		public RenderTexture targetTexture { get; set; }

		/// <summary>Width over height of the view: the screen's unless set.</summary>
		public float aspect
		{
			get { return m_Aspect ?? (float)Screen.width / Screen.height; }
			set { m_Aspect = value; }
		}

		#endregion

		#region Space conversion

		/// <summary>
		/// Screen point (pixels from the bottom left; z is the distance in front of the camera) to world space.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
				(position.y / Screen.height * 2f - 1f) * orthographicSize, position.z);
			return transform.position + transform.rotation * local;
		}

		/// <summary>
		/// Viewport point ((0, 0) at the bottom left of the view, (1, 1) at the top right; z is the distance in front
		/// of the camera) to world space.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
		}

		/// <summary>World point to viewport space ((0, 0) at the bottom left of the view; z is the distance in front).</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((local.x / (orthographicSize * aspect) + 1f) * 0.5f, (local.y / orthographicSize + 1f) * 0.5f, local.z);
		}

		/// <summary>The ray from the camera's plane through the screen point, along the camera's forward axis.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
		}

		#endregion

		#region Rendering

		/// <summary>Renders the view once into the target texture: nothing is drawn here.</summary>
		public void Render()
		{
		}

		#endregion
	}
}
