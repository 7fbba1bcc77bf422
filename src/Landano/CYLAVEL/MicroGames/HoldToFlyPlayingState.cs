/*
 * Play state whose duration comes from three sources in order. First is an override the controller
 * sets through OverrideStateTimer; then the config's per-difficulty entry when a context exists;
 * otherwise the base duration. OnBegin starts the context's hand hint. OnFail, OnSuccess and
 * StopHint forward to the base class and context, so the controller can end the state or hide the
 * hint.
 */
using Landano.CYLAVEL.Common;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    /// <summary>
    /// Play state for HoldToFlyMicroGame
    /// </summary>
    public class HoldToFlyPlayingState : MicroGamePlayState
    {
        /// <summary>
        /// This property can be used to override the name of this microgame to load the configs
        /// </summary>
        protected virtual string MicroGameConfigKey
        {
            get { return eMicroGameName.EscapeTheVent.ToString(); }
        }

        /// <summary>
        /// -1 means no override; only a positive value takes precedence, so zero falls through to
        /// the config.
        /// </summary>
        protected float m_OverrideStateDuration = -1f;

        protected override float StateDuration
        {
            get
            {
                if( m_OverrideStateDuration > 0 )
                {
                    return m_OverrideStateDuration;
                }
                if ( m_MicroGameContext != null )
                {
                    // The context must be a HoldToFlyContext for Difficulty to be read; the
                    // difficulty is clamped to the StateDuration list, as the controller does.
                    HoldToFlyContext context = m_MicroGameContext as HoldToFlyContext;
                    return ConfigLoader.Instance.HoldToFlyConfig[MicroGameConfigKey].StateDuration[Mathf.Clamp( context.Difficulty, 0, ConfigLoader.Instance.HoldToFlyConfig[MicroGameConfigKey].StateDuration.Count - 1 )];
                }

                return base.StateDuration;
            }
        }

        public override void OnBegin()
        {
            base.OnBegin();
            
            HoldToFlyContext context = m_MicroGameContext as HoldToFlyContext;

            context.StartHandHint();
        }

        public void OverrideStateTimer( float duration )
        {
            m_OverrideStateDuration = duration;
            // The override is stored before StateDuration is read, so the restarted timer starts
            // from the new duration.
            m_StateTimer.Reset();
            m_StateTimer.StartTime = StateDuration;
        }

        public void OnFail()
        {
            OnMicroGameFailed();
        }

        public void OnSuccess()
        {
            OnMicroGameSucceeded();
        }

        public void StopHint()
        {
            m_MicroGameContext.StopHandHint();
        }
    }
}
