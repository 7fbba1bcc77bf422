/*
 * Opens the game scene view only after the run context has finished setting up. OnViewLoaded
 * starts the in-game music, takes the transition and the selector from the parameters, and
 * initializes the run with the configured starting lives. OpenView only stores its parameters, and
 * OnGameRunInitialized later passes them to the base OpenView. Once the view is open, the run
 * starts, and closing the view releases the scene service locator.
 */
using System.Collections.Generic;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.ComicBookSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using UnityEngine;

namespace Landano.CYLAVEL.GameScene
{
    public class GameSceneView : View
    {
        private const string IN_GAME_MUSIC_EVENT_KEY = "IG_MUSIC_REGULAR_NORMAL_SPEED_EVENT";

        [SerializeField]
        private GameRunContext m_GameRunContext;

        private Dictionary<string, object> m_CachedParameters;

        public override void OnViewLoaded(Dictionary<string, object> parameters)
        {
            base.OnViewLoaded(parameters);

            GameEventDispatcher.DispatchEvent(new MusicAudioEvent { Key = IN_GAME_MUSIC_EVENT_KEY });
            // If a key is missing, the indexer throws, and the cast throws if the value is of
            // another type.
            FullScreenTransition fullScreenTransition = (FullScreenTransition)parameters["FULL_SCREEN_TRANSITION"];
            MicroGameSelector microGameSelector = (MicroGameSelector)parameters["MICRO_GAME_SELECTOR"];
            
            m_GameRunContext.Initialize(microGameSelector, fullScreenTransition, 
                Singleton<ConfigLoader>.Instance.GameRunConfig.StartingLives,
                OnGameRunInitialized);
        }

        /// <summary>
        /// The base open is not called here; it runs later from OnGameRunInitialized, so the view
        /// cannot open before the run context is ready.
        /// </summary>
        public override void OpenView(Dictionary<string, object> parameters)
        {
            m_CachedParameters = parameters;
        }

        protected override void OnViewOpened()
        {
            base.OnViewOpened();

            m_GameRunContext.StartRun();
        }

        protected override void OnViewClosed()
        {
            base.OnViewClosed();

            SceneServiceLocator.Release();
        }

        #region Internals

        private void OnGameRunInitialized()
        {
            // The field is cleared before the base call, so the parameters are not kept after the
            // deferred open.
            Dictionary<string, object> cachedParams = m_CachedParameters;
            m_CachedParameters = null;
            base.OpenView(cachedParams);
        }

        #endregion
    }
}
