namespace Landano.CYLAVEL.MainMenu
{
    using System.Collections.Generic;
    using Landano.CYLAVEL.AudioSystem;
    using Landano.CYLAVEL.Common;
    using Landano.CYLAVEL.GameEvents;
    using Landano.CYLAVEL.MicroGames;
    using DG.Tweening;
    using UnityEngine;

    /// <summary>
    /// Class that handles the costume selector UI for characters.
    /// </summary>
    public class CostumeUILayout : MonoBehaviour
    {
        #region Private Constants

        /// <summary>
        /// Game event handling showing the costume UI.
        /// </summary>
        private const string ON_COSTUME_UI_SHOW = "ON_COSTUME_UI_SHOW";

        /// <summary>
        /// Game event handling locked costume being tapped.
        /// </summary>
        private const string ON_LOCKED_COSTUME_TAPPED = "ON_LOCKED_COSTUME_TAPPED";

        /// <summary>
        /// Key for the selected sprite.
        /// </summary>
        private const string SELECTED_SPRITE_KEY = "Select";
        /// <summary>
        /// Key for the unselected sprite.
        /// </summary>
        private const string UNSELECTED_SPRITE_KEY = "Unselect";
        /// <summary>
        /// Key for the locked sprite;
        /// </summary>
        private const string LOCKED_SPRITE_KEY = "Locked";

        /// <summary>
        /// Format for where to look for an outfit sprite.
        /// </summary>
        private const string OUTFIT_SPRITE_FORMAT = "{0}{1}_{2}";

        /// <summary>
        /// Audio key for when an outfit is swapped.
        /// </summary>
        private const string OUTFIT_SWAP_AUDIO_KEY = "OUTFIT_CHANGED";

        /// <summary>
        /// The intensity of the punching when a button is tapped.
        /// </summary>
        private const float TAPPED_PUNCH_SCALE = -0.1f;

        /// <summary>
        /// The duration of the punch effect when a button is tapped.
        /// </summary>
        private const float TAPPED_PUNCH_SCALE_DURATION = 0.3f;

        /// <summary>
        /// Duration of the panel show/hide animation.
        /// </summary>
        private const float PANEL_ANIMATION_DURATION = 0.5f;

        /// <summary>
        /// Hidden showing scale.
        /// </summary>
        private readonly Vector3 HIDDEN_SCALE = new Vector3(0, 0, 1);

        /// <summary>
        /// Shader for flcking the wonder woman ftux background.
        /// </summary>
        private const string FLASHING_FTUX_SHADER = "CYLAVEL/OverrideColorLerp";

        /// <summary>
        /// Ratio used in the FTUX shader.
        /// </summary>
        private const string RATIO_PROPERTY = "_Ratio";

        /// <summary>
        /// Color to key used in the FTUX shader.
        /// </summary>
        private const string COLOR_TO_PROPERTY = "_ColorTo";

        /// <summary>
        /// Color to final lerp to in the FTUX background.
        /// </summary>
        private readonly Color FTUX_COLOR_TO = new Color(1, 1, 1, 0);

        /// <summary>
        /// FTUX outfit key.
        /// </summary>
        private const string FTUX_OUTFIT = "Idle_Casual";

        /// <summary>
        /// Character to sprite asset mapping.
        /// </summary>
        private readonly Dictionary<eCharacterName, string> CHARACTER_TO_ASSET_NAME = new Dictionary<eCharacterName, string>()
        {
            { eCharacterName.BAT_GIRL, "Batgirl" },
            { eCharacterName.BUMBLEBEE, "BumbleBee" },
            { eCharacterName.GREEN_LANTERN, "GreenLantern" },
            { eCharacterName.SUPER_GIRL, "SuperGirl" },
            { eCharacterName.WONDER_WOMAN, "WonderWoman" },
            { eCharacterName.ZATANNA, "Zatanna" }
        };

        /// <summary>
        /// Sprite key for the outfit number's underlay.
        /// </summary>
        private readonly List<string> SELECTED_UNDERLAY_SPRITES = new List<string>() { "Box_Selected01", "Box_Selected02", "Box_Selected03" };

        /// <summary>
        /// Left number key for outfit sprites.
        /// </summary>
        private const string LEFT_NUMBER = "01";

        /// <summary>
        /// Mid number key for outfit sprites.
        /// </summary>
        private const string MID_NUMBER = "02";

        /// <summary>
        /// Right number key for outfit sprites.
        /// </summary>
        private const string RIGHT_NUMBER = "03";


        #endregion

        #region Public Callbacks and Properties

        /// <summary>
        /// Delegate for when a costume is selected.
        /// </summary>
        public System.Action<string> OnCostumeSelected;

        /// <summary>
        /// Character to show costumes for.
        /// </summary>
        [SerializeField]
        protected eCharacterName m_Character;

        /// <summary>
        /// Button that is fired when the costume menu is supposed to close.
        /// </summary>
        [SerializeField]
        protected UIButton m_CloseButton = null;

        #region Left Outfit

        /// <summary>
        /// Key for the corresponding left costume.
        /// </summary>
        [SerializeField]
        protected string m_LeftCostumeKey;

        /// <summary>
        /// Button for the left costume.
        /// </summary>
        [SerializeField]
        protected UIButton m_LeftButton = null;

        /// <summary>
        /// The left outfit sprite on the outfit selection.
        /// </summary>
        [SerializeField]
        protected LandanoSprite m_OutfitLeftSprite = null;

        #endregion

        #region Mid Outfit

        /// <summary>
        /// Key for the corresponding mid costume.
        /// </summary>
        [SerializeField]
        protected string m_MidCostumeKey;

        /// <summary>
        /// Button for the mid costume.
        /// </summary>
        [SerializeField]
        protected UIButton m_MidButton;

        /// <summary>
        /// The middle outfit sprite on the outfit selection.
        /// </summary>
        [SerializeField]
        protected LandanoSprite m_OutfitMidSprite;

        #endregion

        #region Right Outfit

        /// <summary>
        /// Key for the corresponding right costume.
        /// </summary>
        [SerializeField]
        protected string m_RightCostumeKey;

        /// <summary>
        /// Button for the right costume.
        /// </summary>
        [SerializeField]
        protected UIButton m_RightButton;

        /// <summary>
        /// The right outfit sprite on the outfit selection.
        /// </summary>
        [SerializeField]
        protected LandanoSprite m_OutfitRightSprite;

        #endregion

        /// <summary>
        /// The sprite to swap around the selected costume.
        /// </summary>
        [SerializeField]
        protected LandanoSprite m_SelectionSprite = null;

        #endregion

        #region Ftux

        /// <summary>
        /// Flashing background for the wonder woman ftux.
        /// </summary>
        [Header("FTUX")]
        [SerializeField]
        protected LandanoSprite m_FTUXFlashingBackground = null;

        /// <summary>
        /// Hint location for the original first costume.
        /// </summary>
        [SerializeField]
        protected Transform m_HandHintAnchor = null;

        #endregion

        #region Private Members

        /// <summary>
        /// List of which sprites are locked or not.
        /// </summary>
        private List<bool> m_SpriteUnlockStatus = new List<bool>();

        /// <summary>
        /// Tweener that controls the animation on the panel.
        /// </summary>
        private DG.Tweening.Tweener m_AnimatingTween = null;

        /// <summary>
        /// Tweener that controls the punch on the buttons.
        /// </summary>
        private DG.Tweening.Tweener m_TappedTween = null;

        /// <summary>
        /// Pulse alpha tweener for the FTUX hint.
        /// </summary>
        private DG.Tweening.Tweener m_PulseAlphaTweener = null;

        /// <summary>
        /// Args for showing the swap hint.
        /// </summary>
        private System.Action m_OnShown = null;

        /// <summary>
        /// List of available costumes for this character.
        /// </summary>
        private List<string> m_AvailableCostumes = null;

        /// <summary>
        /// Currently selected costume.
        /// </summary>
        private int m_CurrentlySelected = 0;

        /// <summary>
        /// Open button for the costume ui.
        /// </summary>
        private UIButton m_OpenButton = null;

        /// <summary>
        /// Declares whether or not the costume ui is visible
        /// </summary>
        public static bool m_IsShowingAny = false;

        /// <summary>
        /// Declares whether this instance is visible/hidden
        /// </summary>
        private bool m_IsShowing = false;

        /// <summary>
        /// Declares whether this costume UI can be shown.
        /// (Not shown if you don't have the room upgrade)
        /// </summary>
        private bool m_CanShowUI;

        /// <summary>
        /// Declares whether this component has been intialized or not
        /// </summary>
        private bool m_IsInitialized = false;

        #endregion

        #region Public Properties

        /// <summary>
        /// Get/Set whether or not this CostumeUI can be shown
        /// </summary>
        public bool CanShowUI { set { m_CanShowUI = value; } }

        #endregion

        #region Unity Methods

        /// <summary>
        /// Init the costume UI.
        /// </summary>
        private void Start()
        {
            GameEventDispatcher.AddEventHandler<BaseGameEvent>(HandleEvent);

            // Inactive until needed.
            transform.localScale = HIDDEN_SCALE;
            // The panel starts deactivated at zero X/Y scale, and Show later reactivates it and
            // scales it up to one.
            gameObject.SetActive(false);
            m_IsShowing = false;
        }

        /// <summary>
        /// Destroying the costume panel object.
        /// </summary>
        private void OnDestroy()
        {
            // The show and tap tweens are killed here, but the FTUX pulse tween is only killed by
            // EndFirstOutfitHint.
            GameEventDispatcher.RemoveEventHandler<BaseGameEvent>(HandleEvent);

            if (m_AnimatingTween != null)
            {
                m_AnimatingTween.Kill();
                m_AnimatingTween = null;
            }

            if (m_TappedTween != null)
            {
                m_TappedTween.Kill();
                m_TappedTween = null;
            }

            if (m_LeftButton != null)
            {
                m_LeftButton.ButtonFiredResponse -= OnLeftTapped;
            }

            if (m_MidButton != null)
            {
                m_MidButton.ButtonFiredResponse -= OnMidTapped;
            }

            if (m_RightButton != null)
            {
                m_RightButton.ButtonFiredResponse -= OnRightTapped;
            }

            if (m_CloseButton != null)
            {
                m_CloseButton.ButtonDownResponse -= Hide;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Init the costume panel layout to show available costumes. Set the selected costume
        /// (if none, set the first). Install the button callbacks that trigger when tapped.
        /// </summary>
        /// <param name="availableCostumes">List of costume names.</param>
        /// <param name="selectedCostume">The currently selected costume. Null will show the first idle outfit.</param>
        /// <param name="openButton">Optional open button that we'll disable when we show.</param>
        public void Init(List<string> availableCostumes, string selectedCostume = null, UIButton openButton = null)
        {
            RefreshAvailableList(availableCostumes);

            m_IsInitialized = true;
            m_OpenButton = openButton;
            // Each handler is removed before it is added, so calling Init more than once does not
            // attach duplicate handlers.
            m_LeftButton.ButtonFiredResponse -= OnLeftTapped;
            m_MidButton.ButtonFiredResponse -= OnMidTapped;
            m_RightButton.ButtonFiredResponse -= OnRightTapped;
            m_LeftButton.ButtonFiredResponse += OnLeftTapped;
            m_MidButton.ButtonFiredResponse += OnMidTapped;
            m_RightButton.ButtonFiredResponse += OnRightTapped;
            m_CloseButton.ButtonDownResponse -= Hide;
            m_CloseButton.ButtonDownResponse += Hide;
            // Selecting without animation avoids the punch and sound during setup.
            Select(selectedCostume, false);
        }

        /// <summary>
        /// Refresh the available list.
        /// </summary>
        /// <param name="availableCostumes">Available costumes now.</param>
        public void RefreshAvailableList(List<string> availableCostumes)
        {
            // Only allow costume UI milestone if we actually have costumes for this character.
            m_CanShowUI = RoomUpgradeLevels.Instance.GetTotalNumCostumesUnlocked() > 0;

            // The list is copied, so later changes to the caller's list do not affect lock state.
            m_AvailableCostumes = new List<string>(availableCostumes);
            m_SpriteUnlockStatus.Clear();

            // The unlock flags are always added in left, mid, right order, and SetButtonVisuals
            // indexes them as 0, 1, 2. The sprite name is the asset name followed by the slot
            // number and then _Select, _Unselect or _Locked.
            if (!m_AvailableCostumes.Contains(m_LeftCostumeKey))
            {
                m_SpriteUnlockStatus.Add(false);
                m_OutfitLeftSprite.SwitchSprite(string.Format(OUTFIT_SPRITE_FORMAT, CHARACTER_TO_ASSET_NAME[m_Character], LEFT_NUMBER, LOCKED_SPRITE_KEY));
            }
            else
            {
                m_SpriteUnlockStatus.Add(true);
                string key = m_CurrentlySelected == 0 ? SELECTED_SPRITE_KEY : UNSELECTED_SPRITE_KEY;
                m_OutfitLeftSprite.SwitchSprite(string.Format(OUTFIT_SPRITE_FORMAT, CHARACTER_TO_ASSET_NAME[m_Character], LEFT_NUMBER, key));
            }

            if (!m_AvailableCostumes.Contains(m_MidCostumeKey))
            {
                m_SpriteUnlockStatus.Add(false);
                m_OutfitMidSprite.SwitchSprite(string.Format(OUTFIT_SPRITE_FORMAT, CHARACTER_TO_ASSET_NAME[m_Character], MID_NUMBER, LOCKED_SPRITE_KEY));
            }
            else
            {
                m_SpriteUnlockStatus.Add(true);
                string key = m_CurrentlySelected == 1 ? SELECTED_SPRITE_KEY : UNSELECTED_SPRITE_KEY;
                m_OutfitMidSprite.SwitchSprite(string.Format(OUTFIT_SPRITE_FORMAT, CHARACTER_TO_ASSET_NAME[m_Character], MID_NUMBER, key));
            }

            if (!m_AvailableCostumes.Contains(m_RightCostumeKey))
            {
                m_SpriteUnlockStatus.Add(false);
                m_OutfitRightSprite.SwitchSprite(string.Format(OUTFIT_SPRITE_FORMAT, CHARACTER_TO_ASSET_NAME[m_Character], RIGHT_NUMBER, LOCKED_SPRITE_KEY));
            }
            else
            {
                m_SpriteUnlockStatus.Add(true);
                string key = m_CurrentlySelected == 2 ? SELECTED_SPRITE_KEY : UNSELECTED_SPRITE_KEY;
                m_OutfitRightSprite.SwitchSprite(string.Format(OUTFIT_SPRITE_FORMAT, CHARACTER_TO_ASSET_NAME[m_Character], RIGHT_NUMBER, key));
            }
        }

        /// <summary>
        /// Shows the costume screen via an animation and a sound.
        /// Will disable open button.
        /// </summary>
        public void Show()
        {
            // m_IsShowingAny is static, so only one costume panel across all characters can be
            // open at once. Show is ignored until the open one hides.
            if (m_IsShowingAny || m_IsShowing || !m_CanShowUI)
            {
                return;
            }

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
            {
                Key = ON_COSTUME_UI_SHOW
            });

            if (m_OpenButton != null)
            {
                m_OpenButton.m_IsEnabled = false;
            }

            m_CloseButton.m_IsEnabled = true;

            m_IsShowing = true;
            m_IsShowingAny = true;

            gameObject.SetActive(true);

            if (m_AnimatingTween != null)
            {
                m_AnimatingTween.Kill();
                m_AnimatingTween = null;
            }

            // Any running show or hide tween is killed first, so that two scale tweens never fight
            // over the transform.
            m_AnimatingTween = transform.DOScale(Vector3.one, PANEL_ANIMATION_DURATION)
                                        .SetEase(Ease.OutBounce)
                                        .OnComplete(OnShown);
        }

        /// <summary>
        /// Hide the costume screen via an animation and a sound.
        /// Will enable open button.
        /// </summary>
        public void Hide()
        {
            if (!m_IsShowing)
            {
                return;
            }

            m_CloseButton.m_IsEnabled = false;

            m_IsShowing = false;
            // The static flag is cleared at the start of the hide animation, so another panel may
            // start showing while this one is still shrinking.
            m_IsShowingAny = false;

            if (m_AnimatingTween != null)
            {
                m_AnimatingTween.Kill();
                m_AnimatingTween = null;
            }

            m_AnimatingTween = transform.DOScale(HIDDEN_SCALE, PANEL_ANIMATION_DURATION)
                                        .SetEase(Ease.OutExpo)
                                        .OnComplete(() =>
                                        {
                                            if (m_OpenButton != null)
                                            {
                                                m_OpenButton.m_IsEnabled = true;
                                            }

                                            // The panel is left active after hiding. It is kept
                                            // invisible only by its zero X/Y scale.
                                            gameObject.SetActive(true);
                                        });
        }

        /// <summary>
        /// Get the first outfit button in the layout.
        /// </summary>
        /// <returns>The leftmost button of the panel.</returns>
        public UIButton GetFirstOutfitButton()
        {
            return m_LeftButton;
        }

        /// <summary>
        /// Show the FTUX hint for the first characters costume swap.
        /// </summary>
        public void StartFirstOutfitHint()
        {
            // The hint bypasses the costume-count gate so the panel opens even before any costume
            // milestone.
            m_CanShowUI = true;
            // The hand hint is queued to run once, when the show tween completes in OnShown.
            m_OnShown = ShowHandHint;
            Show();

            Select(FTUX_OUTFIT, false);

            // Set the background flashing.
            m_FTUXFlashingBackground.gameObject.SetActive(true);
            Material material = m_FTUXFlashingBackground.MeshRenderer.material;
            // The shader is swapped on the renderer's per-instance material, and the ratio then
            // loops between 0 and 1 every second, yoyo style, to flash toward FTUX_COLOR_TO.
            material.shader = Shader.Find(FLASHING_FTUX_SHADER);
            material.SetFloat(RATIO_PROPERTY, 0f);
            material.SetColor(COLOR_TO_PROPERTY, FTUX_COLOR_TO);
            m_PulseAlphaTweener = material.DOFloat(1f, RATIO_PROPERTY, 1f).SetLoops(-1, LoopType.Yoyo);
        }

        /// <summary>
        /// End the firest outfit hint for the costume UI.
        /// </summary>
        public void EndFirstOutfitHint()
        {
            HandHintManager handHintManager = SceneServiceLocator.Instance.GetService<HandHintManager>();
            if (handHintManager != null)
            {
                handHintManager.DisableAndStopHint();
            }

            m_FTUXFlashingBackground.gameObject.SetActive(false);
            // This assumes StartFirstOutfitHint ran first, because m_PulseAlphaTweener is only set
            // there.
            m_PulseAlphaTweener.Kill();
            m_PulseAlphaTweener = null;
        }

        /// <summary>
        /// Select the given button in the layout. User inputs will automatically select the clicked costume.
        /// </summary>
        /// <param name="costume">The costume to select.</param>
        /// <param name="animate">Whether to animate the transition.</param>
        public void UpdateButton(string costume, bool animate = true)
        {
            // A null or empty costume falls back to the left slot.
            if (string.IsNullOrEmpty(costume))
            {
                costume = m_LeftCostumeKey;
            }

            // Any running punch is stopped and its target scale reset to one, so that rapid taps
            // do not leave the panel at a partly punched scale.
            if (m_TappedTween != null)
            {
                Transform transformElement = m_TappedTween.target as Transform;
                if (transformElement != null)
                {
                    transformElement.localScale = Vector3.one;
                }

                m_TappedTween.Kill();
                m_TappedTween = null;
            }

            int index = -1;
            if (costume == m_LeftCostumeKey)
            {
                index = 0;
            }
            else if (costume == m_MidCostumeKey)
            {
                index = 1;
            }
            else if (costume == m_RightCostumeKey)
            {
                index = 2;
            }

            // A costume that matches none of the three slot keys is ignored, and no selection or
            // callback occurs.
            if (index >= 0)
            {
                SetButtonVisuals(index, animate, costume);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Select the given button in the layout. User inputs will automatically select the clicked costume.
        /// </summary>
        /// <param name="costume">The costume to select.</param>
        /// <param name="animate">Whether to animate the transition.</param>
        protected void Select(string costume, bool animate = true)
        {
            UpdateButton(costume, animate);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Handle events such as shopScroller recenter.
        /// </summary>
        /// <param name="eventData">The event sent.</param>
        private void HandleEvent(BaseGameEvent eventData)
        {
            // A scroller recenter closes the panel.
            if (eventData.Key == "ON_SCROLLER_RECENTER")
            {
                Hide();
            }
        }

        /// <summary>
        ///  Tapped callback for the left button.
        /// </summary>
        private void OnLeftTapped()
        {
            Select(m_LeftCostumeKey, true);
        }

        /// <summary>
        /// Tapped callback for the mid button.
        /// </summary>
        private void OnMidTapped()
        {
            Select(m_MidCostumeKey, true);
        }

        /// <summary>
        /// Tapped callback for the right button.
        /// </summary>
        private void OnRightTapped()
        {
            Select(m_RightCostumeKey, true);
        }

        /// <summary>
        /// Called when completely shown. Used with ftux.
        /// </summary>
        private void OnShown()
        {
            if (m_OnShown != null)
            {
                m_OnShown();
                // The callback is cleared after it runs, so the hint shows only on the first
                // completed show.
                m_OnShown = null;
            }
        }

        /// <summary>
        /// Shows the hand hint underneath the first outfit.
        /// </summary>
        private void ShowHandHint()
        {
            var handHintManager = SceneServiceLocator.Instance.GetService<HandHintManager>();
            if (handHintManager != null)
            {
                // The same anchor position is passed as both the start and end point of the hint.
                handHintManager.Initialize(HandHintManager.eHandHintType.SLOW, m_HandHintAnchor.position, m_HandHintAnchor.position);
                handHintManager.EnableAndStartHint();
            }
        }

        /// <summary>
        /// Swap the sprites around and highlight the currently selected one.
        /// </summary>
        /// <param name="index">The index to set the current sprites.</param>
        /// <param name="animate">Whether or not to animate this sprite change.</param>
        /// <param name="costume">The costume this button represents.</param>
        private void SetButtonVisuals(int index, bool animate, string costume)
        {
            // Can only select unlocked sprites.
            if (m_SpriteUnlockStatus[index])
            {
                if (animate)
                {
                    // The punch scales the whole panel by -0.1 over 0.3 seconds with 10
                    // vibrations.
                    m_TappedTween = transform.DOPunchScale(Vector3.one * TAPPED_PUNCH_SCALE, TAPPED_PUNCH_SCALE_DURATION, 10);
                    GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
                    {
                        Key = OUTFIT_SWAP_AUDIO_KEY
                    });
                }

                m_CurrentlySelected = index;

                // Every slot is redrawn from its unlock flag, so a locked slot keeps its locked
                // sprite whatever the selected index is.
                string key = m_SpriteUnlockStatus[0] ? index == 0 ? SELECTED_SPRITE_KEY : UNSELECTED_SPRITE_KEY : LOCKED_SPRITE_KEY;

                m_SelectionSprite.SwitchSprite(SELECTED_UNDERLAY_SPRITES[index]);
                m_OutfitLeftSprite.SwitchSprite(string.Format(OUTFIT_SPRITE_FORMAT, CHARACTER_TO_ASSET_NAME[m_Character], LEFT_NUMBER, key));
                key = m_SpriteUnlockStatus[1] ? index == 1 ? SELECTED_SPRITE_KEY : UNSELECTED_SPRITE_KEY : LOCKED_SPRITE_KEY;
                m_OutfitMidSprite.SwitchSprite(string.Format(OUTFIT_SPRITE_FORMAT, CHARACTER_TO_ASSET_NAME[m_Character], MID_NUMBER, key));
                key = m_SpriteUnlockStatus[2] ? index == 2 ? SELECTED_SPRITE_KEY : UNSELECTED_SPRITE_KEY : LOCKED_SPRITE_KEY;
                m_OutfitRightSprite.SwitchSprite(string.Format(OUTFIT_SPRITE_FORMAT, CHARACTER_TO_ASSET_NAME[m_Character], RIGHT_NUMBER, key));

                // The callback fires only for unlocked slots, including the non-animated selection
                // made during Init.
                if (OnCostumeSelected != null)
                {
                    OnCostumeSelected(costume);
                }
            }
            else
            {
                GameEventDispatcher.DispatchEvent(new VOAudioEvent()
                {
                    Key = ON_LOCKED_COSTUME_TAPPED
                });
            }
        }

        #endregion
    }
}
