using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.CYLAVELExtentions;

namespace Landano.CYLAVEL.MainMenu
{
	/// <summary>
	/// Sticker being dragged on the menu. The root transform follows the touch, and the MainAsset
	/// collider is clamped onto the safe zones on its own, so the two can differ while dragging
	/// until the touch ends and the root snaps to the MainAsset.
	/// </summary>
	public class Sticker : TransformableController
	{
		// Multiple necessary consts
		private const float CAST_DISTANCE = 1000f;
		/// <summary>
		/// World units kept between each screen edge and the point where dragging starts scrolling
		/// the menu.
		/// </summary>
		private const float SCROLL_MARGIN = 100f;
		/// <summary>
		/// The MainAsset is lifted by this many local units on release and bounces back down over
		/// TOUCH_END_DROP_DURATION.
		/// </summary>
		private const float TOUCH_END_DROP_DISTANCE = 30f;
		private const float TOUCH_END_DROP_DURATION = 0.3f;
		private const float SHAKE_DURATION = 0.5f;
		private const int SHAKE_VIBRATO = 40;
		/// <summary>
		/// Delay before each shake inside the looping shake sequence, so one loop lasts
		/// SHAKE_INTERVAL + SHAKE_DURATION, which is 2 seconds.
		/// </summary>
		private const float SHAKE_INTERVAL = 1.5f;
		private static readonly Vector3 SHADOW_DROP_SCALE = new Vector3(0.8f, 0.8f, 1f);
		private static readonly Vector3 SHAKE_STRENGTH = new Vector3(10f, 10f, 0f);
		/// <MEMBERS> -------------------------------------------------------------------------
		#region Members
		[SerializeField]
		private string m_StickerID;

		[SerializeField]
		private Collider2D m_MainAsset;

		[SerializeField]
		private GameObject m_Silhouette;
		[SerializeField]
		private LandanoSprite m_Shadow;

		[SerializeField]
		private DCDroppedItem m_DroppedItem;

		[SerializeField]
		private StickerAnimation m_Animation;

		[SerializeField]
		private UpgradeRevealer m_StickerRevealer;

		private List<Collider2D> m_SafeZones;

		private AnimationCurve m_ScalingCurve;

		/// <summary>
		/// Preallocated so the casts in ClampMainAsset do not allocate. Hits beyond four are
		/// dropped.
		/// </summary>
		private RaycastHit2D[] m_Hits = new RaycastHit2D[4];

		// TouchManager adjustment caused by phone lags
		private Vector3 m_CurrentScreenPoint = new Vector3(0f, 0f, 0f);

		// Computed once when the sticker is added on stage
		private float m_MainAssetExtentX;
		private MinMaxFloat m_SafeZoneLocalXRange;
		private MinMaxFloat m_ScreenLimits;
		private float m_SafeZoneLocalBottom;
		private float m_ShadowLocalBottom;

		private MainMenuScroller m_MainMenuScroller;

		private Material m_OriginalMaterial;
		private Material m_RevealMaterial;
		private Sequence m_ShakeSequence;
		private TouchEvent m_LastTouchEvent;
		private bool m_IsTouched;
		#endregion

		public string StickerID { get { return m_StickerID; } }
		public DroppedItem DroppedItem { get { return m_DroppedItem; } }
		public UpgradeRevealer StickerRevealer { get { return m_StickerRevealer; } }
		public Transform MainAssetTransform { get { return m_MainAsset.transform; } }
		public Transform SilhouetteTransform { get { return transform; } }

		#region Virtuals
		protected virtual void OnApplicationPause(bool isPaused)
		{
			// A touch can end while the app is paused. On resume the last event is replayed so the
			// sticker drops instead of staying in the dragged state.
			if(!isPaused && m_IsTouched)
			{
				OnTouchEnded(m_LastTouchEvent);
			}
		}

		// Update is called once per frame
		protected override void Update()
		{
			base.Update();
			if(m_IsTouched)
			{
				MoveSticker();
				DoScroll();
			} 
		}
		#endregion

		#region MonoInterface Methods
		// Sets everything in place for correct behavior when added on stage
		public void OnStickerAdded(List<Collider2D> safeZones, AnimationCurve scalingCurve)
		{
			// Safe zones must hold at least one collider, because index 0 seeds the combined
			// bounds.
			gameObject.SetActive(true);
			m_MainAsset.gameObject.SetActive(true);
			m_Shadow.gameObject.SetActive(true);
			m_SafeZones = safeZones;
			m_ScalingCurve = scalingCurve;

			// Calculates the bounds of all safe zones
			Bounds safeZoneBounds = m_SafeZones[0].bounds;
			for(int i = 1; i < m_SafeZones.Count; i++)
			{
				safeZoneBounds.Encapsulate(m_SafeZones[i].bounds);
			}
			// Converts it to local space
			Vector3 safeZoneMin = (m_MainAsset.transform.parent.InverseTransformPoint(safeZoneBounds.min));
			Vector3 safeZoneMax = (m_MainAsset.transform.parent.InverseTransformPoint(safeZoneBounds.max));
			// Finally assigns the x range and the highest bottom, which will be used to clamp the MainAsset
			m_SafeZoneLocalXRange = new MinMaxFloat(safeZoneMin.x, safeZoneMax.x);
			// The combined min is used, so the bottom is the lowest edge of all zones. A single x
			// range also spans any gaps between zones.
			m_SafeZoneLocalBottom = safeZoneMin.y;

			// Computes the limits outside of which we will have to scroll
			Camera cam = CameraManager.Instance.MainCamera;
			// This is set once, so a camera that moves or resizes later leaves these limits stale.
			m_ScreenLimits = new MinMaxFloat(cam.ViewportToWorldPoint(Vector3.zero).x + SCROLL_MARGIN, cam.ViewportToWorldPoint(Vector3.one).x - SCROLL_MARGIN);

			// Set the main asset pos and the shadow pos
			m_MainAssetExtentX = (m_MainAsset.bounds.extents.x / m_MainAsset.transform.lossyScale.x);
			m_MainAsset.transform.localPosition = transform.localPosition;
			m_Shadow.transform.parent.localPosition = transform.localPosition;

			// Computes the lowest point
			m_ShadowLocalBottom = m_MainAsset.transform.InverseTransformPoint(m_Shadow.MeshRenderer.bounds.min).y;

			m_DroppedItem.SetID(m_StickerID);

			DoScale();
			DoDepth();

			m_Animation.StartSequence();
		}

		public void InitializeReveal(float depth)
		{
			m_Shadow.gameObject.SetActive(false);
			m_MainAsset.transform.SetLocalDepth(depth);
		}

		// THIS IS CALLED FROM UPGRADE REVELER
		// Updates the sticker reveal visual, such as on purchasing a new costume
		public void UpdateStickerReveal(float height, float fadeRatio)
		{
			m_RevealMaterial.SetFloat("_ClipHeightMin", height);
			m_RevealMaterial.SetFloat("_FadeRatio", fadeRatio);
		}

		// Called at the end of the reveal, to erase the reveal material and get back to the original one
		public void OnRevealComplete()
		{
			MeshRenderer[] renderers = m_MainAsset.GetComponentsInChildren<MeshRenderer>(true);
			for(int i = 0; m_OriginalMaterial != null && i < renderers.Length; i++)
			{
				// Shared materials are written back on every child renderer, including inactive
				// ones.
				renderers[i].sharedMaterial = m_OriginalMaterial;
			}
			m_OriginalMaterial = null;
			m_RevealMaterial = null;

			// Make the sticker shake gently every X seconds
			m_ShakeSequence = DOTween.Sequence();
			m_ShakeSequence.Append(m_MainAsset.transform.DOShakePosition(SHAKE_DURATION, SHAKE_STRENGTH, SHAKE_VIBRATO).SetDelay(SHAKE_INTERVAL));
			// 9999 loops act as endless. The sequence is killed when the next touch begins.
			m_ShakeSequence.SetLoops(9999);
		}
		#endregion

		/// <METHODS> ------------------------------------------------------------------------
		#region Methods

		// Makes the sticker follow a mouse/finger
		protected void MoveSticker()
		{
			//\\ Calls the TransformableController MoveTransform that handles touch update
			//\\ Sticker overrides because it uses events to move, which might not be up-to-date
			//\\ Mostly useful on a phone that lags on the main thread!
			if(IsDraggable())
			{
				// If no finger, it simply uses the transformed mouse position
				if(m_FirstFinger == null)
				{
					m_CurrentTouchedPosition = m_Camera.ScreenToWorldPoint(m_CurrentScreenPoint);
					transform.position = new Vector3(m_CurrentTouchedPosition.x, m_CurrentTouchedPosition.y, transform.position.z) + m_Offset;
				}
				else // If finger, it retrieves it from the finger reference
				{
					transform.position = new Vector3(m_FirstFinger.Position.x, m_FirstFinger.Position.y, transform.position.z) + m_Offset;
					m_CurrentTouchedPosition = transform.position - (Vector3) m_Offset;
				}
			}
			// When there is no finger, this repeats the mouse placement from the block above with
			// the same result.
			if(IsDraggable() && m_FirstFinger == null)
			{
				m_CurrentTouchedPosition = m_Camera.ScreenToWorldPoint(m_CurrentScreenPoint);
				transform.position = new Vector3(m_CurrentTouchedPosition.x, m_CurrentTouchedPosition.y, transform.position.z) + m_Offset;
			}

			//\\ Then does the scaling of both the shadow and the sticker
			//\\ Scales are different because it depends on the local heights of the sprite/safezones/silhouette
			ClampMainAsset();
			DoScale();
			ClampMainAsset();
			DoScale();
			ClampScreenBottom();
			DoDepth();
			((DCStickerOnStageManager)StickerOnStageManager.Instance).SortStickerDepth();
		}

		// Clamps the MainAsset position to the safezones
		private void ClampMainAsset()
		{
			// Clamps the MainAsset only, since it is the only Collider
			// Start by setting it in sync with the base sticker
			m_MainAsset.transform.localPosition = transform.localPosition;

			// Prep local values - extent scaled and main asset local position
			float assetBoundsExtentX = m_MainAssetExtentX * m_MainAsset.transform.lossyScale.x;
			Vector3 mainAssetLocalPosition = m_MainAsset.transform.localPosition;

			// X Clamping for safe zone left and right boundaries
			mainAssetLocalPosition.x = Mathf.Clamp(mainAssetLocalPosition.x, m_SafeZoneLocalXRange.Min + assetBoundsExtentX, m_SafeZoneLocalXRange.Max - assetBoundsExtentX);
			m_MainAsset.transform.localPosition = mainAssetLocalPosition;

			// Prep world pos values - world position and raycast hits
			Vector3 mainAssetWorldPosition = m_MainAsset.transform.position;

			// Before every raycast, we ensure the position is above/below a safe zone to make sure it hits the safe zone
			mainAssetWorldPosition.y -= CAST_DISTANCE;
			m_MainAsset.transform.position = mainAssetWorldPosition;

			// The asset's own collider is not among the hits, so any hit is a safe zone.
			// The last hit, the farthest, sets the new height.
			int numHits = m_MainAsset.Cast(Vector2.up, m_Hits, CAST_DISTANCE); // Only ever errors out if the physics settings do not match up

			// If we hit anything upward, we move our Main Asset to be higher
			if(numHits > 0)
			{
				mainAssetWorldPosition.y += m_Hits[numHits - 1].distance;
				m_MainAsset.transform.position = mainAssetWorldPosition;
			}
			// If we hit nothing going up, we are in a hole - sets it up, and goes down.
			else
			{
				// Moving 2×CAST_DISTANCE up puts the asset CAST_DISTANCE above where it started,
				// ready for the downward cast.
				mainAssetWorldPosition.y += 2f * CAST_DISTANCE;
				m_MainAsset.transform.position = mainAssetWorldPosition;

				numHits = m_MainAsset.Cast(Vector2.down, m_Hits, CAST_DISTANCE);

				// If we hit something going down, we move our MainAsset to be lower
				if(numHits > 0)
				{
					mainAssetWorldPosition.y -= m_Hits[numHits - 1].distance;
					m_MainAsset.transform.position = mainAssetWorldPosition;
				}
				// If we hit nothing at all, people are playing with mouse/touch outside the trash can - resetting height.
				else
				{
					// Nothing was hit either way, so the asset returns to its unclamped starting
					// height.
					mainAssetWorldPosition.y -= CAST_DISTANCE;
					m_MainAsset.transform.position = mainAssetWorldPosition;
				}
			}
		}

		// Clamps the MainAsset at the bottom of the closest safe zone
		private void ClampScreenBottom()
		{
			// Fetching current position (pivot position at what we want to be at the level of the bottom safe zone)
			Vector3 assetLocalPos = m_MainAsset.transform.localPosition;
			// Scaling shadow distance to bottom to make sure it will be below the safe zones
			float assetBottomHeight = assetLocalPos.y + m_ShadowLocalBottom * m_MainAsset.transform.localScale.y;
			// Pushes the asset up so its shadow bottom never goes below the lowest safe zone edge.
			if(assetBottomHeight < m_SafeZoneLocalBottom)
			{
				Vector3 offsetPos = m_MainAsset.transform.localPosition;
				offsetPos.y += (m_SafeZoneLocalBottom - assetBottomHeight);
				m_MainAsset.transform.localPosition = offsetPos;
			}
		}

		// Scales Sticker and Asset according to scaling curve
		private void DoScale()
		{
			// The curve is keyed on world y, so a lower position gives a depth-based size. The
			// root and the asset are evaluated separately because their y can differ after
			// clamping.
			transform.Scale2D(m_ScalingCurve.Evaluate(transform.position.y));
			m_MainAsset.transform.Scale2D(m_ScalingCurve.Evaluate(m_MainAsset.transform.position.y));
			m_Shadow.transform.parent.localScale = m_MainAsset.transform.localScale;
		}

		// Depth is responsible for overriding priority of clicking when two stickers overlap
		private void DoDepth()
		{
			// We set the Z value of the sticker a bit ahead of the z value of the sticker asset to make sure no sorting issues appear
			// and to add safety for the raycast, which, if occured just a bit before or after a collider, would end up not clicking at all
			transform.SetLocalDepth(m_MainAsset.transform.localPosition.z + 0.1f);
		}

		// Scrolls to be able to reach every side of the menu
		private void DoScroll()
		{
			float extentsScaled = m_MainAssetExtentX * m_MainAsset.transform.lossyScale.x;
			float leftBound = m_MainAsset.transform.position.x - extentsScaled;
			float rightBound = m_MainAsset.transform.position.x + extentsScaled;
			if(leftBound < m_ScreenLimits.Min)
			{
				// This is negative on the left edge, so the menu scrolls left by exactly the
				// overshoot. A 20-unit overshoot scrolls 20 units.
				Vector3 vecScroll = (leftBound - m_ScreenLimits.Min) * Vector3.right;
				m_MainMenuScroller.ScrollBy(vecScroll);
			}
			else if(rightBound > m_ScreenLimits.Max)
			{
				Vector3 vecScroll = (rightBound - m_ScreenLimits.Max) * Vector3.right;
				m_MainMenuScroller.ScrollBy(vecScroll);
			}
		}

		#region Touchable
		public override bool OnTouchBegan(TouchEvent evt) // Wraps touch 
		{
			bool res = base.OnTouchBegan(evt);
			// When the base refuses the touch, only the last event is stored and no drag state is
			// set.
			if(res) // Discounts pause and currency failures
			{
				// Several things we want to show quickly
				m_Silhouette.SetActive(true);
				// Get the main menu scroller
				m_MainMenuScroller = SceneServiceLocator.Instance.GetService<MainMenuScroller>();
				// Stop the move sequence if it's currently being played
				m_MainAsset.transform.DOKill(true);

				// If the shake sequence exists, we kill it for now.
				if(m_ShakeSequence != null)
				{
					m_ShakeSequence.Kill();
					m_ShakeSequence = null;
				}

				// Need custom screen point for accurate placement, independent from touch step
				m_CurrentScreenPoint = new Vector3(evt.position.x, evt.position.y);

				m_Shadow.gameObject.SetActive(false);

				ClampMainAsset();
				DoScale();
				// We run it once more to accuremately clamp height while giving 2 passes to let changes in scale propagate
				// to the x axis and die down - max 2 passes needed due to a single order (main asset on scaling curve)
				ClampMainAsset();
				DoScale();
				ClampScreenBottom();

				m_Animation.OnTouchBegan();

				// Added here and removed in OnTouchEnded. The two calls must stay paired.
				TouchManager.Instance.AddToAllowableTouches(TouchComponent.getTouchHandler());
				DoDepth();
				((DCStickerOnStageManager)StickerOnStageManager.Instance).SortStickerDepth();
				m_IsTouched = true;
			}
			m_LastTouchEvent = evt;
			return res;
		}

		public override void OnTouchMoved(TouchEvent evt)
		{
			base.OnTouchMoved(evt);
			m_CurrentScreenPoint = new Vector3(evt.position.x, evt.position.y, 0f);
			m_IsTouched = true;
			m_LastTouchEvent = evt;
		}

		public override void OnTouchEnded(TouchEvent evt)
		{
			TouchManager.Instance.RemoveFromAllowableTouches(TouchComponent.getTouchHandler());

			// Applying the main asset position as the reference to stop the physics lag
			Vector3 mainAssetPos = m_MainAsset.transform.localPosition;
			// The root takes the clamped asset position, so the next drag starts from where the
			// sticker visibly was.
			transform.localPosition = mainAssetPos;
			DoScale();

			// Placing the silhouette at a lower 
			m_Silhouette.SetActive(false);
			Vector3 mainAssetPreDropPos = m_MainAsset.transform.localPosition;
			mainAssetPreDropPos.y += TOUCH_END_DROP_DISTANCE;
			m_MainAsset.transform.localPosition = mainAssetPreDropPos;
			// The drop tween is killed in OnTouchBegan with complete set to true, so a quick
			// re-grab snaps it to the end position.
			m_MainAsset.transform.DOLocalMove(mainAssetPos, TOUCH_END_DROP_DURATION).SetEase(Ease.OutBounce);

			// Placing the shadow exactly on top of the sticker and resizing it slightly
			m_Shadow.transform.parent.localPosition = mainAssetPos;
			m_Shadow.gameObject.SetActive(true);
			m_Shadow.Alpha = 0f;
			m_Shadow.transform.localScale = SHADOW_DROP_SCALE;

			m_Shadow.transform.DOScale(Vector3.one, TOUCH_END_DROP_DURATION).SetEase(Ease.OutBounce);
			m_Shadow.DoFade(1f, 0.15f);

			// The scroller is fetched again on every touch began. DoScroll only runs while
			// touched, so it never sees the null.
			m_MainMenuScroller = null;
			m_IsTouched = false;
			base.OnTouchEnded(evt);
		}
		#endregion
	}
	#endregion
}
