/*
 * Plays the tap-to-jump failure. ResetState looks up the character and fail bubble assets and
 * rewinds the fail timeline to its first frame. OnBegin captures, before the base state starts,
 * the gap where the run ended. Each update then keeps the fail bubble over the character while
 * clamping it inside that gap.
 */
using TelraTia.LandanoAnimations;
using Landano.CYLAVEL.Common;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	public class TapToJumpFailState : MicroGameFailState
	{
		protected TapToJumpController Controller { get { return ( (TapToJumpContext)m_MicroGameContext ).Controller; } }

		protected const string FAIL_BUBBLE_ANCHOR_NAME = "FailBubbleAnchor";
		protected const float FAIL_BUBBLE_HALF_WIDTH = 120f;
		protected const float FAIL_ANIMATION_BASE_SPEED = 550f;


		protected LandanoAnimator m_CharacterAnimator;
		protected Transform m_CharacterAnchor;
		protected Transform m_FailBubbleAnchor;
		protected MinMaxFloat m_GapLocalMinMax;
		protected bool m_HasRanIntoGap;

		public override void ResetState()
		{
			base.ResetState();

			m_CharacterAnimator = m_MicroGameContext.MicroGameVisual.GetAsset<LandanoAnimator>( TapToJumpController.VisualNames.CHARACTER_ANIMATOR_NAME );
			m_CharacterAnchor = m_MicroGameContext.MicroGameVisual.GetAsset<AssetData>( TapToJumpController.VisualNames.CHARACTER_ANCHOR_NAME ).transform;
			m_FailBubbleAnchor = m_MicroGameContext.MicroGameVisual.GetAsset<Transform>( FAIL_BUBBLE_ANCHOR_NAME );

			m_MicroGameContext.BindTimelineToVisual( m_FailTimeline );
			// Rewound and evaluated at time 0 so the visual shows the timeline's first frame
			// before the state begins.
			m_FailTimeline.initialTime = 0;
			m_FailTimeline.Evaluate();
		}

		public override void ReleaseState()
		{
			base.ReleaseState();

			m_CharacterAnimator = null;
			m_CharacterAnchor = null;
			m_FailBubbleAnchor = null;
		}

		public override void OnBegin()
		{
			// A failed tap does not advance the foreground index, so these bounds are those of the
			// gap the character failed at.
			m_GapLocalMinMax = ( (TapToJumpContext)m_MicroGameContext ).Controller.GapLocalMinMax;

			CheckIfRanIntoGap();

			base.OnBegin();
		}

		public override void UpdateState()
		{
			base.UpdateState();

			UpdateBubblePosition();
		}

		protected virtual void UpdateBubblePosition()
		{
			Vector3 position = m_FailBubbleAnchor.position;
			position.x = m_CharacterAnimator.transform.position.x;
			m_FailBubbleAnchor.position = position;

			position = m_FailBubbleAnchor.localPosition;
			// Keeps the bubble's half width inside the gap: for a gap from 1000 to 1400, the local
			// x is held between 1120 and 1280.
			position.x = Mathf.Clamp( position.x, m_GapLocalMinMax.Min + FAIL_BUBBLE_HALF_WIDTH, m_GapLocalMinMax.Max - FAIL_BUBBLE_HALF_WIDTH );
			m_FailBubbleAnchor.localPosition = position;
		}

		protected virtual void CheckIfRanIntoGap()
		{
			m_HasRanIntoGap = true;
		}
	}
}
