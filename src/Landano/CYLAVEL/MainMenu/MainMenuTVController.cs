/*
 * Shows the main-menu TV screen. While capture is on, a disabled camera is rendered into a texture
 * every frame. The quad's scale is tweened to switch the screen on and off, and the play buttons
 * are enabled only once turn-on finishes. Turn-off disables the buttons at once and stops glow and
 * capture only when the shrink completes; m_OnTvToggled reports each switch as it begins. When a
 * newly unlocked micro game exists and the start announcement was seen, a timer alternates the
 * play icon with that comic's icon, paused while a play button is held. A focus mode tightens a
 * vignette and releases it on the next play-button fire.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.ComicBookSystem;
using Landano.CYLAVEL.MicroGames;
using Landano.CYLAVEL.Common;

namespace Landano.CYLAVEL.MainMenu
{
    public class MainMenuTVController : MonoBehaviour
    {
        /// <summary>
        /// Texture width in pixels; the height is derived from it.
        /// </summary>
        private const int RENDER_TEXTURE_WIDTH = 512;
        /// <summary>
        /// Height over width: 512 * 0.5625 = 288, a 16:9 texture.
        /// </summary>
        private const float RENDER_TEXTURE_ASPECT_RATIO = 0.5625f;
        private const float TV_ANIMATION_DRATION = 0.3f;
        /// <summary>
        /// The off-state scale leaves a thin sliver rather than collapsing to zero.
        /// </summary>
        private const float TV_ANIMATION_SCALE_TO = 0.02f;
        private const string TV_VIGNETTE_RADIUS_KEY = "_Radius";
        private const string TV_ON_AUDIO_KEY = "TV_ON";
        /// <summary>
        /// Also used as the delay between the two axis tweens in the on and off transitions.
        /// </summary>
        private const float TV_VIGNETTE_END_VALUE = 0.15f;

        private const float NEW_COMIC_PLAY_BUTTON_SWITCH_TIME = 5f;

        [SerializeField]
        private UIButton[] m_PlayButtons;
        [SerializeField]
        private RenderTexture m_RenderTexture;
        [SerializeField]
        protected MeshRenderer m_CaptureQuad;
        [SerializeField]
        protected Camera m_CaptureCam;
        [SerializeField]
        protected Renderer m_TVGlow;
        [SerializeField]
        protected Transform m_TVFocusLayer;
        [SerializeField]
        protected MeshRenderer m_VignetteRenderer;
        [SerializeField]
        protected UIButton m_PlayButton;

        [Header("New Comic")]
        [SerializeField]
        private GameObject m_NewComicAnchor;
        [SerializeField]
        private LandanoSprite m_NewComicIcon;
        [SerializeField]
        private GameObject m_PlayIconAnchor;
        [SerializeField]
        private GameObject m_NewComicPersistentVisuals;

        /// <summary>
        /// Raised with true when turn-on begins and false when turn-off begins, not when the
        /// animations finish.
        /// </summary>
        public Action<bool> m_OnTvToggled;

        /// <summary>
        /// Gates the explicit per-frame render in Capture.
        /// </summary>
        private bool m_IsCapturing = false;

        /// <summary>
        /// True only when a matching micro game was found; the play-button handlers act only while
        /// it is set.
        /// </summary>
        private bool m_HasNewComic;

        /// <summary>
        /// Set only when the texture came from GetTemporary here, so OnDestroy releases that one
        /// and leaves an inspector-assigned texture alone.
        /// </summary>
        private bool m_OwnsRenderTexture;

        /// <summary>
        /// Zero-length placeholder so Update can tick a timer before any new-comic timer exists.
        /// </summary>
        private Timer m_NewComicTimer = new Timer(0f);

        private void Awake()
        {
            // Runs before capture is enabled so the camera already targets the texture.
            InitRenderTexture(ref m_RenderTexture, m_CaptureQuad);

            EnableCapture();
        }

        private void Start()
        {
            InitializeNewComicVisual();

            foreach(UIButton button in m_PlayButtons)
            {
                button.ButtonDownResponse += OnPlayButtonDown;
                button.ButtonUpResponse += OnPlayButtonUp;
            }
        }

        void OnDestroy()
        {
            foreach (UIButton button in m_PlayButtons)
            {
                button.ButtonDownResponse -= OnPlayButtonDown;
                button.ButtonUpResponse -= OnPlayButtonUp;
            }

            if (m_OwnsRenderTexture == true && m_RenderTexture != null)
            {
                // Pairs with the GetTemporary call in InitRenderTexture.
                RenderTexture.ReleaseTemporary(m_RenderTexture);
            }
        }

        protected void Update()
        {
            Capture();

            m_NewComicTimer.Update();
        }

        public void ShowFocusAttentionTransition()
        {
            PlayTurnOnTransition();

            // The focus layer stays active until the vignette-out tween completes.
            m_TVFocusLayer.gameObject.SetActive(true);

            // Narrows the vignette radius to 0.15 over 0.3 seconds.
            m_VignetteRenderer.material.DOFloat(TV_VIGNETTE_END_VALUE, TV_VIGNETTE_RADIUS_KEY, TV_ANIMATION_DRATION);

            // ShowVignetteAnimationOut removes this subscription itself, so it reacts to one fire.
            m_PlayButton.ButtonFiredResponse += ShowVignetteAnimationOut;
        }

        [ContextMenu("Turn TV On")]
        public void PlayTurnOnTransition(bool immediate = false)
        {
            // Kills running scale tweens so an unfinished turn-off cannot complete later and call
            // OnTurnedOff, which would stop capture.
            m_CaptureQuad.transform.DOKill();

            EnableCapture();

            m_TVGlow.enabled = true;

            if (immediate == true)
            {
                // Jumps to full size and enables the buttons at once, with no sound.
                m_CaptureQuad.transform.localScale = Vector3.one;

                OnTurnedOn();
            }
            else
            {
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = TV_ON_AUDIO_KEY });

                // Width opens first; height starts 0.15 seconds later and its completion enables
                // the buttons, about 0.45 seconds in total.
                m_CaptureQuad.transform.DOScaleX(1f, TV_ANIMATION_DRATION).SetEase(Ease.OutExpo);

                m_CaptureQuad.transform.DOScaleY(1f, TV_ANIMATION_DRATION).SetDelay(TV_VIGNETTE_END_VALUE).OnComplete(OnTurnedOn).SetEase(Ease.OutExpo);
            }

            if (m_OnTvToggled != null) m_OnTvToggled(true);
        }

        [ContextMenu("Turn TV Off")]
        public void PlayTurnOffTransition(bool immediate = false)
        {
            if (immediate == true)
            {
                // Collapses both axes to 0.02 and stops capture at once.
                m_CaptureQuad.transform.localScale = new Vector3(TV_ANIMATION_SCALE_TO, TV_ANIMATION_SCALE_TO, 1f);

                OnTurnedOff();
            }
            else
            {
                // Height collapses first; width follows after 0.15 seconds, and only its
                // completion stops glow and capture.
                m_CaptureQuad.transform.DOScaleY(TV_ANIMATION_SCALE_TO, TV_ANIMATION_DRATION).SetEase(Ease.InExpo);

                m_CaptureQuad.transform.DOScaleX(TV_ANIMATION_SCALE_TO, TV_ANIMATION_DRATION).SetDelay(TV_VIGNETTE_END_VALUE).OnComplete(OnTurnedOff).SetEase(Ease.InExpo);
            }

            //to be certain the user cant click the buttons while tv is turning off
            for(int i = 0; i < m_PlayButtons.Length; i++)
            {
                m_PlayButtons[i].SetEnabled(false);
            }

            if (m_OnTvToggled != null) m_OnTvToggled(false);
        }

        public void InitializeNewComicVisual()
        {
            // Both new-comic visuals start hidden and are shown only when a matching micro game is
            // found.
            m_NewComicPersistentVisuals.SetActive(false);
            m_NewComicAnchor.SetActive(false);

            List<string> newlyUnlockedMicroGames = ComicBookUtility.GetNewlyUnlockedMicroGames();

            // Needs a non-empty list and the start-game announcement already seen; only the first
            // newly unlocked id is used.
            m_HasNewComic = newlyUnlockedMicroGames != null && newlyUnlockedMicroGames.Count > 0 && Common.CYLAVELSaveDataHandler.HasSeenStartGameAnnouncement;

            if (m_HasNewComic == true)
            {
                //let's set the new comic icon
                MicroGameData microGame = SingletonComponent<ComicBookDataManager>.Instance.MicroGameProvider.MicroGameList.MicroGames.Find(x => x.MicroGameID == newlyUnlockedMicroGames[0]);

                if(microGame != null)
                {
                    m_NewComicPersistentVisuals.SetActive(true);
                    m_NewComicAnchor.SetActive(true);
                    m_NewComicIcon.SwitchSprite(microGame.ComicBookSpriteKey);

                    // Replaces the placeholder with a 5-second timer that fires
                    // AlternateNewComicVisual.
                    m_NewComicTimer = new Timer(NEW_COMIC_PLAY_BUTTON_SWITCH_TIME);
                    m_NewComicTimer.m_OnDone = AlternateNewComicVisual;
                    m_NewComicTimer.Start();

                    // Starts with the comic icon shown and the play icon hidden.
                    m_NewComicAnchor.transform.localScale = Vector3.one;
                    m_PlayIconAnchor.transform.localScale = Vector3.zero;
                }
                else
                {
                    // Cleared so the press handlers leave the visuals alone when no data matched.
                    m_HasNewComic = false;
                }
            }
        }

        private void Capture()
        {
            if(m_IsCapturing == true)
            {
                // The camera is kept disabled, so it draws only through this explicit Render call.
                m_CaptureCam.Render();
            }
        }

        private void InitRenderTexture(ref RenderTexture renderTexture, Renderer renderer)
        {
            if(renderTexture == null)
            {
                //Width is set, all other sizes are calculated by an aspect ratio
                int width = Mathf.FloorToInt(RENDER_TEXTURE_WIDTH);
                // 512 * 0.5625 = 288 exactly, so the texture is 512x288.
                int height = Mathf.FloorToInt(RENDER_TEXTURE_WIDTH * RENDER_TEXTURE_ASPECT_RATIO);

                //Create RT and assign to renderer
                renderTexture = RenderTexture.GetTemporary(width, height, 24);
                m_OwnsRenderTexture = true;
                // Set on the shared material, so every renderer using that material shows this
                // texture.
                renderer.sharedMaterial.mainTexture = renderTexture;
            }

            // Applies whether the texture was created here or assigned in the inspector.
            m_CaptureCam.enabled = false;
            // 1 / 0.5625 ≈ 1.78, matching the 512x288 texture.
            m_CaptureCam.aspect = 1 / RENDER_TEXTURE_ASPECT_RATIO;
            m_CaptureCam.targetTexture = renderTexture;
        }

        private void DisableCapture()
        {
            m_IsCapturing = false;
            // EnableCapture never re-enables the camera; it renders only through Capture.
            m_CaptureCam.enabled = false;
            // The screen quad is hidden along with stopping renders.
            m_CaptureQuad.enabled = false;
        }

        private void EnableCapture()
        {
            m_IsCapturing = true;
            m_CaptureQuad.enabled = true;
        }

        private void OnTurnedOn()
        {
            for (int i = 0; i < m_PlayButtons.Length; i++)
            {
                m_PlayButtons[i].SetEnabled(true);
            }
        }

        private void OnTurnedOff()
        {
            m_TVGlow.enabled = false;
            DisableCapture();
        }

        private void ShowVignetteAnimationOut()
        {
            // Widens the radius back to 1, then hides the focus layer.
            m_VignetteRenderer.material.DOFloat(1, TV_VIGNETTE_RADIUS_KEY, TV_ANIMATION_DRATION).OnComplete(ResetVignette);

            // Removed so later play-button fires do not replay the vignette-out.
            m_PlayButton.ButtonFiredResponse -= ShowVignetteAnimationOut;
        }

        private void ResetVignette()
        {
            if(m_TVFocusLayer != null)
            {
                m_TVFocusLayer.gameObject.SetActive(false);
            }
        }

        private void OnPlayButtonDown()
        {
            if (m_HasNewComic == true)
            {
                // Tweens are killed first so an alternation in flight cannot overwrite the forced
                // scales.
                m_PlayIconAnchor.transform.DOKill();
                m_NewComicAnchor.transform.DOKill();

                // Holding play shows the play icon and freezes the alternation.
                m_PlayIconAnchor.transform.localScale = Vector3.one;
                m_NewComicAnchor.transform.localScale = Vector3.zero;

                m_NewComicTimer.Stop();
            }
        }

        private void OnPlayButtonUp()
        {
            if (m_HasNewComic == true)
            {
                // Resumes the alternation timer when the button is released.
                m_NewComicTimer.Start();
            }
        }

        private void AlternateNewComicVisual()
        {
            // Exact vector equality: true only when the play icon sits at full scale.
            if (m_PlayIconAnchor.transform.localScale == Vector3.one)
            {
                // Both anchors are snapped to their start scales before tweening.
                m_PlayIconAnchor.transform.localScale = Vector3.one;
                m_NewComicAnchor.transform.localScale = Vector3.zero;

                // Play icon shrinks over 0.5 seconds; the comic icon grows after 0.6 seconds,
                // leaving 0.1 seconds with neither shown.
                m_PlayIconAnchor.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBounce);
                m_NewComicAnchor.transform.DOScale(Vector3.one, 0.5f).SetDelay(0.6f).SetEase(Ease.OutBounce);
            }
            else
            {
                m_NewComicAnchor.transform.localScale = Vector3.one;
                m_PlayIconAnchor.transform.localScale = Vector3.zero;

                m_NewComicAnchor.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBounce);
                // Here the play icon starts growing after 0.25 seconds, overlapping the comic
                // icon's shrink.
                m_PlayIconAnchor.transform.DOScale(Vector3.one, 0.5f).SetDelay(0.25f).SetEase(Ease.OutBounce);
            }

            // Restarted on each callback so the swap repeats every 5 seconds.
            m_NewComicTimer.Restart();
        }
    }
}
