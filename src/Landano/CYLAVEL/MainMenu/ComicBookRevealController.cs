/*
 * Plays the main-menu sequence that reveals a newly unlocked comic book, or shows an upsell for a
 * locked one, over the character collection panels. StartComicBookUnlock captures the back-button
 * callback, the focused panel, the panel start positions and a screenshot texture, then hides the
 * scroller and starts the intro or upsell timeline. Public steps then move and shake the comic,
 * show buttons and animate the panels back, with the shake driven by a looping tween that Update
 * turns into a rotation. ResetCollectionState ends the flow and restores the scroller, the panel
 * parent and the back-button callback.
 */
using Landano.Assets;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.AnouncementSystem;
using Landano.CYLAVEL.ComicBookSystem;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.MicroGames;
using Landano.CYLAVEL.Common;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

namespace Landano.CYLAVEL.MainMenu
{
    public class ComicBookRevealController : MonoBehaviour
    {
        private const string NEW_COMIC_AUDIO_EVENT = "NEW_COMIC_AUDIO_EVENT";

        private const float FOCUSED_PANEL_INTRO_DURATION = 0.75f;
        private const float PANELS_OUTRO_DURATION = 0.5f;
        private const float PANELS_OUTRO_DELAY = 0.2f;
        private const float FINAL_OUTRO_DELAY = 1.5f;

        private const float SCROLLER_LERP_SPEED = 13.0f;
        private const float SCROLLER_DEFAULT_LERP_SPEED = 8.0f;

        private const string GAME_SCREENSHOT_FORMAT = "Assets/BundleSources/menu/Textures/MicroGamesScreenshots/Screenshot_{0}.png";

        [SerializeField]
        private MainMenuContext m_MainMenuContext;
        [SerializeField]
        private CollectionScroller m_Scroller;
        [SerializeField]
        private ScrollBar m_ScrollBar;
        [SerializeField]
        private PlayableDirector m_IntroTimeline;
        [SerializeField]
        private PlayableDirector m_AfterTapTimeline;
        [SerializeField]
        private Transform m_CurrentPanelAnimationTransform;
        [SerializeField]
        private Transform m_ComicBookAnimationAnchor;
        [SerializeField]
        private LandanoSprite m_AnimatedComicBookSprite;
        [SerializeField]
        private LandanoSprite m_AnimatedComicBookLockedSprite;
        [SerializeField]
        private MeshRenderer m_ComicScreenshotRenderer;
        [SerializeField]
        private PulseHint m_HomeButtonPulseHint;
        [SerializeField]
        private UIButton m_OpenButton;
        [SerializeField]
        private GameObject m_NewComicAnchor;
        [SerializeField]
        private LocalizedText m_NewComicText;

        [SerializeField]
        private UIButton m_UpsellStoreButton;
        [Header("Upsell")]
        [SerializeField]
        private UIButton m_CloseUpsellButton;
        [SerializeField]
        private PlayableDirector m_UpsellIntroTimeline;
        [SerializeField]
        private PlayableDirector m_UpsellCloseTimeline;
        [SerializeField]
        private PlayableDirector m_CharacterUnlockedTimeline;
        [SerializeField]
        private GameObject m_UpsellComicAnchor;

        private const float SINE_LENGTH = 2.0f;

        private const int PANELS_OUTRO_VIBRATO = 3;
        private const float PANELS_OUTRO_ELASTICITY = 0.1f;

        private const float FOCUSED_PANEL_OUTRO_BOUNCE_THRESHOLD = 150.0f;

        private static readonly Vector3 UNFOCUSED_PANEL_INTRO_SQUASH = new Vector3(0.15f, -0.05f, 0.0f);
        private static readonly Vector3 FOCUSED_PANEL_INTRO_SQUASH = new Vector3(0.25f, 0.25f, 0.0f);

        private Transform m_CurrentPanelInitialParent;
        private eCharacterName m_CharacterName;
        private string m_ComicBook;
        private CollectionCharacterPanel m_PanelToFocus;
        private LandanoSprite m_TargetComicBook;
        /// <summary>
        /// Non-null only while the comic is shaking; Update rotates around this base value, and
        /// ClearComicBookShakeTween restores and clears it.
        /// </summary>
        private Quaternion? m_InitialComicBookRotation = null;
        private List<CollectionCharacterPanel> m_CharacterPanels = new List<CollectionCharacterPanel>();
        /// <summary>
        /// Filled in the same order as m_CharacterPanels, so AnimatePanelsToOriginalPosition can
        /// read both lists by one index.
        /// </summary>
        private List<Vector3> m_InitialPanelsPositions = new List<Vector3>();
        private TransformData m_ComicBookTransformData;
        /// <summary>
        /// Holds the back-button handler removed at the start of the sequence, so the back button
        /// does nothing until ResetCollectionState puts it back.
        /// </summary>
        private FlowManager.BackButtonPressed m_CachedBackButtonCallback;

        private void Awake()
        {
            m_UpsellStoreButton.gameObject.SetActive(false);
            m_OpenButton.gameObject.SetActive(false);
            m_CloseUpsellButton.SetActive(false);

            foreach (Transform i_Transform in m_Scroller.ScrollingAnchors)
            {
                // Panels keep the scroller's anchor order; an anchor without a
                // CollectionCharacterPanel adds a null entry.
                m_CharacterPanels.Add(i_Transform.GetComponent<CollectionCharacterPanel>());
            }
        }

        private void Start()
        {
            m_NewComicText.RefreshText();
            m_NewComicAnchor.SetActive(false);
        }

        /// <summary>
        /// Eased progress from 0 to 1 through one shake pass, set by AssignShakeRatio and turned
        /// into a rotation in Update.
        /// </summary>
        private float m_ShakeComicRatio = 0.0f;
        private Tweener m_ComicShakeTweener = null;
        private const float COMIC_SHAKE_DURATION = 1.2f;
        private const float COMIC_SHAKE_CYCLE = 3.0f;
        private const float COMIC_SHAKE_INTENSITY = 15.0f;
        private const float COMIC_SHAKE_DELAY = 1.0f;
        private const string COMIC_SHAKE_SFX = "CYLAVEL_PO_ComicShake";
        
        private Vector3 m_TargetPanelInitialPosition;
        private Timer m_ComicRevealMusicTimer = new Timer(0f, false);
        private IAssetHandle<Texture2D> m_ComicScreenshotTextureHandle;
        private AnouncementTriggering m_AnouncementTriggering;
        private List<AnouncementFunction> m_AnouncementsList;

        public bool IsUpselling
        {
            // Becomes false as soon as UpsellingComicBook is set to null, which ResetView and
            // UpsellTransformComic do, so branches checked after that take the reveal path.
            get { return !string.IsNullOrEmpty(m_ComicBook) && m_ComicBook == SingletonComponent<ComicBookDataManager>.Instance.UpsellingComicBook; }
        }

        private AnouncementTriggering Anouncer
        {
            get
            {
                // The singleton is fetched lazily on first use and cached afterwards.
                if (m_AnouncementTriggering == null)
                {
                    m_AnouncementTriggering = SingletonComponent<AnouncementTriggering>.Instance;
                }

                return m_AnouncementTriggering;
            }
        }

        private Timer m_Timer;

        private void Update()
        {
            if (m_Timer != null)
            {
                m_Timer.Update();
            }
    
            if (m_ComicRevealMusicTimer != null)
            {
                m_ComicRevealMusicTimer.Update();
            }

            if (m_InitialComicBookRotation != null)
            {
                // The upsell shakes at half strength: 7.5 degrees at most instead of 15.
                float shakeIntensityRatio = 1.0f;

                if(IsUpselling)
                {
                    shakeIntensityRatio = 0.5f;
                }

                // Three sine cycles over one pass: at ratio 1/12 the angle is base plus 15
                // degrees, and at ratios 0 and 1 the sine is 0, so each pass starts and ends at
                // the base rotation.
                m_ComicBookAnimationAnchor.localRotation = Quaternion.Euler(0f, 0f, m_InitialComicBookRotation.Value.eulerAngles.z + (shakeIntensityRatio * COMIC_SHAKE_INTENSITY * Mathf.Sin(COMIC_SHAKE_CYCLE * 2.0f * Mathf.PI * m_ShakeComicRatio)));
            }
        }

        public void StartComicBookUnlock(string unlockingComicBook, TransformData comicBookTransformData)
        {
            // The handler is removed here and restored only by ResetCollectionState.
            m_CachedBackButtonCallback = SingletonComponent<FlowManager>.Instance.OnBackButtonPressed;
            SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = null;

            // Subscribes before dispatching the music event so that the duration reply is not
            // missed.
            GameEventDispatcher.AddEventHandler<PlaybackDurationEvent>(HandlePlaybackDurationEvent);
            GameEventDispatcher.DispatchEvent(new MusicAudioEvent()
            {
                Key = NEW_COMIC_AUDIO_EVENT,
                SendDurationCallback = true
            });

            m_ComicBookTransformData = comicBookTransformData;
            m_ComicBookAnimationAnchor.gameObject.SetActive(true);

            m_Scroller.ReorderPanels();

            m_ComicBook = unlockingComicBook;
            m_CharacterName = SingletonComponent<ComicBookDataManager>.Instance.GetCharacterForMiniGame(unlockingComicBook);

            // Find returns null when no panel matches the character, and the next line would then
            // fail.
            m_PanelToFocus = m_CharacterPanels.Find(x => x.AssignedCharacterName == m_CharacterName);
            m_PanelToFocus.StoreButton.SetActive(false);

            // The comic on the focused panel that matches this comic book's index; it stays hidden
            // while the animated copy plays.
            m_TargetComicBook = m_PanelToFocus.GetComic(SingletonComponent<ComicBookDataManager>.Instance.GetIndexForComicBook(unlockingComicBook));

            PositionComicBookFromTransformData();
            InitializePanels();

            m_AnimatedComicBookLockedSprite.SwitchSprite(ComicBookUtility.GetComicSpriteNameForCharacter(m_CharacterName, isHighRes: true));
            m_AnimatedComicBookSprite.SwitchSprite(m_TargetComicBook.CurrentSprite);
   
            // Load is called before Asset is read, so the texture is expected to be ready on the
            // next line; OnDestroy disposes the handle.
            m_ComicScreenshotTextureHandle = SingletonComponent<AssetLoader>.Instance.LoadMenuAsset<Texture2D>(string.Format(GAME_SCREENSHOT_FORMAT, unlockingComicBook));
            m_ComicScreenshotTextureHandle.Load();

            m_ComicScreenshotRenderer.sharedMaterial.mainTexture = m_ComicScreenshotTextureHandle.Asset;

            m_TargetComicBook.gameObject.SetActive(false);

            ActivateScroller(false);

            StartSequence();
        }

        /// <summary>
        /// Hides the scroll bar and locks touch input on it together with the scroller, so the user
        /// cannot scroll during the sequence.
        /// </summary>
        private void ActivateScroller(bool isActive)
        {
            m_ScrollBar.Hide(!isActive);
            m_ScrollBar.IsTouchLocked = !isActive;


            m_Scroller.SetActive(isActive);
            m_ScrollBar.gameObject.SetActive(isActive);
        }

        private void OnDestroy()
        {
            if (m_ComicScreenshotTextureHandle != null)
            {
                m_ComicScreenshotTextureHandle.Dispose();
            }
        }

        public void HideComicBookUnlockSequence()
        {
            m_ComicBookAnimationAnchor.gameObject.SetActive(false);
        }

        public void AnimatePanelsToOriginalPosition()
        {
            m_TargetComicBook.gameObject.SetActive(true);
            m_ComicBookAnimationAnchor.gameObject.SetActive(false);

            for (int i = 0; i < m_CharacterPanels.Count; i++)
            {
                m_CharacterPanels[i].gameObject.SetActive(true);

                if (m_CharacterPanels[i] != m_PanelToFocus)
                {
                    // Unfocused panels return from their pushed-away positions with an
                    // overshooting ease, and a squash punch follows after a 0.2 second delay.
                    m_CharacterPanels[i].transform.DOMove(m_InitialPanelsPositions[i], FOCUSED_PANEL_INTRO_DURATION).SetEase(Ease.OutBack);
                    m_CharacterPanels[i].transform.DOPunchScale(UNFOCUSED_PANEL_INTRO_SQUASH, PANELS_OUTRO_DURATION, PANELS_OUTRO_VIBRATO, PANELS_OUTRO_ELASTICITY).SetDelay(PANELS_OUTRO_DELAY);
                }
                //moving only the focused panel creates visual artefacts for some reason, so need to dampen the outro
                else if (Vector2.Distance(m_InitialPanelsPositions[i], m_CharacterPanels[i].transform.position) > FOCUSED_PANEL_OUTRO_BOUNCE_THRESHOLD)
                {
                    // A focused panel farther than 150 units from its start gets a shorter ease
                    // and a punch; a closer one just slides back over 0.5 seconds.
                    m_CharacterPanels[i].transform.DOMove(m_InitialPanelsPositions[i], PANELS_OUTRO_DURATION).SetEase(Ease.OutCubic);
                    m_CharacterPanels[i].transform.DOPunchScale(FOCUSED_PANEL_INTRO_SQUASH, PANELS_OUTRO_DURATION, PANELS_OUTRO_VIBRATO, PANELS_OUTRO_ELASTICITY).SetEase(Ease.OutCubic);
                }
                else
                {
                    m_CharacterPanels[i].transform.DOMove(m_InitialPanelsPositions[i], PANELS_OUTRO_DURATION);
                }
            }

            // After 1.5 seconds the end-of-sequence announcements run, and they in turn lead to
            // ResetCollectionState.
            DelayCall.BySeconds(FINAL_OUTRO_DELAY, OnSequenceFinished, string.Empty);
        }

        public void MoveComicToPosition(float duration)
        {
            Vector3 currenLocalScale = m_ComicBookAnimationAnchor.transform.localScale;

            // Assigning parent keeps the world position, so the tween below starts from where the
            // comic is now.
            m_ComicBookAnimationAnchor.transform.parent = m_TargetComicBook.transform.parent;

            if(IsUpselling)
            {
                // The upsell comic is drawn at twice its current scale once it is moved into the
                // comic's parent.
                m_ComicBookAnimationAnchor.transform.localScale = currenLocalScale * 2.0f;
            }

            // The x and y targets are the new parent's origin, which is where the comic sits
            // inside that parent.
            Vector3 resultPos = Vector3.zero;
            resultPos.z = m_ComicBookAnimationAnchor.position.z;
            m_ComicBookAnimationAnchor.DOLocalMove(resultPos, duration).SetEase(Ease.InQuad);
        }

        public void ShowStoreButton(float duration)
        {
            // The pulse starts only after the scale tween completes.
            m_PanelToFocus.StoreButton.transform.DOScale(Vector3.one, duration).OnComplete(() => { m_PanelToFocus.PulseStoreButton(true); });
        }

        public void StartShakingComic()
        {
            // Stores the base rotation that the shake in Update moves around.
            m_InitialComicBookRotation = m_ComicBookAnimationAnchor.localRotation;

            if (!IsUpselling)
            {
                m_OpenButton.gameObject.SetActive(true);
                // Removing the handler before adding it keeps it attached once, even if this
                // method runs again.
                m_OpenButton.ButtonFiredResponse -= OnOpenButtonFired;
                m_OpenButton.ButtonFiredResponse += OnOpenButtonFired;

                // Fallback of 1.2 times 3 plus 1.0, which is 4.6 seconds; if the user does not tap
                // by then, the timer opens the comic itself.
                m_Timer = new Timer((COMIC_SHAKE_DURATION * 3) + COMIC_SHAKE_DELAY, false);
                m_Timer.m_OnDone = OnOpenButtonFired;
                m_Timer.Start();
            }
            else
            {
                m_UpsellStoreButton.m_Sprite = m_PanelToFocus.StoreButton.m_Sprite;
                // Points the panel's press-scale effect at the upsell store button, so the panel
                // button reacts to presses on the upsell button; ClearUpsell reverses this.
                m_PanelToFocus.StoreButton.GetComponentInChildren<ScaleOnButtonPressed>(true).ControllingButton = m_UpsellStoreButton;

                m_UpsellStoreButton.gameObject.SetActive(true);
                m_CloseUpsellButton.SetActive(true);

                m_CloseUpsellButton.ButtonFiredResponse -= OnCloseUpsellButtonFired;
                m_CloseUpsellButton.ButtonFiredResponse += OnCloseUpsellButtonFired;

                SingletonComponent<AnouncementTriggering>.Instance.ComicBookUpsell(m_CharacterName);
            }


            ShakeComic();
        }

        public void ResetView()
        {
            foreach (CollectionCharacterPanel i_CharacterPanel in m_CharacterPanels)
            {
                i_CharacterPanel.gameObject.SetActive(true);
            }

            if (m_TargetComicBook != null)
            {
                m_TargetComicBook.gameObject.SetActive(true);
            }

            // IsUpselling is read before UpsellingComicBook is cleared at the end of this block;
            // clearing it earlier would skip the whole block.
            if (IsUpselling)
            {
                ClearUpsell();

                m_ComicBookAnimationAnchor.gameObject.SetActive(false);
                m_CloseUpsellButton.SetActive(false);

                m_PanelToFocus.PulseStoreButton(false);
                
                ResetCollectionState();

                // Stops the timeline and rewinds it to time 0, and Evaluate applies that first
                // frame so the scene shows the start pose.
                m_UpsellIntroTimeline.Stop();
                m_UpsellIntroTimeline.time = 0.0f;
                m_UpsellIntroTimeline.Evaluate();

                ClearComicBookShakeTween();

                SingletonComponent<ComicBookDataManager>.Instance.UpsellingComicBook = null;
            }

            if (m_PanelToFocus != null)
            {
                m_PanelToFocus.Initialize();
            }
        }

        public void UpsellTransformComic()
        {
            m_TargetComicBook.gameObject.SetActive(true);
            m_UpsellComicAnchor.SetActive(false);
            
            SingletonComponent<ComicBookDataManager>.Instance.UpsellingComicBook = null;

            m_PanelToFocus.Initialize();
        }

        public void OnFocusLost()
        {
            // Stops the shake, the upsell buttons and the timeline, but leaves UpsellingComicBook
            // set, so IsUpselling stays true afterwards.
            if (IsUpselling)
            {
                ClearComicBookShakeTween();
                ClearUpsell();

                m_UpsellIntroTimeline.Stop();

                SingletonComponent<AnouncementTriggering>.Instance.HideCurrentAnouncement();
            }
        }

        public void PlaySFX(string sfxKey)
        {
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = sfxKey });
        }

        public void StopSFX(string sfxKey)
        {
            // Asks for the sound named by sfxKey to be cancelled, by sending a stop event that
            // carries that key.
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
            {
                Key = "STOP_SFX_EVENT",
                SFXToCancel = sfxKey
            });
        }

        private void StartSequence()
        {
            if (!IsUpselling)
            {
                // Play followed by a reset to time 0 and Evaluate restarts the timeline from the
                // beginning and applies its first frame at once.
                m_IntroTimeline.Play();
                m_IntroTimeline.time = 0.0f;
                m_IntroTimeline.Evaluate();
            }
            else
            {
                m_UpsellIntroTimeline.Play();
                m_UpsellIntroTimeline.time = 0.0f;
                m_UpsellIntroTimeline.Evaluate();
            }
        }

        private void PositionComicBookFromTransformData()
        {
            // The stored position is taken as an offset from this object: WorldPosition (100, -40)
            // with this object at (0, 200) places the anchor at (100, 160), keeping the anchor's
            // own z.
            Vector3 localPos = m_ComicBookTransformData.WorldPosition + transform.position;
            localPos.z = m_ComicBookAnimationAnchor.position.z;

            m_ComicBookAnimationAnchor.position = localPos;
        }

        private void InitializePanels()
        {
            //position scroller on panel to focus
            m_Scroller.SnapToLocal(-m_PanelToFocus.transform.localPosition);

            // Read after the scroller snap, so it is the focused panel's on-screen position that
            // the other panels are sorted against.
            m_TargetPanelInitialPosition = m_PanelToFocus.transform.position;

            m_InitialPanelsPositions.Clear();

            foreach (CollectionCharacterPanel i_CharacterPanel in m_CharacterPanels)
            {
                // Positions are recorded before anything is moved, so they are the targets used
                // when the panels animate back.
                m_InitialPanelsPositions.Add(i_CharacterPanel.transform.position);

                if (i_CharacterPanel == m_PanelToFocus)
                {
                    i_CharacterPanel.gameObject.SetActive(true);

                    // Saved so that ResetCollectionState can put the panel back under its scroller
                    // parent.
                    m_CurrentPanelInitialParent = i_CharacterPanel.transform.parent;

                    i_CharacterPanel.transform.parent = m_CurrentPanelAnimationTransform;

                    //move panel to focus position
                    Vector3 focusPos = m_CurrentPanelAnimationTransform.position;
                    focusPos.z = i_CharacterPanel.transform.position.z;
                    i_CharacterPanel.transform.position = focusPos;
                }
                else
                {
                    // Mathf.Sign returns 1 for 0, so panels level with the focused one go up; with
                    // a size of 5, a panel at y 3 above a focus at y 1 moves to y 8.
                    float yDirection = Mathf.Sign(i_CharacterPanel.transform.position.y - m_TargetPanelInitialPosition.y);
                    i_CharacterPanel.transform.position += Vector3.up * yDirection * CameraManager.Instance.GUICamera.orthographicSize;

                    i_CharacterPanel.gameObject.SetActive(false);
                }
            }
        }

        private void OnSequenceFinished()
        {
            ShowSequenceFinishedAnouncements();
        }

        private void ShowComicBookOpeningAnouncements()
        {
            // The list holds one entry, which passes no completion callback.
            m_AnouncementsList = new List<AnouncementFunction>()
            {
                () => { return Anouncer.FirstComicWon(null); }
            };

            for (int i = 0; i < m_AnouncementsList.Count; i++)
            {
                bool triggered = m_AnouncementsList[i]();

                if (triggered)
                {
                    break;
                }
            }
        }

        private void ShowSequenceFinishedAnouncements()
        {
            // Checked in order, and the first announcement that reports it was triggered ends the
            // loop; each one is given ResetCollectionState as its callback.
            m_AnouncementsList = new List<AnouncementFunction>()
            {
                () => { return Anouncer.AllComicsDone(ResetCollectionState); },
                () => { return Anouncer.OutOfComicBooksToUnlock(ResetCollectionState); }
            };

            bool triggered = false;

            for (int i = 0; i < m_AnouncementsList.Count; i++)
            {
                triggered = m_AnouncementsList[i]();

                if (triggered)
                {
                    break;
                }
            }

            // With no announcement shown, the collection is restored at once.
            if (!triggered)
            {
                ResetCollectionState();
            }
        }

        private void ResetCollectionState()
        {
            ActivateScroller(true);

            foreach (CollectionCharacterPanel i_CharacterPanel in m_CharacterPanels)
            {
                if (i_CharacterPanel == m_PanelToFocus)
                {
                    // Only the focused panel was reparented, so only it is put back, and its scale
                    // is reset after the punch tweens.
                    i_CharacterPanel.transform.parent = m_CurrentPanelInitialParent;
                    i_CharacterPanel.transform.localScale = Vector3.one;
                }
            }

            m_ScrollBar.Show(false);

            m_MainMenuContext.SetCurrentState(eMainMenuStateId.MAINMENU_COLLECTION_SCREEN_STATE.ToString());

            if (m_CachedBackButtonCallback != null)
            {
                SingletonComponent<FlowManager>.Instance.OnBackButtonPressed = m_CachedBackButtonCallback;
                // Cleared after restoring, so a second call cannot overwrite a handler set in the
                // meantime.
                m_CachedBackButtonCallback = null;
            }

            m_HomeButtonPulseHint.ForceLoop(true);
        }

        private void ShakeComic()
        {
            // Kills any running pass first, so two tweens never write the ratio at once.
            if (m_ComicShakeTweener != null)
            {
                m_ComicShakeTweener.Kill();
                m_ComicShakeTweener = null;
            }

            m_ShakeComicRatio = 0.0f;
            // Each pass waits 1 second, eases from 0 to 1 over 1.2 seconds, and then calls this
            // method again, so the shake loops until ClearComicBookShakeTween kills it.
            m_ComicShakeTweener = DOTween.To(() => m_ShakeComicRatio, AssignShakeRatio, 1.0f, COMIC_SHAKE_DURATION).SetDelay(1.0f).SetEase(Ease.OutCubic).OnComplete(ShakeComic);
        }
        private void AssignShakeRatio(float ratio)
        {
            // The ratio rests at 0 only at the start of a pass, so the shake sound plays once per
            // pass.
            if(m_ShakeComicRatio == 0.0f && ratio > m_ShakeComicRatio)
            {
                PlaySFX(COMIC_SHAKE_SFX);
            }

            m_ShakeComicRatio = ratio;
        }

        private void OnOpenButtonFired()
        {
            // Reached either by a tap or by the fallback timer; the handler is removed and the
            // timer stopped in ClearComicBookShakeTween.
            m_OpenButton.ButtonFiredResponse -= OnOpenButtonFired;
            m_OpenButton.gameObject.SetActive(false);
            ShowComicBookOpeningAnouncements();
            ClearComicBookShakeTween();

            m_IntroTimeline.Stop();
            m_AfterTapTimeline.Play();
        }

        private void OnCloseUpsellButtonFired()
        {
            m_CloseUpsellButton.ButtonFiredResponse -= OnCloseUpsellButtonFired;
            m_CloseUpsellButton.SetActive(false);
            SingletonComponent<AnouncementTriggering>.Instance.HideCurrentAnouncement();

            m_UpsellIntroTimeline.Stop();
            m_UpsellCloseTimeline.Play();
            ClearComicBookShakeTween();
            ClearUpsell();
        }

        private void ClearUpsell()
        {
            if (m_PanelToFocus != null)
            {
                m_PanelToFocus.StoreButton.SetActive(true);
                // The store button is activated first because GetComponentInChildren without
                // includeInactive skips inactive objects.
                m_PanelToFocus.StoreButton.GetComponentInChildren<ScaleOnButtonPressed>().ControllingButton = m_PanelToFocus.StoreButton;

                m_UpsellStoreButton.gameObject.SetActive(false);
                m_PanelToFocus.PulseStoreButton(false);
            }
        }

        private void ClearComicBookShakeTween()
        {
            if (m_Timer != null)
            {
                m_Timer.Stop();
            }

            if (m_ComicShakeTweener != null)
            {
                m_ComicShakeTweener.Kill();
                m_ComicShakeTweener = null;
                m_ShakeComicRatio = 0.0f;
            }

            // Stops the shake sound, which AssignShakeRatio starts again on every pass.
            StopSFX(COMIC_SHAKE_SFX);

            // Puts the comic back to its base angle; clearing the value also stops Update from
            // rotating it.
            if (m_InitialComicBookRotation != null) { m_ComicBookAnimationAnchor.localRotation = m_InitialComicBookRotation.Value; }
            m_InitialComicBookRotation = null;
        }

        private void HandlePlaybackDurationEvent(PlaybackDurationEvent eventData)
        {
            if (eventData.Key == NEW_COMIC_AUDIO_EVENT)
            {
                // Unsubscribes after the first matching reply, so the timer is started only once
                // per sequence.
                GameEventDispatcher.RemoveEventHandler<PlaybackDurationEvent>(HandlePlaybackDurationEvent);

                m_ComicRevealMusicTimer.m_OnDone = OnRevealMusicPlayed;
                // Waits for the reported length of the reveal music before the main menu music is
                // started again.
                m_ComicRevealMusicTimer.Start(eventData.Duration);
            }
        }

        private void OnRevealMusicPlayed()
        {
            GameEventDispatcher.DispatchEvent(new MusicAudioEvent()
            {
                Key = "MAIN_MENU_MUSIC"
            });

            // Clears the callback so that a later run of this timer does not switch the music
            // again.
            m_ComicRevealMusicTimer.m_OnDone = null;
        }

        /// <summary>
        /// Returns true when the announcement was shown, which stops the loops that try each entry
        /// in turn.
        /// </summary>
        private delegate bool AnouncementFunction();
    }
}
