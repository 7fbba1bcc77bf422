using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Landano.CYLAVEL.MainMenu
{
	/// <summary>
	/// Scrolls a container sideways under a finger's drag. A position of the scroller is the container's local x: the
	/// point of the container at its parent's origin is the one in the centre. The scrolling anchors bound the scroll: the
	/// centre stays between the first and the last of them. On release the container carries on with the drag's speed
	/// and eases to rest within the bounds. Positions can also be reached at once (a snap) or eased (a scroll, which
	/// reports the anchor it ends on). The scroller hears of every touch the touch manager registers.
	/// </summary>
	public class SimpleScroller : MonoBehaviour, ITouchable
	{
		#region Constants
		/// <summary>
		/// The scroller takes the touches no other touchable takes.
		/// </summary>
		private const TouchHandler.Priority TOUCH_PRIORITY = TouchHandler.Priority.Interface1;

		/// <summary>
		/// How long the drag's speed carries the container on after release, in seconds.
		/// </summary>
		private const float MOMENTUM_TIME = 0.25f;

		/// <summary>
		/// How long a scroll to a position takes, in seconds.
		/// </summary>
		private const float SCROLL_DURATION = 0.5f;

		/// <summary>
		/// The ease of a scroll to a position and of the rest after a drag.
		/// </summary>
		private const Ease SCROLL_EASE = Ease.OutCubic;
		#endregion

		#region Vars
		/// <summary>
		/// The object scrolled.
		/// </summary>
		[SerializeField]
		protected Transform m_ScrollingContainer;

		/// <summary>
		/// The points of the container the centre can be on; the first and the last bound the scroll.
		/// </summary>
		[SerializeField]
		protected List<Transform> m_ScrollingAnchors = new List<Transform>();

		/// <summary>
		/// Joins the scroller to the touch manager.
		/// </summary>
		protected TouchableComponent m_TouchableComponent;

		/// <summary>
		/// The position the scroller centres on.
		/// </summary>
		private float m_CenterPosition;

		/// <summary>
		/// Whether the centre position was set before the scroller first read its position.
		/// </summary>
		private bool m_IsCenterPositionSet;

		/// <summary>
		/// The container's local x when the scroller first read it.
		/// </summary>
		private float? m_InitialSnapPosition;

		/// <summary>
		/// The running scroll, or null.
		/// </summary>
		private Tweener m_ScrollTween;

		/// <summary>
		/// The world x of the finger dragging the container at its last move.
		/// </summary>
		private float m_LastTouchX;

		/// <summary>
		/// The drag's speed at its last move, in world units a second.
		/// </summary>
		private float m_DragSpeed;

		/// <summary>
		/// The container's position when the scroller last looked.
		/// </summary>
		private Vector3 m_LastContainerPosition;
		#endregion

		#region Events
		/// <summary>
		/// Raised when a finger scrolls the container.
		/// </summary>
		public event Action OnScrollerScrolled;

		/// <summary>
		/// Raised when a scroll ends, with the index of the anchor nearest the centre (-1 without anchors).
		/// </summary>
		public event Action<int> OnScrollDone;
		#endregion

		#region Public properties
		/// <summary>
		/// The scrolling anchors.
		/// </summary>
		public IEnumerable<Transform> ScrollingAnchors
		{
			get
			{
				return m_ScrollingAnchors;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Shows or hides the scroller. A hidden scroller takes no touches.
		/// </summary>
		/// <param name="active">Whether the scroller's object is active</param>
		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		/// <summary>
		/// The container's local x when the scroller first read it: its place in the scene.
		/// </summary>
		/// <returns>The position</returns>
		public float GetInitialSnapPosition()
		{
			if(!m_InitialSnapPosition.HasValue)
			{
				m_InitialSnapPosition = m_ScrollingContainer.localPosition.x;
			}
			return m_InitialSnapPosition.Value;
		}

		/// <summary>
		/// Sets the position the scroller centres on; set before the scroller starts, it starts there.
		/// </summary>
		/// <param name="position">The position</param>
		public void SetStartCenterPosition(float position)
		{
			GetInitialSnapPosition();
			m_CenterPosition = position;
			m_IsCenterPositionSet = true;
		}

		/// <summary>
		/// Puts the container at once at the given local position.
		/// </summary>
		/// <param name="localPosition">The position (its x)</param>
		public void SnapToLocal(Vector3 localPosition)
		{
			SnapTo(localPosition.x);
		}

		/// <summary>
		/// Puts the given world point at once in the centre.
		/// </summary>
		/// <param name="worldPosition">The point</param>
		public void SnapToWorld(Vector3 worldPosition)
		{
			SnapTo(LocalPositionOf(worldPosition));
		}

		/// <summary>
		/// Puts the container at once at the centre position.
		/// </summary>
		public void SnapToCenter()
		{
			SnapTo(m_CenterPosition);
		}

		/// <summary>
		/// Scrolls the given world point to the centre.
		/// </summary>
		/// <param name="worldPosition">The point</param>
		public void ScrollToWorld(Vector3 worldPosition)
		{
			DoEasedScroll(worldPosition, SCROLL_EASE, SCROLL_DURATION, Space.World);
		}

		/// <summary>
		/// Scrolls to the centre position.
		/// </summary>
		public void ScrollToCenter()
		{
			DoEasedScroll(new Vector3(m_CenterPosition, 0f, 0f), SCROLL_EASE, SCROLL_DURATION, Space.Self);
		}

		/// <summary>
		/// Scrolls back to the centre position.
		/// </summary>
		public void ReCenter()
		{
			ScrollToCenter();
		}

		/// <summary>
		/// Moves the view by the given amount (the container the other way) at once, within the bounds.
		/// </summary>
		/// <param name="delta">The amount, in world units (its x)</param>
		public void ScrollBy(Vector3 delta)
		{
			StopScroll();
			MoveContainerBy(-delta.x);
			SnapTo(ClampToBounds(m_ScrollingContainer.localPosition.x));
		}

		/// <summary>
		/// Scrolls with the given ease over the given time to a local position of the container (Space.Self), or so as to
		/// put a world point in the centre (Space.World). <see cref="OnScrollDone"/> is raised at the end.
		/// </summary>
		/// <param name="target">The position or the point (its x)</param>
		/// <param name="ease">The ease</param>
		/// <param name="duration">The time, in seconds</param>
		/// <param name="space">Whether the target is a local position or a world point</param>
		public void DoEasedScroll(Vector3 target, Ease ease, float duration, Space space)
		{
			StopScroll();
			float position = space == Space.World ? LocalPositionOf(target) : target.x;
			m_ScrollTween = m_ScrollingContainer.DOLocalMoveX(position, duration).SetEase(ease).OnComplete(OnScrollTweenDone);
		}
		#endregion

		#region Unity Methods
		protected virtual void Awake()
		{
			GetInitialSnapPosition();
			if(!m_IsCenterPositionSet)
			{
				m_CenterPosition = m_InitialSnapPosition.Value;
			}
			m_TouchableComponent = new TouchableComponent(this, false);
			m_TouchableComponent.RegisterTouchComponent(TOUCH_PRIORITY);
			TouchManager.Instance.OnTouchRegistered += OnTouchRegisteredFromTouchManager;
		}

		protected virtual void Start()
		{
			SnapToCenter();
			m_LastContainerPosition = m_ScrollingContainer.position;
		}

		protected virtual void Update()
		{
			if(m_ScrollingContainer.position != m_LastContainerPosition)
			{
				m_LastContainerPosition = m_ScrollingContainer.position;
				OnScrollerMoved();
			}
		}

		protected virtual void OnDestroy()
		{
			StopScroll();
			m_TouchableComponent.UnregisterTouchComponent();
			if(!TouchManager.IsInstanceNull)
			{
				TouchManager.Instance.OnTouchRegistered -= OnTouchRegisteredFromTouchManager;
			}
		}
		#endregion

		#region Touchable
		/// <summary>
		/// A finger takes hold of the container: a running scroll stops.
		/// </summary>
		public bool OnTouchBegan(TouchEvent evt)
		{
			StopScroll();
			m_LastTouchX = m_TouchableComponent.ScreenToWorldPoint(evt.position).x;
			m_DragSpeed = 0f;
			return true;
		}

		/// <summary>
		/// The container follows the finger.
		/// </summary>
		public void OnTouchMoved(TouchEvent evt)
		{
			float touchX = m_TouchableComponent.ScreenToWorldPoint(evt.position).x;
			float delta = touchX - m_LastTouchX;
			m_LastTouchX = touchX;
			m_DragSpeed = Time.deltaTime > 0f ? delta / Time.deltaTime : 0f;
			MoveContainerBy(delta);
			if(OnScrollerScrolled != null)
			{
				OnScrollerScrolled();
			}
		}

		/// <summary>
		/// The container carries on with the drag's speed and eases to rest within the bounds.
		/// </summary>
		public void OnTouchEnded(TouchEvent evt)
		{
			float rest = ClampToBounds(m_ScrollingContainer.localPosition.x + m_DragSpeed * MOMENTUM_TIME);
			DoEasedScroll(new Vector3(rest, 0f, 0f), SCROLL_EASE, SCROLL_DURATION, Space.Self);
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Called in the frame after the container moved, however it moved.
		/// </summary>
		protected virtual void OnScrollerMoved()
		{
		}

		/// <summary>
		/// Called when the container was put somewhere at once.
		/// </summary>
		protected virtual void OnSnap()
		{
		}

		/// <summary>
		/// Called for every touch the touch manager registers, whoever takes it.
		/// </summary>
		/// <param name="touchEvent">The touch</param>
		protected virtual void OnTouchRegisteredFromTouchManager(TouchEvent touchEvent)
		{
		}
		#endregion

		#region Private Methods
		private void SnapTo(float position)
		{
			StopScroll();
			Vector3 localPosition = m_ScrollingContainer.localPosition;
			localPosition.x = position;
			m_ScrollingContainer.localPosition = localPosition;
			OnSnap();
		}

		private void StopScroll()
		{
			if(m_ScrollTween != null)
			{
				m_ScrollTween.Kill();
				m_ScrollTween = null;
			}
		}

		private void MoveContainerBy(float worldDelta)
		{
			m_ScrollingContainer.position += new Vector3(worldDelta, 0f, 0f);
		}

		/// <summary>
		/// The container's local x that puts the world point in the centre.
		/// </summary>
		private float LocalPositionOf(Vector3 worldPosition)
		{
			return m_ScrollingContainer.localPosition.x - m_ScrollingContainer.parent.InverseTransformPoint(worldPosition).x;
		}

		/// <summary>
		/// The container's local x that puts the anchor in the centre.
		/// </summary>
		private float LocalPositionOf(Transform anchor)
		{
			return LocalPositionOf(anchor.position);
		}

		/// <summary>
		/// The position within the bounds the anchors set (any position without anchors).
		/// </summary>
		private float ClampToBounds(float position)
		{
			if(m_ScrollingAnchors.Count == 0)
			{
				return position;
			}
			float min = float.MaxValue;
			float max = float.MinValue;
			foreach(Transform anchor in m_ScrollingAnchors)
			{
				min = Mathf.Min(min, LocalPositionOf(anchor));
				max = Mathf.Max(max, LocalPositionOf(anchor));
			}
			return Mathf.Clamp(position, min, max);
		}

		private void OnScrollTweenDone()
		{
			m_ScrollTween = null;
			if(OnScrollDone != null)
			{
				OnScrollDone(NearestAnchorIndex());
			}
		}

		/// <summary>
		/// The index of the anchor nearest the centre, or -1 without anchors.
		/// </summary>
		private int NearestAnchorIndex()
		{
			int nearest = -1;
			float distance = float.MaxValue;
			for(int i = 0; i < m_ScrollingAnchors.Count; i++)
			{
				float anchorDistance = Mathf.Abs(LocalPositionOf(m_ScrollingAnchors[i]) - m_ScrollingContainer.localPosition.x);
				if(anchorDistance < distance)
				{
					distance = anchorDistance;
					nearest = i;
				}
			}
			return nearest;
		}
		#endregion
	}
}
