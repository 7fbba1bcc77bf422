/*
 * Base for the running character in tap-to-jump micro games. It plays a looping run animation
 * whose playback speed scales with movement speed. It also tracks whether a jump is in progress,
 * so CanJump refuses a second jump. Initialize must come before StartRunAnimation. The update,
 * intro, jump and fail hooks are for subclasses; the base Jump only marks the jump as started.
 */
using System;

using System.Collections;

using Landano.CYLAVEL.Common;

using TelraTia;
using TelraTia.LandanoAnimations;
using TelraTia.EventSystem;

using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	public class TapToJumpCharacter : Observer
	{
		#region constants and enums
		#endregion
		#region serialized Unity Inspector fields
		[SerializeField]
		protected float 				m_BaseRunSpeed = 800;
		#endregion
		#region private and protected
		#region fields
		protected Transform				m_CharacterAnchor;
		protected LandanoAnimator			m_CharacterAnimator;
		protected Animator				m_CharacterAnimatorComponent;
		protected Hashtable 			m_RunParameters = new Hashtable();
		protected Hashtable 			m_JumpParameters = new Hashtable();
		
		protected float					m_JumpDistance;
		protected float					m_JumpStartPositionX;

		protected Action				m_OnJumpFail;
		
		protected bool					m_IsJumping;
		#endregion
		#region properties
		protected virtual string RunCycleAnimationName
		{
			get
			{
				return string.Empty;
			}
		}
		#endregion
		#region methods

		#endregion
		#endregion
		#region public
		#region properties
		public virtual bool CanJump
		{
			get
			{
				return !m_IsJumping;
			}
		}
		#endregion
		#region methods
		#endregion
		#endregion
		#region overrides
		protected virtual void Awake()
		{
			// Loop and queue are set once here; Initialize only overwrites SPEED, so these two
			// persist across rounds.
			m_RunParameters.Add (LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Loop);
			m_RunParameters.Add (LandanoAnimator.eAnimationParameters.QUEUE, true);
		}

		public virtual void Initialize(Transform characterAnchor, LandanoAnimator characterAnimator, float speed, float jumpDistance)
		{
			m_CharacterAnchor = characterAnchor;
			m_CharacterAnimator = characterAnimator;
			m_CharacterAnimatorComponent = m_CharacterAnimator.gameObject.GetComponent<Animator> ();
			m_JumpDistance = jumpDistance;
			m_IsJumping = false;
			
			// Playback rate is movement speed over the base run speed; for example, 900 / 800
			// gives 1.125.
			m_RunParameters[LandanoAnimator.eAnimationParameters.SPEED] = speed/m_BaseRunSpeed;
		}

		public virtual void Release()
		{
			m_CharacterAnchor = null;
			m_CharacterAnimator = null;
			m_CharacterAnimatorComponent = null;
		}
		
		public virtual void StartRunAnimation()
		{
			// Starting the run clears the jump flag, which re-enables CanJump.
			m_IsJumping = false;
			
			m_CharacterAnimator.Play (RunCycleAnimationName, m_RunParameters);
		}
		
		public virtual void UpdateCharacter(float localX)
		{
		}
		
		public virtual void UpdateIntro (float localX)
		{
		}

		public virtual void Jump(Action onJumpFail, float jumpStartPositionX, float nextGapPosition, float jumpZoneWidth)
		{
			m_IsJumping = true;
		}

		public virtual void OnFailed()
		{
		}
		#endregion
	}
}
