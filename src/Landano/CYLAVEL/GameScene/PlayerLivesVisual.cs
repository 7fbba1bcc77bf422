/*
 * Shows the player's lives as heart sprites and plays a break effect when lives are lost.
 * Initialize applies the director timeline's state at time 0, stops the timer and scales every
 * heart to zero. SetNumHearts activates the first N hearts and hides the rest. PlayHeartAnimation
 * moves a single shared animator onto active hearts, starting from the last, and starts a timer
 * that Update ticks. When the timer ends, it fires the heart particles 0.35 seconds after the
 * break starts.
 */
using TelraTia.LandanoAnimations;
using UnityEngine;
using UnityEngine.Playables;

namespace Landano.CYLAVEL.GameScene
{
    public class PlayerLivesVisual : MonoBehaviour
    {
	    #region Constants
	    
	    /// <summary>
	    /// Delay in seconds between the start of the break animation and the particle burst.
	    /// </summary>
	    private const float HEART_BREAK_ANIAMTION_TIMING = 0.35f;

        private const string IDLE_ANIMATION_NAME = "Idle";
        private const string LOSE_HEART_ANIMATION_NAME = "Broken";
        private const string GAIN_HEART_ANIMATION_NAME = "Idle";

	    #endregion

        [SerializeField]
        private LandanoAnimator m_HeartAnimation;
        [SerializeField]
        private LandanoSprite[] m_Hearts;
        [SerializeField]
        private ParticleSystem m_HeartParticles;
        [SerializeField]
        private PlayableDirector m_Director;

        private Timer m_Timer = new Timer(0f, false);

        #region Monobehaviour

        void Update()
        {
            if (m_Timer != null)
            {
                m_Timer.Update();
            }
        }

        #endregion

        #region External Functions

        /// <summary>
        /// Play, then setting time to 0 and Evaluate, applies the timeline's state at its start
        /// before it is stopped.
        /// </summary>
        public void Initialize()
        {
            m_Director.Play();
            m_Director.time = 0.0;
            m_Director.Evaluate();
            m_Director.Stop();

            m_Timer.Stop();
            foreach (LandanoSprite heart in m_Hearts)
            {
                heart.transform.localScale = Vector3.zero;
            }
        }

        /// <summary>
        /// Hearts are shown by index, so with 5 hearts and numHearts 3, hearts 0 to 2 are active
        /// and 3 and 4 are hidden.
        /// </summary>
        public void SetNumHearts(int numHearts)
        {
            for (int heart = 0; heart < m_Hearts.Length; heart++)
            {
                if (heart < numHearts)
                {
                    m_Hearts[heart].gameObject.SetActive(true);
                }
                else
                {
                    m_Hearts[heart].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Only losses animate; a positive deltaLives falls through and does nothing.
        /// </summary>
        public void PlayHeartAnimation(int deltaLives, float duration)
        {
            if (deltaLives == 0)
            {
                return;
            }

            if (deltaLives < 0)
            {
                if (m_Director != null)
                {
                    m_Director.Play();
                }

                // The speed is scaled so the clip fills the given duration. For example, a 0.7
                // second clip with a duration of 0.35 gives a speed of 2, and a duration of 0 or
                // less keeps the speed at 1.
                float speed = duration <= 0f ? 1f : m_HeartAnimation.GetAnimationClipLength(LOSE_HEART_ANIMATION_NAME) / duration;

                // Walks from the last heart back to the first, and each active heart brings
                // deltaLives one step toward 0. The animator and timer are shared, so each pass
                // moves the same animator and restarts the timer.
                for (int heart = m_Hearts.Length - 1; heart >= 0 && deltaLives != 0; heart--)
                {
                    if (m_Hearts[heart].gameObject.activeSelf)
                    {
                        m_HeartAnimation.transform.position = m_Hearts[heart].transform.position;
                        m_HeartAnimation.gameObject.SetActive(true);
                        m_HeartAnimation.Play(LOSE_HEART_ANIMATION_NAME);
                        m_HeartAnimation.Speed = speed;
                        deltaLives++;
                        m_Timer.m_OnDone = PlayHeartParticles;
                        m_Timer.Start(HEART_BREAK_ANIAMTION_TIMING);
                    }
                }
            }
        }

        #endregion

        #region Helper Functions

        private void PlayHeartParticles()
        {
            if (m_HeartParticles != null)
            {
                m_HeartParticles.Play();
            }
        }

        #endregion
    }
}
