// Part of the stand-in for the Unity engine (UI module): a scroll view moving its content inside its own rect.
namespace UnityEngine.UI
{
	/// <summary>
	/// Scrolls a content rect inside this object's rect (the view). Dragging is not fed here; the content moves when
	/// the normalized position is set.
	/// </summary>
	public class ScrollRect : MonoBehaviour
	{
		#region Fields

		[SerializeField]
		private RectTransform m_Content;

		private readonly Vector3[] m_Corners = new Vector3[4];

		#endregion

		#region Properties

		/// <summary>The content that scrolls.</summary>
		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		/// <summary>
		/// Vertical scroll position from 0 (content bottom at the view's bottom) to 1 (content top at the view's top).
		/// Content no taller than the view reads 0 or 1 by whether its bottom is below the view's.
		/// </summary>
		public float verticalNormalizedPosition
		{
			get
			{
				float contentMin, contentMax;
				ContentBoundsInView(out contentMin, out contentMax);
				Rect view = ((RectTransform)transform).rect;
				float hidden = (contentMax - contentMin) - view.height;
				if (hidden <= 0f)
				{
					return view.y > contentMin ? 1f : 0f;
				}
				return (view.y - contentMin) / hidden;
			}
			set
			{
				if (m_Content == null)
				{
					return;
				}
				float contentMin, contentMax;
				ContentBoundsInView(out contentMin, out contentMax);
				Rect view = ((RectTransform)transform).rect;
				float hidden = (contentMax - contentMin) - view.height;
				float newContentMin = view.y - value * hidden;
				Vector3 position = m_Content.localPosition;
				position.y += newContentMin - contentMin;
				m_Content.localPosition = position;
			}
		}

		#endregion

		#region Private

		/// <summary>The content's lowest and highest y in the view's space.</summary>
		private void ContentBoundsInView(out float min, out float max)
		{
			min = 0f;
			max = 0f;
			if (m_Content == null)
			{
				return;
			}
			m_Content.GetWorldCorners(m_Corners);
			for (int i = 0; i < m_Corners.Length; i++)
			{
				float y = transform.InverseTransformPoint(m_Corners[i]).y;
				min = i == 0 ? y : Mathf.Min(min, y);
				max = i == 0 ? y : Mathf.Max(max, y);
			}
		}

		#endregion
	}
}
