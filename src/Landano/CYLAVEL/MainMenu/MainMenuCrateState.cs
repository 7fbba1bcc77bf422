/*
 * Points the player to a crate to open after the drop sequence. It gathers unlocked rooms that
 * have upgrades to reveal and whose crate has already dropped, then either runs a guided
 * first-crate onboarding, scrolls to the preferred crate, or ends at once. OnViewLoaded uses a
 * saved loop counter and a config value to decide whether the affordable-crate announcement plays
 * on this visit, and OnBegin consumes that decision. The crate drop state writes LastDroppedCrate
 * before this state begins, so that room can be shown first. In the onboarding path the state
 * stays active until the player taps the highlighted crate.
 */
using System;
using Bitscape;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.MicroGames;
using UnityEngine;
using BitscapeCollections;
using Landano.CYLAVEL.AnouncementSystem;
using System.Collections.Generic;


namespace Landano.CYLAVEL.MainMenu
{
    /// <summary>
    /// Main menu crate state.
    /// </summary>
    public class MainMenuCrateState : MainMenuState
    {
        private const string NO_CRATE_TO_REVEAL_ERROR_MESSAGE = "We have scrolled to a room but there are no more crates to reveal! This should NOT happen";
        private const string AFFORDABLE_CRATE_PROMPT_NUM_LOOPS_CONFIG_KEY = "AffordableCratePromptNumLoops";

        /// <summary>
        /// Shared with the crate drop state so both zooms match.
        /// </summary>
        public const float ZOOM_TIME = 0.4f;
        public const float ZOOM_AMOUNT = 1.4f;

        [SerializeField]
        private CharacterRoomController[] m_Rooms;
        private List<CharacterRoomController> m_RoomsToReveal = new List<CharacterRoomController>();
        private AnouncementTriggering m_AnouncementTriggering;
        private MainMenuScroller m_MainMenuScroller;
        private RoomUpgradeLevels m_UpgradeLevels;
        private bool m_ShouldShowAnnouncement;
        private Action m_FinishAnnouncement;
        /// <summary>
        /// Written by the crate drop state; SortCharacterReveal can move it to the front, and
        /// OnBegin clears it on every path.
        /// </summary>
        private CharacterRoomController m_LastDroppedCrate;

        public CharacterRoomController LastDroppedCrate { set { m_LastDroppedCrate = value; } }

		public override void OnViewLoaded(Dictionary<string, object> parameters)
		{
			base.OnViewLoaded(parameters);

            m_UpgradeLevels = RoomUpgradeLevels.Instance;
            m_MainMenuScroller = SceneServiceLocator.Instance.GetService<MainMenuScroller>();
            m_AnouncementTriggering = AnouncementTriggering.Instance;

            if (HasAffordableCrate())
            {
                // A value of 0, which is also the default, means the announcement shows on every
                // visit.
                int maxNumLoops = ConfigurationManager.Instance.GetIntValue(AFFORDABLE_CRATE_PROMPT_NUM_LOOPS_CONFIG_KEY, 0);
                if (maxNumLoops != 0)
                {
                    // The saved counter cycles through 0 to maxNumLoops - 1, and the announcement
                    // shows when it is 0. With maxNumLoops = 3: at 0 it shows and the counter
                    // becomes 1; at 1 and 2 it advances only when returning from the game scene;
                    // from 2 it wraps to 0.
                    m_ShouldShowAnnouncement = CYLAVELSaveDataHandler.AffordableCratePromptNumLoops % maxNumLoops == 0;
                    if (m_ShouldShowAnnouncement ||
                        FlowManager.Instance.LastActiveViewKey.CompareTo("GAME_SCENE") == 0)
                    {
                        CYLAVELSaveDataHandler.AffordableCratePromptNumLoops = (CYLAVELSaveDataHandler.AffordableCratePromptNumLoops + 1) % maxNumLoops;
                    }
                }
                else
                {
                    m_ShouldShowAnnouncement = true;
                }
            }
            else
            {
                // With no affordable crate the counter is reset, so the announcement shows at once
                // the next time a crate becomes affordable and the config value is nonzero.
                CYLAVELSaveDataHandler.AffordableCratePromptNumLoops = 0;
            }
		}

        public override void OnViewClosed()
        {
            base.OnViewClosed();

            // These references are dropped on close; OnEnd checks the scroller for null for this
            // reason.
            m_UpgradeLevels = null;
            m_MainMenuScroller = null;
            m_AnouncementTriggering = null;
        }

        public override void OnBegin()
        {
            base.OnBegin();

            GetRoomsToReveal();

            // Check if there is a Crate to Reveal
            if (m_RoomsToReveal.Count > 0)
            {
                // The flag is captured before it is cleared, so the branches below still see this
                // visit's decision.
                bool canShowAnnouncement = m_ShouldShowAnnouncement;
                if(m_ShouldShowAnnouncement)
                {
                    m_ShouldShowAnnouncement = false;
                    m_AnouncementTriggering.NewCrateAvailable();
                }

                // No upgrades unlocked at all means the guided first-crate onboarding runs; input
                // stays off until the scroll ends and is then tied to the crate button.
                if(m_UpgradeLevels.GetTotalNumUpgradesUnlocked() == 0)
                {
                    SortCharacterReveal();
                    m_MainMenuScroller.SetAutoCenterEnable(false);
                    m_MainMenuScroller.SetCallForActionActive(false);
                    TouchManager.Instance.IsHandlingTouches = false;

                    m_RoomsToReveal[0].ScrollToTarget(OnScrolledToFirstOnboardingCrate, zoom: true, isOnboardingFirstCrate: true);
                }
                else if(canShowAnnouncement)
                {
                    // In the announcement case the view scrolls to the preferred crate without
                    // zoom and the state ends at once, without waiting for the scroll.
                    SortCharacterReveal();
                    m_RoomsToReveal[0].ScrollToTarget(null, zoom: false, isOnboardingFirstCrate: false);
                    m_RoomsToReveal.Clear();
                    m_IsDone = true;
                }
                else
                {
                    m_RoomsToReveal.Clear();
                    m_IsDone = true;
                }
            }
            else
            { 
                m_IsDone = true;
            }

            // Cleared on every path, so a dropped-crate hint lasts for one OnBegin only.
            m_LastDroppedCrate = null;
        }

        public override void OnEnd()
        {
            base.OnEnd();

            if (m_MainMenuScroller != null)
            { 
                m_MainMenuScroller.SetAutoCenterEnable(true);
                m_MainMenuScroller.SetCallForActionActive(true);
            }
        }

        public override string GetNextStateId()
        {
            return (string)eMainMenuStateId.MAINMENU_INTERACTIVE_STATE;
        }

        private void SortCharacterReveal()
        {
            // Cheapest next upgrade comes first: costs of 500, 120 and 300 sort to 120, 300, 500.
            m_RoomsToReveal.Sort((x, y) => m_UpgradeLevels.GetNextUpgradeCost(x.Character).CompareTo(m_UpgradeLevels.GetNextUpgradeCost(y.Character)));

            // The last dropped crate moves to the front if it is still revealable; otherwise the
            // BAT_GIRL room does, if present; otherwise the cost order stands.
            if(m_LastDroppedCrate != null && 
                m_RoomsToReveal.Contains(m_LastDroppedCrate))
            {
                m_RoomsToReveal.Remove(m_LastDroppedCrate);
                m_RoomsToReveal.Insert(0, m_LastDroppedCrate);
                m_LastDroppedCrate = null;
            }
            else
            {
                 var batGirlRoom = m_RoomsToReveal.Find((x) => x.Character == eCharacterName.BAT_GIRL);
                 if(batGirlRoom != null)
                 {
                     m_RoomsToReveal.Remove(batGirlRoom);
                     m_RoomsToReveal.Insert(0, batGirlRoom);
                 }
            }
        }

        private void GetRoomsToReveal()
        {
            m_RoomsToReveal.Clear();
            for(int i = 0; i < m_Rooms.Length; i++)
            {
                // Rooms whose crate has not dropped yet are left out and are handled by the crate
                // drop state instead.
                if (m_UpgradeLevels.HasUpgradesToReveal(m_Rooms[i].Character) &&
                    CharacterPackManager.Instance.IsCharacterUnlocked(m_Rooms[i].Character) &&
                    !RoomUpgradeLevels.HasCrateToDrop(m_Rooms[i].Character))
                {
                    m_RoomsToReveal.Add(m_Rooms[i]);
                }
            }
        }

        private bool HasAffordableCrate()
        {
            for(int i = 0; i < m_Rooms.Length; i++)
            {
                // Unlike GetRoomsToReveal, this ignores whether the crate has dropped, so a
                // pending crate still counts as affordable.
                if (m_UpgradeLevels.HasUpgradesToReveal(m_Rooms[i].Character) &&
                    CharacterPackManager.Instance.IsCharacterUnlocked(m_Rooms[i].Character))
                {
                    return true;
                }
            }
            return false;
        }

        private void OnScrolledToFirstOnboardingCrate()
        {
            TouchManager.Instance.IsHandlingTouches = true;
            // Touch input returns, with the first crate's handler added to the allowable touches;
            // OnFirstOnboardingCrateTapped removes it again.
            TouchManager.Instance.AddToAllowableTouches(m_RoomsToReveal[0].CrateButton.TouchHandler);
            m_RoomsToReveal[0].CrateButton.ButtonFiredResponse += OnFirstOnboardingCrateTapped;
        }

        private void OnFirstOnboardingCrateTapped()
        {
            // The handler and allowed touch are removed before anything else, so a second tap does
            // nothing here.
            m_RoomsToReveal[0].CrateButton.ButtonFiredResponse -= OnFirstOnboardingCrateTapped;
            TouchManager.Instance.RemoveFromAllowableTouches(m_RoomsToReveal[0].CrateButton.TouchHandler);

            // This restores what the onboarding branch of OnBegin turned off, since OnEnd may run
            // after the scroller reference is gone.
            m_MainMenuScroller.SetCallForActionActive(true);
            m_MainMenuScroller.SetAutoCenterEnable(true);
            m_RoomsToReveal.Clear();
            m_IsDone = true;
        }
    }
}
