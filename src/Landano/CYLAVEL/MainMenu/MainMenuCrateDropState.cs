/*
 * Plays the crate-drop sequence when the main menu is entered. For each unlocked character with a
 * pending crate, the scroller eases to that room's crate, the camera zooms in and the room's drop
 * animation runs, one room at a time from left to right. OnBegin decides whether to run at all and
 * builds the queue. ScrollToCrate, OnScrolledToCrate and OnCrateDropComplete then chain through
 * scroller and room callbacks, always working on the head of m_RoomsToReveal until it is empty.
 * ReleaseState restores the scroller, zoom and touch input, and GetNextStateId either hands the
 * last dropped room to the crate state or routes to the comic reveal after a purchase.
 */
using System;
using System.Collections.Generic;
using Bitscape;
using UnityEngine;
using BitscapeCollections;
using Landano.CYLAVEL.MicroGames;
using Landano.CYLAVEL.Common;
using UnityEngine.Playables;
using Landano;
using Bitscape.MetaGame;
using DG.Tweening;


namespace Landano.CYLAVEL.MainMenu
{
    /// <summary>
    /// Main menu crate drop state.
    /// </summary>
    public class MainMenuCrateDropState : MainMenuState
    {
        /// <summary>
        /// Save key for a flag that forces the drop sequence on the next main menu visit; OnBegin
        /// reads it with a default of false and clears it once the sequence is allowed to run.
        /// </summary>
        public const string DROP_CRATES_ON_NEXT_MAIN_MENU_VISIT = "DROP_CRATES_ON_NEXT_MAIN_MENU_VISIT";
        public const string GAME_SCENE_VIEW_KEY = "GAME_SCENE";
        private const string INTRO_VIEW_KEY = "NATIVE_MOVIE_PLAYER";

        private const Ease SCROLL_TO_CRATE_EASE_TYPE = Ease.InOutCirc;
        private const float SCROLL_TO_CRATE_DURATION = 1f;

        [SerializeField]
        private List<CharacterRoomController> m_Rooms;

        /// <summary>
        /// Queue of rooms still to drop, sorted by crate x position; index 0 is the room currently
        /// being scrolled to or dropping.
        /// </summary>
        private List<CharacterRoomController> m_RoomsToReveal = new List<CharacterRoomController>();

        private MainMenuScroller m_MainMenuScroller;

        private CameraZoomController m_CameraZoomController;

        private bool m_HasJustPurchasedCharacter;

        /// <summary>
        /// Set once the sequence has started; after that, without a purchase or the save flag,
        /// every later OnBegin finishes at once.
        /// </summary>
        private bool m_HasEnteredScene;

        /// <summary>
        /// Set only when the final queued room finishes dropping, then passed to the crate state by
        /// GetNextStateId.
        /// </summary>
        private CharacterRoomController m_LastDroppedCrate;

        // Properties

        public bool HasJustPurchasedCharacter { set { m_HasJustPurchasedCharacter = value; } }

        // Methods

        public override void OnBegin()
        {
            base.OnBegin();

            m_LastDroppedCrate = null;
            bool dropCratesOnNextMainMenuVisit = SaveManager.Instance.Load(DROP_CRATES_ON_NEXT_MAIN_MENU_VISIT, defaultValue: false);
            if (!m_HasJustPurchasedCharacter && 
                !dropCratesOnNextMainMenuVisit)
            {
                string lastActiveView = FlowManager.Instance.LastActiveViewKey;
                // Without a purchase or the save flag, the drop runs only on the first entry and
                // only when arriving from the game scene or the intro view; arriving from any
                // other view sets m_IsDone and exits.
                if (m_HasEnteredScene || (lastActiveView.CompareTo(GAME_SCENE_VIEW_KEY) != 0 &&
                    lastActiveView.CompareTo(INTRO_VIEW_KEY) != 0))
                {
                    m_IsDone = true;
                    return;
                }
            }

            // The flag is cleared before the queue is built, so it triggers a single visit even
            // when no room turns out to have a crate.
            SaveManager.Instance.Save(DROP_CRATES_ON_NEXT_MAIN_MENU_VISIT, false);
            m_HasEnteredScene = true;
            m_RoomsToReveal.Clear();
            eCharacterName[] charNames = (eCharacterName[])Enum.GetValues(typeof(eCharacterName));
            for (int i = 0; i < charNames.Length; ++i)
            {
                if (RoomUpgradeLevels.HasCrateToDrop(charNames[i]) && 
                    CharacterPackManager.Instance.IsCharacterUnlocked(charNames[i]))
                { 
                    // Each enum value is matched to its room through the serialized m_Rooms list.
                    m_RoomsToReveal.Add(m_Rooms.Find(x => x.Character == charNames[i]));
                }
            }
            // With no pending crates the state finishes at once and clears the purchase flag, so
            // GetNextStateId goes to the crate state rather than the comic reveal.
            if (m_RoomsToReveal.Count == 0)
            {
                m_IsDone = true;
                m_HasJustPurchasedCharacter = false;
                return;
            }
            // Left to right by crate x: crates at x = 300, -200 and 50 drop in the order -200, 50,
            // 300.
            m_RoomsToReveal.Sort((x, y) => x.CratePosition.x.CompareTo(y.CratePosition.x));

            m_MainMenuScroller = SceneServiceLocator.Instance.GetService<MainMenuScroller>();
            m_CameraZoomController = SceneServiceLocator.Instance.GetService<CameraZoomController>();

            // Auto-centering, call-for-action and touch input are turned off and the UI is hidden,
            // so the player can't scroll away mid-sequence; ReleaseState turns them back on.
            m_MainMenuScroller.SetAutoCenterEnable(false);
            m_MainMenuScroller.SetCallForActionActive(false);
            m_MainMenuScroller.SetClampedSlicesActive(true);
            TouchManager.Instance.IsHandlingTouches = false;
            m_MainMenuContext.HideUI();

            ScrollToCrate();

            // HasDroppedCrate runs for every queued room as soon as the first scroll starts, not
            // after each room's animation.
            for (int i = 0; i < m_RoomsToReveal.Count; i++)
            {
                var characterName = m_RoomsToReveal[i].Character;

                RoomUpgradeLevels.HasDroppedCrate(characterName);
            }

            // State bubbles stay hidden for the whole sequence; OnEnd shows them on every room
            // again.
            for(int i = 0; i < m_Rooms.Count; i++)
            {
                m_Rooms[i].HideStateBubble();
            }
        }

        public override void OnEnd()
        {
            base.OnEnd();

            for (int i = 0; i < m_Rooms.Count; i++)
            {
                m_Rooms[i].ShowStateBubble();
            }
        }

        public override string GetNextStateId()
        {
            // A purchase routes to the comic reveal and resets the flag; in that case the last
            // dropped crate is not passed on, and the next OnBegin clears it.
            if (m_HasJustPurchasedCharacter)
            {
                m_HasJustPurchasedCharacter = false;
                return (string)eMainMenuStateId.MAINMENU_COMIC_CHARACTER_REVEAL_STATE;
            }

            ((MainMenuCrateState)m_MainMenuContext.GetState((string)eMainMenuStateId.MAINMENU_CRATE_STATE)).LastDroppedCrate = m_LastDroppedCrate;
            m_LastDroppedCrate = null;

            return (string)eMainMenuStateId.MAINMENU_CRATE_STATE;
        }

        private void ScrollToCrate()
        {
            // Removing before adding leaves exactly one subscription, however many rooms are
            // queued.
            m_MainMenuScroller.OnScrollDone -= OnScrolledToCrate;
            m_MainMenuScroller.OnScrollDone += OnScrolledToCrate;
            m_MainMenuScroller.DoEasedScroll(m_RoomsToReveal[0].CratePosition, SCROLL_TO_CRATE_EASE_TYPE, SCROLL_TO_CRATE_DURATION, Space.World);
            // The zoom uses the crate state's constants, so both states zoom the same way.
            m_CameraZoomController.ZoomToY(m_RoomsToReveal[0].CratePosition.y, MainMenuCrateState.ZOOM_TIME, MainMenuCrateState.ZOOM_AMOUNT);
        }

        private void OnScrolledToCrate(int index)
        {
            // Unsubscribing here stops later scrolls made by other code from starting another
            // drop.
            m_MainMenuScroller.OnScrollDone -= OnScrolledToCrate;
            m_RoomsToReveal[0].OnCrateRevealSequenceComplete += OnCrateDropComplete;
            m_RoomsToReveal[0].StartCrateDrop();
        }

        private void OnCrateDropComplete()
        {
            m_RoomsToReveal[0].OnCrateRevealSequenceComplete -= OnCrateDropComplete;

            // The room is remembered before removal, and only when it is the last one in the
            // queue.
            if (m_RoomsToReveal.Count == 1)
            {
                m_LastDroppedCrate = m_RoomsToReveal[0];
            }

            m_RoomsToReveal.RemoveAt(0);

            if (m_RoomsToReveal.Count > 0)
            {
                ScrollToCrate();
            }
            else
            {
                ReleaseState();
            }
        }

        private void ReleaseState()
        {
            m_MainMenuScroller.SetAutoCenterEnable(true);
            m_MainMenuScroller.SetCallForActionActive(true);
            m_MainMenuScroller.SetClampedSlicesActive(false);
            // Recentering follows the re-enabled auto-centering, so the view settles on a slice
            // after the zoomed scroll.
            m_MainMenuScroller.ForceRecenter();
            m_MainMenuScroller = null;

            m_CameraZoomController.UnZoom(MainMenuCrateState.ZOOM_TIME);
            m_CameraZoomController = null;

            EndState();
        }

        private void EndState()
        {
            TouchManager.Instance.IsHandlingTouches = true;
            // Touch input comes back in the same step that marks the state done.
            m_IsDone = true;
        }
    }
}
