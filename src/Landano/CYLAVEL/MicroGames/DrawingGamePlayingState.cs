/*
 * Play state for the drawing game. It reads its duration from config by difficulty and exposes
 * OnFail and OnSuccess for the controller to call. When the game fails, it also raises m_OnFail,
 * which the controller subscribes to so that it can disable its canvas.
 */
using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Configurations;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class DrawingGamePlayingState : MicroGamePlayState
    {
        public System.Action m_OnFail;

        [SerializeField] protected DrawingGameController m_Controller;

        protected override float StateDuration
        {
            get
            {
                // The context is cast to DrawingGameContext, so any other context type would make
                // the cast return null and the context read would throw.
                if (null != m_MicroGameContext)
                {
                    DrawingGameContext context = m_MicroGameContext as DrawingGameContext;
                    int difficulty = context.Difficulty;
                    List<float> durationConfigs = Singleton<ConfigLoader>.Instance.DrawingGameConfig[context.MicroGameConfigKey].StateDuration;
                    // Difficulty is clamped to the list, so with three durations a difficulty of 5
                    // uses index 2 and -1 uses index 0; the list needs at least one entry.
                    return durationConfigs[Mathf.Clamp(difficulty, 0, durationConfigs.Count - 1)];
                }

                return base.StateDuration;
            }
        }

        public override void OnBegin()
        {
            base.OnBegin();
            m_Controller.OnBegin();
        }

        public void OnFail()
        {
            OnMicroGameFailed();
        }

        public void OnSuccess()
        {
            OnMicroGameSucceeded();
        }

        protected override void OnMicroGameFailed()
        {
            // The base failure handling runs before the controller is notified.
            base.OnMicroGameFailed();

            if (m_OnFail != null)
            {
                m_OnFail();
            }
        }
    }
} 
