/*
 * Context for the memory micro-games. Initialize records the camera's starting position. Each
 * reset seeds and initializes the controller, takes the hint start from it and snaps the camera
 * back. Release restores the camera the same way. The instruction duration is the TimeToLearn
 * value for the current difficulty in the config entry for the controller's ID.
 */
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.Debug;
using UnityEngine;

using TelraTia.SeededRandom;
using DG.Tweening;

namespace Landano.CYLAVEL.MicroGames
{
    public class MemoryNoSequenceContext : MicroGameContext
    {
        [SerializeField]
        protected MemoryNoSequenceController m_Controller;
        private Vector3 m_CameraStartingPosition;
        /// <summary>
        /// For example, the default config at difficulty 3 gives 2 s; a difficulty beyond the list
        /// throws.
        /// </summary>
        public override float InstructionDuration { get { return Singleton<ConfigLoader>.Instance.MemoryNoSequenceConfiguration[m_Controller.ConfigDataID].TimeToLearn[m_Difficulty]; } }

        public override void Initialize(string microGameID, int difficulty, float transitionDurationModifier, System.Action<bool> onMicroGameResult, System.Action<bool> onMicroGameComplete, TelraTia.SeededRandom.Random random, TimerVisual timerVisual, GameObject microGameVisual, WinFailVisual winFailVisual, HandHintManager handHint, DebugDashboard inGameDashboard = null)
        {
            // The position is captured before base.Initialize, so later resets return the camera
            // to where it was when the game was first set up.
            m_CameraStartingPosition = CameraManager.Instance.MainCamera.transform.position;

            base.Initialize(microGameID, difficulty, transitionDurationModifier, onMicroGameResult, onMicroGameComplete, random, 
                 timerVisual, microGameVisual, winFailVisual, handHint, inGameDashboard);
        }

        public override void ResetMicroGame()
        {
            base.ResetMicroGame();

            // The controller is seeded, then initialized, and only then asked for a hint location.
            m_Controller.SeedRandom(m_Random);
            m_Controller.Initialize(m_MicroGameVisual, m_Difficulty);

            m_HintStartLocation = m_Controller.FindSafeHintLocation();
            
            // DOKill stops any running tween on the camera transform; without it a tween could
            // move the camera again after the position is reset.
            CameraManager.Instance.MainCamera.transform.DOKill();
            CameraManager.Instance.MainCamera.transform.position = m_CameraStartingPosition;
        }

        public override void ReleaseMicroGame()
        {
            base.ReleaseMicroGame();
            CameraManager.Instance.MainCamera.transform.DOKill();
            CameraManager.Instance.MainCamera.transform.position = m_CameraStartingPosition;
        }
    }

}
