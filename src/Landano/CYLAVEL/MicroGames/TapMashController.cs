/*
 * Base for tap-mash micro games. It counts taps through a tap input and calls a success callback
 * once, after the required taps are in. Initialize reads the duration and tap count for the
 * subclass's ConfigKey and derives a per-tap interval. StartRun enables input and sets the tap
 * target. The play state calls UpdateProgress each update with the timer's ratio and elapsed time.
 * Subclasses supply the key, the visual progress and the reaction to each tap.
 */
using System;


using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;

using TelraTia;
using TelraTia.EventSystem;
using TelraTia.SeededRandom;

using UnityEngine;

using Random = TelraTia.SeededRandom.Random;

namespace Landano.CYLAVEL.MicroGames
{
	public abstract class TapMashController : MonoBehaviour, ISeed
	{
		#region constants and enums
		#endregion
		
		#region serialized Unity Inspector fields
		[SerializeField]
		protected TapTouchController		m_TapInput;
		#endregion
		
		#region public
		#region methods
		#endregion
		#endregion
		
		#region private and protected
		#region fields
		protected bool						m_IsHandlingTouches = false;

		protected AssetVisual				m_MicroGameVisual;
		
		protected Random					m_Random;
		
		protected int						m_DifficultyIndex;
		
		protected Action					m_OnSuccess;

		protected float						m_TapLerpTime;
		
		protected float						m_LastTapTime;
		protected float						m_LastElapsedTime;
		
		protected MicroGameContext			m_Context;
		#endregion

		#region properties
		public abstract string ConfigKey { get; }
		#endregion
		#region methods
		protected virtual void Awake()
		{
			// The private two-argument OnTapped is the input handler; it filters taps and then
			// calls the subclass's parameterless hook.
			m_TapInput.OnTapped += OnTapped;
		}
		
		protected abstract void UpdateVisualProgress();
		
		protected abstract void OnTapped();
		#endregion
		#endregion
		
		#region overrides
		public virtual void Initialize(
			MicroGameContext				context,
			AssetVisual						microGameVisual,
			Random							random,
			int								difficultyIndex,
			Action							onSuccess
		)
		{
			m_Context = context;
			m_MicroGameVisual = microGameVisual;
			SeedRandom(random);

			m_DifficultyIndex = difficultyIndex;

			m_OnSuccess = onSuccess;
			
			m_IsHandlingTouches = false;
			m_LastTapTime = -1;
			m_LastElapsedTime = 0;
			
	        TapMashConfig config = Singleton<ConfigLoader>.Instance.TapMashConfig;
	        
	        float stateDuration = config.GetStateDuration (m_DifficultyIndex, ConfigKey);
	        
	        int taps = config.GetNumTaps (m_DifficultyIndex, ConfigKey);
	        
	        // Interval per tap; for example, 6 s over 50 taps gives 0.12 s.
	        float lerpTime = stateDuration/taps;
	        
	        m_TapLerpTime = lerpTime;
		}
		
		public virtual void Release()
		{
			m_MicroGameVisual = null;
			m_OnSuccess = null;
		}
		
		public virtual void StartRun()
		{
			m_IsHandlingTouches = true;
			
			m_TapInput.ResetTapsTracking();
			m_TapInput.RequiredTapsToComplete = Singleton<ConfigLoader>.Instance.TapMashConfig.GetNumTaps (m_DifficultyIndex, ConfigKey);
		}
		
		public virtual void OnFailed()
		{
			m_IsHandlingTouches = false;
		}
		
		public void SeedRandom(Random random)
		{
			if(m_Random == null)
			{
				m_Random = random.GetRandomInstance (this);
			}
		}
		
		public int GetSeedOffset()
		{
			return 0;
		}
		
		public virtual void UpdateProgress(float timeRatio, float elapsedTime)
		{
			m_LastElapsedTime = elapsedTime;
			
			UpdateVisualProgress ();
			
			if(m_TapInput.CompletionRatio >= 1)
			{
				// With all taps in, success waits until time is up or one interval has passed
				// since the last tap. For example, a final tap at 3.00 s with a 0.12 s interval
				// succeeds at 3.12 s.
				if(timeRatio >= 1 || elapsedTime >= m_LastTapTime + m_TapLerpTime)
				{
					OnSucceeded ();
				}
			}
		}
		
		protected virtual void OnSucceeded()
		{
			if (m_OnSuccess != null)
			{
				// The callback is cleared before it is invoked, so repeated UpdateProgress calls
				// cannot fire success twice.
				var localCopy = m_OnSuccess;
				m_OnSuccess = null;
				localCopy();
			}
		}

		private void OnTapped(TouchEvent evt, Vector2 worldPosition)
		{
			if (!m_IsHandlingTouches)
				return;
			
			m_Context.StopHandHint ();

			// Tap time is stored in state-timer seconds from the last UpdateProgress, which keeps
			// it comparable with elapsedTime there.
			m_LastTapTime = m_LastElapsedTime;
			
			// Once input reports completion, further taps are ignored.
			if(m_TapInput.CompletionRatio >= 1)
			{
				m_IsHandlingTouches = false;
			}
			
			OnTapped ();
		}
		#endregion
	}
}
