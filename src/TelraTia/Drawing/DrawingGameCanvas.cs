using System;
using UnityEngine;

namespace TelraTia.Drawing
{
	/// <summary>
	/// A canvas the finger paints on. It shows a copy of its picture through its renderer, whose bounds are the canvas
	/// in the world; while enabled, a touch (or the mouse's left button) paints a round brush there, seen through the
	/// scene's main camera, in strokes that join the points the finger passes from frame to frame.
	/// </summary>
	public class DrawingGameCanvas : MonoBehaviour
	{
		#region Vars
		/// <summary>
		/// The picture painted over; each reset paints on a fresh copy of it.
		/// </summary>
		[SerializeField]
		private Texture2D m_Picture;

		/// <summary>
		/// Shows the painted copy; its bounds are the canvas.
		/// </summary>
		[SerializeField]
		private Renderer m_Renderer;

		/// <summary>
		/// What the brush paints; clear (the default) wipes the picture off.
		/// </summary>
		[SerializeField]
		private Color m_BrushColor;

		/// <summary>
		/// The brush's radius in world units, before BrushScale.
		/// </summary>
		[SerializeField]
		private float m_BrushRadius = 50f;

		private Texture2D m_Texture;
		private Color[] m_Pixels;
		private bool m_IsEnabled;

		/// <summary>
		/// Where the stroke under way last painted; null while no finger is down.
		/// </summary>
		private Vector3? m_LastPoint;
		#endregion

		#region Events
		/// <summary>
		/// Raised after a frame's painting changed pixels.
		/// </summary>
		public event Action OnPainted;
		#endregion

		#region Public properties
		/// <summary>
		/// The factor the brush's radius is scaled by.
		/// </summary>
		public float BrushScale { get; set; } = 1f;

		/// <summary>
		/// The picture painted over.
		/// </summary>
		public Texture2D Picture
		{
			get { return m_Picture; }
		}

		/// <summary>
		/// The painted copy of the picture.
		/// </summary>
		public Texture2D Texture
		{
			get { return m_Texture; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// The finger paints from now on.
		/// </summary>
		public void Enable()
		{
			m_IsEnabled = true;
		}

		/// <summary>
		/// The finger paints no more; a stroke under way ends.
		/// </summary>
		public void Disable()
		{
			m_IsEnabled = false;
			m_LastPoint = null;
		}

		/// <summary>
		/// Puts a fresh copy of the picture on the canvas.
		/// </summary>
		public void ResetCanvas()
		{
			if(m_Texture == null)
			{
				m_Texture = new Texture2D(m_Picture.width, m_Picture.height);
			}
			m_Pixels = m_Picture.GetPixels();
			m_Texture.SetPixels(m_Pixels);
			m_Texture.Apply();
			m_Renderer.material.mainTexture = m_Texture;
			m_LastPoint = null;
		}
		#endregion

		#region Unity Methods
		/// <summary>
		/// Paints the stroke from where the finger was to where it is.
		/// </summary>
		private void Update()
		{
			if(!m_IsEnabled)
			{
				return;
			}

			Vector3 screenPoint;
			if(UnityEngine.Input.touchCount > 0)
			{
				screenPoint = UnityEngine.Input.GetTouch(0).position;
			}
			else if(UnityEngine.Input.GetMouseButton(0))
			{
				screenPoint = UnityEngine.Input.mousePosition;
			}
			else
			{
				m_LastPoint = null;
				return;
			}

			Vector3 point = CameraManager.Instance.MainCamera.ScreenToWorldPoint(screenPoint);
			Vector3 from = m_LastPoint ?? point;
			m_LastPoint = point;

			// Brush spots half a radius apart make an unbroken stroke.
			float radius = m_BrushRadius * BrushScale;
			int steps = Mathf.CeilToInt(Vector2.Distance(from, point) / (radius * 0.5f));
			bool changed = false;
			for(int step = 0; step <= steps; step++)
			{
				changed |= PaintSpot(Vector3.Lerp(from, point, steps == 0 ? 1f : (float)step / steps), radius);
			}

			if(changed)
			{
				m_Texture.SetPixels(m_Pixels);
				m_Texture.Apply();
				if(OnPainted != null)
				{
					OnPainted();
				}
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Paints the pixels whose centres lie within the radius of the point; true when one changed.
		/// </summary>
		private bool PaintSpot(Vector3 point, float radius)
		{
			Bounds bounds = m_Renderer.bounds;
			int width = m_Texture.width;
			int height = m_Texture.height;
			float pixelWidth = bounds.size.x / width;
			float pixelHeight = bounds.size.y / height;
			float centreX = (point.x - bounds.min.x) / pixelWidth;
			float centreY = (point.y - bounds.min.y) / pixelHeight;
			int minX = Mathf.Max(0, Mathf.FloorToInt(centreX - radius / pixelWidth));
			int maxX = Mathf.Min(width - 1, Mathf.CeilToInt(centreX + radius / pixelWidth));
			int minY = Mathf.Max(0, Mathf.FloorToInt(centreY - radius / pixelHeight));
			int maxY = Mathf.Min(height - 1, Mathf.CeilToInt(centreY + radius / pixelHeight));

			bool changed = false;
			for(int y = minY; y <= maxY; y++)
			{
				for(int x = minX; x <= maxX; x++)
				{
					float dx = (x + 0.5f - centreX) * pixelWidth;
					float dy = (y + 0.5f - centreY) * pixelHeight;
					int index = y * width + x;
					if(dx * dx + dy * dy <= radius * radius && m_Pixels[index] != m_BrushColor)
					{
						m_Pixels[index] = m_BrushColor;
						changed = true;
					}
				}
			}
			return changed;
		}
		#endregion
	}
}
