// Part of the stand-in for the Unity engine: the 2D layout transform used by UI elements.
namespace UnityEngine
{
	/// <summary>
	/// Size, anchors, pivot and anchored position of a rectangle (the layout values a scene sets); the game reads
	/// its rect and its world corners. anchoredPosition is the pivot's position relative to the anchor reference
	/// point inside the parent's rect (stored as localPosition).
	/// </summary>
	public sealed class RectTransform : Transform
	{
		#region Fields

		private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		private Vector2 m_SizeDelta = new Vector2(100f, 100f);
		private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		#endregion

		#region Construction

		/// <summary>RectTransforms are created by their GameObject.</summary>
		private RectTransform()
		{
		}

		#endregion

		#region Properties

		/// <summary>Normalized position in the parent rect of the lower-left anchor.</summary>
		public Vector2 anchorMin
		{
			get { return m_AnchorMin; }
			set { m_AnchorMin = value; }
		}

		/// <summary>Normalized position in the parent rect of the upper-right anchor.</summary>
		public Vector2 anchorMax
		{
			get { return m_AnchorMax; }
			set { m_AnchorMax = value; }
		}

		/// <summary>Size of the rect relative to the distance between the anchors.</summary>
		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		/// <summary>Normalized position in this rect that it rotates around.</summary>
		public Vector2 pivot
		{
			get { return m_Pivot; }
			set { m_Pivot = value; }
		}

		/// <summary>Position of the pivot relative to the anchor reference point.</summary>
		public Vector2 anchoredPosition
		{
			get
			{
				Vector2 reference = AnchorReference();
				Vector3 local = localPosition;
				return new Vector2(local.x - reference.x, local.y - reference.y);
			}
			set
			{
				Vector2 reference = AnchorReference();
				localPosition = new Vector3(value.x + reference.x, value.y + reference.y, localPosition.z);
			}
		}

		/// <summary>The rectangle in local space (relative to the pivot).</summary>
		public Rect rect
		{
			get
			{
				Vector2 size = Size();
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}

		#endregion

		#region Corners

		/// <summary>Fills the four corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
		private void GetLocalCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.x, r.y, 0f);
			fourCornersArray[1] = new Vector3(r.x, r.y + r.height, 0f);
			fourCornersArray[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
			fourCornersArray[3] = new Vector3(r.x + r.width, r.y, 0f);
		}

		/// <summary>Fills the four corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			if (fourCornersArray == null || fourCornersArray.Length < 4)
			{
				Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
				return;
			}
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++)
			{
				fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
			}
		}

		#endregion

		#region Internal

		/// <summary>Copies the local values and the rect settings.</summary>
		internal override void CopyLocalValuesFrom(Transform source)
		{
			base.CopyLocalValuesFrom(source);
			RectTransform other = source as RectTransform;
			if (other != null)
			{
				m_AnchorMin = other.m_AnchorMin;
				m_AnchorMax = other.m_AnchorMax;
				m_SizeDelta = other.m_SizeDelta;
				m_Pivot = other.m_Pivot;
			}
		}

		private Vector2 Size()
		{
			RectTransform parentRect = parent as RectTransform;
			if (parentRect == null)
			{
				return m_SizeDelta;
			}
			Rect parentArea = parentRect.rect;
			return new Vector2(parentArea.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x,
				parentArea.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
		}

		private Vector2 AnchorReference()
		{
			RectTransform parentRect = parent as RectTransform;
			if (parentRect == null)
			{
				return new Vector2(0f, 0f);
			}
			Rect parentArea = parentRect.rect;
			float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
			float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
			return new Vector2(parentArea.x + parentArea.width * ax, parentArea.y + parentArea.height * ay);
		}

		#endregion
	}
}
