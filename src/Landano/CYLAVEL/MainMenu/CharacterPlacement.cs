/*
 * Positions each configured character on the main menu and manages the purchase reveal for newly
 * unlocked characters. Locked characters go to their crate anchor and use its animator. Unlocked
 * characters go to a random outfit anchor, or to anchor 0 when a costume reveal is due. Other
 * anchors are then turned off and the character is handed to CharacterAnimation. For the reveal,
 * PlayInitialRevealForNewCharacters must bind particle systems to each character before
 * StartParticlesForNewCharacters or UpdateInitialCharacterReveal run, since both index the
 * particle dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.MicroGames;
using TelraTia.LandanoAnimations;
using TelraTia.UnityUtility;

namespace Landano.CYLAVEL.MainMenu
{
    public class CharacterPlacement : MonoBehaviour
    {
        /// <summary>
        /// Inspector settings for one character: its outfit anchors, its crate anchor, the UI
        /// anchor and its animation component.
        /// </summary>
        [System.Serializable]
        private struct sCharacterAnchors
        {
            public eCharacterName Character;
            public sAnimators[] Anchors;
            public Transform m_UIAnchor;
            public sAnimators m_LockedCrateAnchor;

            public CharacterAnimation Animation;

            /// <summary>
            /// Deactivates the crate anchor and every outfit anchor except the one given. Only the
            /// crate anchor is checked for null; every outfit anchor must be set.
            /// </summary>
            public void TurnOffAllAnchorsExcept(Transform anchor)
            {
                if (m_LockedCrateAnchor.m_Anchor != null && m_LockedCrateAnchor.m_Anchor != anchor)
                {
                    m_LockedCrateAnchor.m_Anchor.gameObject.SetActive(false);
                }

                for (int i = 0; i < Anchors.Length; ++i)
                {
                    if (Anchors[i].m_Anchor != anchor)
                    {
                        Anchors[i].m_Anchor.gameObject.SetActive(false);
                    }
                }
            }

            /// <summary>
            /// Links the animator between an anchor and the character. An anchor without an
            /// animator takes the character's current one; otherwise the character switches to the
            /// anchor's animator, which also moves the revealer renderers.
            /// </summary>
            public void SyncAnchorAnimatorToCharacter(int index)
            {
                if (Anchors[index].m_Animator == null)
                {
                    Anchors[index].m_Animator = Animation.CurrentAnimator;
                }
                else
                {
                    Animation.CurrentAnimator = Anchors[index].m_Animator;
                }
            }
        }

        [System.Serializable]
        private struct sAnimators
        {
            public Transform m_Anchor;
            public LandanoAnimator m_Animator;
            public UIButton m_UIButton;
        }

        /// <summary>
        /// The outfit anchor used when a costume reveal has to play.
        /// </summary>
        private const int DEFAULT_ANCHOR_POSITION = 0;
        private const string ON_CHARACTER_REVEAL = "ON_CHARACTER_REVEAL";

        [SerializeField]
        private sCharacterAnchors[] m_CharacterAnchors;

        [SerializeField]
        private List<ParticleSystem> m_PurchasedParticles;

        [SerializeField]
        private List<ParticleSystem> m_ExtraParticles;

        /// <summary>
        /// Filled lazily by GetParticleSystems, with each character mapped to its own system from
        /// the pool.
        /// </summary>
        private Dictionary<eCharacterName, ParticleSystem> m_CharacterPurchasedParticles = new Dictionary<eCharacterName, ParticleSystem>();
        private Dictionary<eCharacterName, ParticleSystem> m_CharacterExtraParticles = new Dictionary<eCharacterName, ParticleSystem>();
        /// <summary>
        /// Remembered so that PlaceCharacters hides locked characters again after it places them.
        /// </summary>
        private bool m_HideCharacters;

        private void Start()
        {
            PlaceCharacters();
        }

        public void HideLockedCharacters()
        {
            m_HideCharacters = true;

            for (int i = 0; i < m_CharacterAnchors.Length; ++i)
            {
                CharacterAnimation characterAnchor = m_CharacterAnchors[i].Animation;
                if (Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(m_CharacterAnchors[i].Character) == false)
                {
                    // Hides the parent of the animation object, which covers the character's whole
                    // group.
                    characterAnchor.transform.parent.gameObject.SetActive(false);
                }
            }
        }

        public void ShowLockedCharacters()
        {
            m_HideCharacters = false;

            for (int i = 0; i < m_CharacterAnchors.Length; ++i)
            {
                if (Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(m_CharacterAnchors[i].Character) == false)
                {
                    m_CharacterAnchors[i].Animation.transform.parent.gameObject.SetActive(true);
                }
            }
        }

        public void PlaceCharacters()
        {
            for (int anchorIndex = 0; anchorIndex < m_CharacterAnchors.Length; ++anchorIndex)
            {
                Transform anchor = null;
                bool crateType = false;
                // Random.Range with integers excludes the maximum, so three anchors give 0, 1 or
                // 2. This index also picks the UI button further down, even for locked characters.
                int newAnchorPosition = Random.Range(0, m_CharacterAnchors[anchorIndex].Anchors.Length);

                if (!Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(m_CharacterAnchors[anchorIndex].Character))
                {
                    anchor = m_CharacterAnchors[anchorIndex].m_LockedCrateAnchor.m_Anchor;
                    // Locked characters use the crate's animator and keep crateType false, which
                    // hides their UI anchor.
                    m_CharacterAnchors[anchorIndex].Animation.CurrentAnimator = m_CharacterAnchors[anchorIndex].m_LockedCrateAnchor.m_Animator;
                }
                else
                {
                    RoomUpgradeLevels rul = SingletonComponent<RoomUpgradeLevels>.Instance;

                    // If we have no costumes
                    if (rul.GetTotalNumCostumesUnlocked() == 0)
                    {
                        RoomUpgradeLevels.eUpgradeType upgrade = rul.GetNextUpgradeType(m_CharacterAnchors[anchorIndex].Character);

                        // If we're going to reveal a costume
                        if (Landano.CYLAVEL.Common.CYLAVELSaveDataHandler.HasSeenStartGameAnnouncement == false
                            || (upgrade == RoomUpgradeLevels.eUpgradeType.COSTUME && rul.HasUpgradesToReveal(m_CharacterAnchors[anchorIndex].Character)))
                        {
                            // Always pick the Outfit anchor so we can reveal on the outfit anchor
                            newAnchorPosition = DEFAULT_ANCHOR_POSITION;
                        }
                    }

                    anchor = m_CharacterAnchors[anchorIndex].Anchors[newAnchorPosition].m_Anchor;
                    m_CharacterAnchors[anchorIndex].SyncAnchorAnimatorToCharacter(newAnchorPosition);
                    crateType = true;
                }

                CharacterAnimation character = m_CharacterAnchors[anchorIndex].Animation;
                // The chosen anchor is switched on before its transform is copied. The others are
                // switched off below.
                anchor.gameObject.SetActive(true);
                // The character copies the active anchor's position, scale and rotation.
                character.transform.position = anchor.position;
                character.transform.localScale = anchor.localScale;
                character.transform.localEulerAngles = anchor.localEulerAngles;

                if (crateType)
                {
                    // The UI anchor is shown and moved onto the chosen anchor only for unlocked
                    // characters.
                    m_CharacterAnchors[anchorIndex].m_UIAnchor.gameObject.SetActive(true);
                    m_CharacterAnchors[anchorIndex].m_UIAnchor.position = anchor.position;
                }
                else
                {
                    m_CharacterAnchors[anchorIndex].m_UIAnchor.gameObject.SetActive(false);
                }

                // Now that we've used all my anchors to find out which anchor should be on we'll turn the rest off.
                m_CharacterAnchors[anchorIndex].TurnOffAllAnchorsExcept(anchor);

                // The button comes from the outfit anchor at newAnchorPosition, so this has to run
                // before OnCharacterPlaced, which wires the costume UI to the button.
                character.UpdateUIButton(m_CharacterAnchors[anchorIndex].Anchors[newAnchorPosition].m_UIButton);
                character.OnCharacterPlaced();
            }

            // Keeps locked characters hidden if they were hidden before this placement.
            if (m_HideCharacters)
            {
                HideLockedCharacters();
            }
        }

        public void PlayInitialRevealForNewCharacters(List<CharacterRoomController> roomControllers)
        {
            for (int anchorIterator = 0; anchorIterator < m_CharacterAnchors.Length; ++anchorIterator)
            {
                // Each newly unlocked character is removed from the set once its reveal starts, so
                // later calls do not reveal it again.
                if (Singleton<CharacterPackManager>.Instance.NewlyUnlockedCharacters.Contains(m_CharacterAnchors[anchorIterator].Character))
                {
                    CharacterAnimation animation = m_CharacterAnchors[anchorIterator].Animation;
                    animation.InitializePurchaseReveal();

                    Singleton<CharacterPackManager>.Instance.NewlyUnlockedCharacters.Remove(m_CharacterAnchors[anchorIterator].Character);

                    GetParticleSystems(m_CharacterAnchors[anchorIterator].Character);
                    // Zero ratios put the particles at the top anchor with no fade and no camera
                    // shake.
                    UpdateInitialCharacterReveal(m_CharacterAnchors[anchorIterator].Character, 0.0f, 0.0f, 0.0f);
                }
            }
        }

        public void StartParticlesForNewCharacters(List<CharacterRoomController> roomControllers, List<eCharacterName> characters)
        {
            // One sound plays for the whole batch, before any particles start.
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = ON_CHARACTER_REVEAL });

            for (int anchorIterator = 0; anchorIterator < m_CharacterAnchors.Length; ++anchorIterator)
            {
                if (characters.Contains(m_CharacterAnchors[anchorIterator].Character))
                {
                    // This time we need to run the blast to bust all the characters out.
                    m_CharacterPurchasedParticles[m_CharacterAnchors[anchorIterator].Character].Play();

                    // Get Extra Particles
                    ParticleSystem ps = m_CharacterExtraParticles[m_CharacterAnchors[anchorIterator].Character];
                    Vector3 newPos = m_CharacterAnchors[anchorIterator].Animation.PurchaseRevealer.ZoomToPosition;
                    // The particle's own z is kept so its depth does not change when it moves to
                    // the zoom position.
                    newPos.z = ps.transform.position.z;
                    ps.transform.position = newPos;
                    ps.Play();
                }
            }
        }

        /// <summary>
        /// An animationRatio of 0 places the particle at the top anchor and 1 at the bottom anchor,
        /// so 0.5 is the midpoint. The particle stops once the ratio reaches 1. A shake intensity
        /// above zero shakes the camera for 0.1 seconds.
        /// </summary>
        public void UpdateInitialCharacterReveal(eCharacterName character, float shakeIntensity, float animationRatio, float fadeRatio)
        {
            // get Character
            CharacterAnimation characterAnimation = null;
            // Takes the first entry that matches the character.
            for (int i = 0; i < m_CharacterAnchors.Length; ++i)
            {
                if (m_CharacterAnchors[i].Character == character)
                {
                    characterAnimation = m_CharacterAnchors[i].Animation;
                    break;
                }
            }

            // get Particle
            ParticleSystem characterParticle = m_CharacterPurchasedParticles[character];
            

            // Move Particles
            Vector3 newPosition = Vector3.Lerp(characterAnimation.PurchaseRevealer.TopAnchor.position, characterAnimation.PurchaseRevealer.BottomAnchor.position, animationRatio);
            newPosition.z = characterParticle.transform.position.z;
            characterParticle.transform.position = newPosition;

            // Move Renderer
            characterAnimation.PurchaseRevealer.UpdateReveal(newPosition.y, fadeRatio);

            // Stop playing
            if (animationRatio >= 1f)
            {
                characterParticle.Stop();
            }
            
            if (shakeIntensity > 0.0f)
            {
                SceneServiceLocator.Instance.GetService<CameraShakeController>().Shake(shakeIntensity, 0.1f, true, false, RepositionToResizeCam.eAxis.X_AND_Y);
            }
        }

        private void GetParticleSystems(eCharacterName character)
        {
            // Picks the first pooled system not yet bound to a character. Dictionary.Add throws
            // for a character that already has an entry, so each character is bound only once per
            // component.
            ParticleSystem p = m_PurchasedParticles.Find(x => m_CharacterPurchasedParticles.ContainsValue(x) == false);
            m_CharacterPurchasedParticles.Add(character, p);

            // The extra particles come from a separate pool, following the same rule.
            ParticleSystem extra = m_ExtraParticles.Find(x => m_CharacterExtraParticles.ContainsValue(x) == false);
            m_CharacterExtraParticles.Add(character, extra);
        }
    }
}
