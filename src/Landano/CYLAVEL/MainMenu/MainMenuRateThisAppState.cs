/*
 * After a return from the game scene, asks the rate-this-app manager to trigger its popup, waiting
 * through per-frame update callbacks until the flow manager is no longer busy. The state marks
 * itself done at once in every case, so the popup attempt can outlive it, and the next state is
 * advertisements.
 */
using UnityEngine;
using Landano.CYLAVEL.Common;

namespace Landano.CYLAVEL.MainMenu
{    
    /// <summary>
    /// Main menu rate this app state.
    /// </summary>
    public class MainMenuRateThisAppState : MainMenuState
	{
        private const string GAME_SCENE_VIEW_KEY = "GAME_SCENE";
        private const string INTRO_VIEW_KEY = "NATIVE_MOVIE_PLAYER";

        public override void OnBegin()
        {
            base.OnBegin();

            string lastActiveView = SingletonComponent<FlowManager>.Instance.LastActiveViewKey;
            if (lastActiveView.CompareTo(GAME_SCENE_VIEW_KEY) == 0)
            {
                if (!SingletonComponent<FlowManager>.Instance.IsBusy)
                {
                    ShowRTA();
                }
                else
                {
                    // Polls every update until the flow is idle; AttemptToShowRTA unsubscribes
                    // itself after its single attempt.
                    UpdateRunner.UpdateCallback += AttemptToShowRTA;
                }
            }
            IsDone = true;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribes on destroy in case the flow never went idle while the state existed.
            UpdateRunner.UpdateCallback -= AttemptToShowRTA;
        }

        public override string GetNextStateId()
        {
            return (string)eMainMenuStateId.MAINMENU_ADVERTISEMENTS_STATE;
        }

        private void AttemptToShowRTA()
        {
            if (!SingletonComponent<FlowManager>.Instance.IsBusy)
            {
                ShowRTA();
                UpdateRunner.UpdateCallback -= AttemptToShowRTA;
            }
        }

        private void ShowRTA()
        {
            // The result of TriggerPopup only decides whether the log line is written.
            if(SingletonComponent<RateThisAppManager>.Instance.TriggerPopup())
            { 
                DCDebudge.Log("Showing Rate This App!");
            }
        }
    }
}
