using UnityEngine;

/// <summary>
/// Moves this object to the listed anchor whose width/height ratio is closest to the camera's
/// aspect.
/// </summary>
public class AnchorOnAspectRatio : MonoBehaviour
{
   public Transform SelectedAnchor { get; set; }

   [System.Serializable]
	public struct AnchorInfo
	{
		public Vector2 AspectRatio;
		public Transform AnchorForAspect;
		public bool IsKeepParent;

		private float m_DecimalRatio;

		/// <summary>
		/// A 16x9 entry gives 16/9 = 1.778; a zero y gives infinity or NaN, and NaN never wins the
		/// closeness test.
		/// </summary>
		public void CalcRatio()
		{
			m_DecimalRatio = AspectRatio.x/AspectRatio.y;
		}

		/// <summary>
		/// The ratio is only computed lazily, so an entry counts as set up once its ratio is
		/// positive.
		/// </summary>
		public bool IsInit
		{
			get { return (m_DecimalRatio>0.0f); }
		}

		public float Ratio
		{
			get { return m_DecimalRatio; }
		}
	}

	public enum eAnchorTiming
	{
		START,
		AWAKE,
		NONE
	};

	[SerializeField]
	protected AnchorInfo[]	m_AnchorInfo;		// All the info about the anchors to choose from
	[SerializeField]
	protected Camera		m_Camera;			// The camera to use for the aspect ratio (if null, main camera)
	[SerializeField]
	protected eAnchorTiming	m_RefreshTiming;	// When to refresh the anchor position

	//===============================================================
	//===============================================================
	private void Awake()
	{
		if (m_RefreshTiming == eAnchorTiming.AWAKE)
		{
			Refresh();
		}
	}

	//===============================================================
	//===============================================================
	private void Start()
	{
		if (m_RefreshTiming == eAnchorTiming.START)
		{
			Refresh();
		}
	}

	//===============================================================
	//===============================================================
	public void Refresh()
	{
		// Does nothing until a CameraManager exists, so timing must be late enough for it.
		if (CameraManager.IsInstanceNull)
		{
			return;
		}

		if (m_Camera == null)
		{
			m_Camera = CameraManager.Instance.MainCamera;
		}

		if (m_AnchorInfo.Length > 0)
		{
			float aspectRatio = m_Camera.aspect;
			int bestIndex = -1;
			for(int i=0; i<m_AnchorInfo.Length; ++i)
			{
				// Entries are structs, so CalcRatio is called through the array element to store
				// the ratio in place.
				if (!m_AnchorInfo[i].IsInit)
				{
					m_AnchorInfo[i].CalcRatio();
				}
				// Strict less-than keeps the earlier entry on a tie; e.g. aspect 1.6 between 1.5
				// and 1.7 picks the first listed.
				if (bestIndex < 0 || (Mathf.Abs(aspectRatio - m_AnchorInfo[i].Ratio) < Mathf.Abs(aspectRatio - m_AnchorInfo[bestIndex].Ratio)))
				{
					bestIndex = i;
				}
			}

			// An empty anchor slot leaves position and SelectedAnchor unchanged.
			if (bestIndex >= 0 && m_AnchorInfo[bestIndex].AnchorForAspect != null)
			{
				if (m_AnchorInfo[bestIndex].IsKeepParent)
				{
					// Keep the same parent but position us appropriately for the ratio.
					this.transform.position = m_AnchorInfo[bestIndex].AnchorForAspect.position;
					this.SelectedAnchor = m_AnchorInfo[bestIndex].AnchorForAspect;
				}
				else
				{
					// Set us up to be a direct child of the selected anchor.
					this.transform.parent = m_AnchorInfo[bestIndex].AnchorForAspect;
					// Re-parenting keeps world position, so local position is zeroed to sit
					// exactly on the anchor.
					this.transform.localPosition = Vector3.zero;
					this.SelectedAnchor = m_AnchorInfo[bestIndex].AnchorForAspect;
				}
			}
		}
	}
}
