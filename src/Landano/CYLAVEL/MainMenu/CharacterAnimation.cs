/*
 * Drives one main-menu character's looping animation and costume choice, saving the last chosen
 * clip name under a per-character key. After placing the character, CharacterPlacement calls
 * UpdateUIButton and then OnCharacterPlaced. That call rebuilds the costume list, wires the
 * costume UI events and plays either the saved clip or the locked idle. A costume picked in the UI
 * goes through SwapCharacterClothing, which plays the clip at once or starts particles and a timer
 * that plays it when done. The reveal callbacks swap in a new animator and select the newest
 * costume.
 */
using System.Collections.Generic;
using UnityEngine;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.MicroGames;
using TelraTia.LandanoAnimations;

namespace Landano.CYLAVEL.MainMenu
{
    public class CharacterAnimation : MonoBehaviour
    {
        private const string DEFAULT_ANIMATION_NAME = "Idle_Costume";
        private const string LOCKED_ANIMATION_NAME = "Idle";
        private const string LAST_CHARACTER_ANIM_SAVE_KEY_FORMAT = "{0}_LastAnim";

        private const float SWAP_COSTUME_PARTICLE_TIMING = 0.30f;

        /// <summary>
        /// The key is the character enum's name followed by "_LastAnim", so each character keeps
        /// its own saved clip.
        /// </summary>
        private string SaveKey { get { return string.Format(LAST_CHARACTER_ANIM_SAVE_KEY_FORMAT, m_Character.ToString()); } }
        public UIButton UIButton { get { return m_Button; } }
        public PulseHint PulseHint { get { return m_PulseHint; } }

        /// <summary>
        /// Setting the animator also moves both revealers' renderers under the new animator's
        /// object, so the revealers always follow the current animator. The value must not be null.
        /// </summary>
        public LandanoAnimator CurrentAnimator
        {
            get { return m_Animator; }
            set
            {
                m_Animator = value;
                m_CostumeRevealer.SetRendererParent(m_Animator.gameObject);
                m_PurchasedRevealer.SetRendererParent(m_Animator.gameObject);
            }
        }
        public UpgradeRevealer CostumeRevealer { get { return m_CostumeRevealer; } }
        public UpgradeRevealer PurchaseRevealer { get { return m_PurchasedRevealer; } }

        [SerializeField]
        private eCharacterName m_Character;

        [SerializeField]
        private LandanoAnimator m_Animator;

        [SerializeField]
        private UIButton m_Button;

        [SerializeField]
        private PulseHint m_PulseHint;

        [SerializeField]
        private BoxCollider2D m_UIButtonCollider;

        [SerializeField]
        private CharacterRevealer m_CostumeRevealer;

        [SerializeField]
        private UpgradeRevealer m_PurchasedRevealer;

        [Header("Costume UI")]
        [SerializeField]
        private CostumeUILayout m_CostumeUI;

        [SerializeField]
        private ParticleSystem m_CostumeSwapParticles;
        [SerializeField]
        private ParticleSystem m_CostumeRevealParticles;

        /// <summary>
        /// Index 0 is always DEFAULT_ANIMATION_NAME, followed by the costumes in the order
        /// GetAvailableCostumes returns them. Every costume index in this class refers to this
        /// list.
        /// </summary>
        private List<string> m_AvailableAnimations = new List<string>();
        private string m_LastAnimationName;
        private RoomUpgradeLevels m_UpgradeLevels;

        /// <summary>
        /// This holds -1 when the saved clip is not in the list. SwapCharacterClothing reads -1 as
        /// the first play and skips the particles.
        /// </summary>
        private int m_CurrentCostumeIndex;
        /// <summary>
        /// A 0.3-second timer that is advanced by hand in Update. OnCharacterPlaced sets its
        /// completion to PlayAnimationClip.
        /// </summary>
        private Timer m_CostumeSwapTimer = new Timer(SWAP_COSTUME_PARTICLE_TIMING, false);

        private void Awake()
        {
            // Loaded early so OnCharacterPlaced can find the saved clip in the list. The value is
            // empty if nothing was saved.
            m_LastAnimationName = SaveManager.Instance.Load(SaveKey, string.Empty);
        }

        private void Update()
        {
            m_CostumeSwapTimer.Update();
        }

        public void OnCharacterPlaced()
        {
            // This must be assigned before RefreshAvailableAnimations, which reads it.
            m_UpgradeLevels = SingletonComponent<RoomUpgradeLevels>.Instance;
            RefreshAvailableAnimations();

            // An empty or unknown saved name gives -1 here.
            m_CurrentCostumeIndex = m_AvailableAnimations.IndexOf(m_LastAnimationName);

            if (m_CostumeUI != null)
            {
                m_CostumeUI.Init(m_AvailableAnimations, SaveManager.Instance.Load(SaveKey, string.Empty), m_Button);
                // Removing the handlers before adding them means repeated placements leave only
                // one subscription.
                m_CostumeUI.OnCostumeSelected -= SwapCharacterClothing;
                m_Button.ButtonFiredResponse -= m_CostumeUI.Show;

                m_CostumeUI.OnCostumeSelected += SwapCharacterClothing;
                m_Button.ButtonFiredResponse += m_CostumeUI.Show;
                m_CostumeSwapTimer.m_OnDone = PlayAnimationClip;
            }

            if (m_CostumeUI != null)
            {
                m_CostumeUI.UpdateButton(m_LastAnimationName, false);
            }

            // An unlocked character plays its saved clip and its button is enabled. A locked one
            // plays "Idle" and its button is disabled.
            if (Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(m_Character))
            {
                PlayAnimation();
            }
            else
            {
                PlayLockedAnimation();
            }
        }

        /// <summary>
        /// Moves the costume UI's Show handler from the old button to the new one. A null argument
        /// keeps the current button.
        /// </summary>
        public void UpdateUIButton(UIButton button)
        {
            if (button != null)
            {
                if (m_Button != null)
                {
                    m_Button.ButtonFiredResponse -= m_CostumeUI.Show;
                }

                m_Button = button;
                m_Button.ButtonFiredResponse += m_CostumeUI.Show;
            }
        }

        public void OnParticlesReachedTopAnchor()
        {
            // Looks up the upgrade string for the character's current upgrade level and passes it
            // to the costume revealer.
            m_CostumeRevealer.StartNewCostumeAnimation(m_UpgradeLevels.GetUpgradeString(m_Character, m_UpgradeLevels.GetCurrentUpgradeLevel(m_Character)));
        }

        public void OnRevealComplete()
        {
            m_Animator = m_CostumeRevealer.GetNewAnimator();
            RefreshAvailableAnimations();

            // The newest costume is the last entry in the list. If no costumes are unlocked, this
            // is the default clip at index 0.
            m_LastAnimationName = m_AvailableAnimations[m_AvailableAnimations.Count - 1];

            m_CurrentCostumeIndex = m_AvailableAnimations.IndexOf(m_LastAnimationName);

            // Saved so that the PlayAnimation call below reloads this same clip.
            SaveManager.Instance.Save(SaveKey, m_LastAnimationName);

            if (m_CostumeUI != null)
            {
                m_CostumeUI.UpdateButton(m_LastAnimationName, false);
            }

            PlayAnimation();
        }

        public UIButton GetFirstOutfitButton()
        {
            return m_CostumeUI.GetFirstOutfitButton();
        }

        public void StartFirstOutfitHint()
        {
            RefreshAvailableAnimations();
            m_CostumeUI.StartFirstOutfitHint();
        }

        public void EndFirstOutfitHint()
        {
            m_CostumeUI.EndFirstOutfitHint();
        }
        
        public void InitializePurchaseReveal()
        {
            m_PurchasedRevealer.InitializeReveal(null);
            PlayAnimation();
        }

        private void PlayAnimation()
        {
            // The clip is read back from the save rather than from the field. A character with
            // nothing saved starts in "Idle_Costume".
            m_LastAnimationName = SaveManager.Instance.Load(SaveKey, string.Empty);

            if (string.IsNullOrEmpty(m_LastAnimationName))
            {
                m_LastAnimationName = DEFAULT_ANIMATION_NAME;
            }

            PlayAnimationClip();
            m_Button.SetEnabled(true);
        }

        private void PlayLockedAnimation()
        {
            m_Animator.Play(LOCKED_ANIMATION_NAME, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);
            m_Button.SetEnabled(false);
        }

        private void SwapCharacterClothing(string costume)
        {
            // An unknown costume falls back to index 0, the default clip.
            int newCostumeIndex = m_AvailableAnimations.IndexOf(costume);

            // Pick a default if for some reason we never had an index to begin with
            if (newCostumeIndex < 0)
            {
                newCostumeIndex = 0;
            }

            // Picking the costume already worn does nothing, so no particles play and nothing is
            // saved.
            if (newCostumeIndex == m_CurrentCostumeIndex)
            {
                return;
            }

            // A current index of -1 means no clip was matched yet, so the first change plays at
            // once without particles.
            bool isFirstTimePlaying = m_CurrentCostumeIndex < 0;

            m_CurrentCostumeIndex = newCostumeIndex;
            m_LastAnimationName = m_AvailableAnimations[newCostumeIndex];

            // When particles are set up, the clip change waits for the 0.3-second timer so it
            // happens during the particle burst.
            if (m_CostumeSwapParticles != null && !isFirstTimePlaying)
            {
                m_CostumeSwapTimer.Start();
                m_CostumeSwapParticles.Play();
            }
            else
            {
                PlayAnimationClip();
            }
        }

        private void PlayAnimationClip()
        {
            // A clip that is already playing is not restarted, but the name is saved either way.
            if (!m_Animator.IsPlaying(m_LastAnimationName))
            {
                m_Animator.Play(m_LastAnimationName, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);
            }

            SaveManager.Instance.Save(SaveKey, m_LastAnimationName);
        }

        /// <summary>
        /// Rebuilds the list in place with the default clip first and then the unlocked costumes,
        /// and pushes the result to the costume UI.
        /// </summary>
        private void RefreshAvailableAnimations()
        {
            m_AvailableAnimations.Clear();
            m_AvailableAnimations.Add(DEFAULT_ANIMATION_NAME);

            m_AvailableAnimations.AddRange(m_UpgradeLevels.GetAvailableCostumes(m_Character));

            if (m_CostumeUI != null)
            {
                m_CostumeUI.RefreshAvailableList(m_AvailableAnimations);
            }
        }
    }
}
