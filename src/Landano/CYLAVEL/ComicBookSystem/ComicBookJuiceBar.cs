/*
 * Drives the progress bar toward the next comic. Initialize clones the fill material, records the
 * bar's world-space edges in the shader, and snaps the fill to the manager's saved ratio. OnShown
 * then sets a target ratio, and Update eases the shown ratio toward it each frame, writing the
 * result into the material. When the fill reaches the end, Update plays a one-shot timeline once
 * and then the loop timeline. The cover sprite follows the character of the comic the manager will
 * unlock next.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Landano.CYLAVEL.Common;

namespace Landano.CYLAVEL.ComicBookSystem
{
    public class ComicBookJuiceBar : TimelineUIPanel
    {
        // - consts - //
        private const string MIN_PROPERTY_NAME  = "_Min";
        private const string MAX_PROPERTY_NAME  = "_Max";
        private const float  MAX_RATIO          = 1.0f;
        /// <summary>
        /// Lerp factor per second: at 60 fps about 8% of the remaining gap closes each frame, so
        /// the fill eases out and never quite arrives, hence the snap near 1.
        /// </summary>
        private const float FILL_SPEED          = 5.0f;

        // - Serialized - //
        [SerializeField] private MeshRenderer m_FillRenderer;
        [SerializeField] private LandanoSprite m_ComicSprite;
        [SerializeField] private PlayableDirector m_OnFullTimeline;
        [SerializeField] private PlayableDirector m_FullLoopTimeline;
        [SerializeField] private GameObject m_FillOverlay;

        /// <summary>
        /// Chooses which cover suffix SwitchComicSprite requests from ComicBookUtility.
        /// </summary>
        [Header("Use true if using the high res Atlas, and false if using the low res atlas.")]
        [SerializeField] private bool m_UseComicHighRes;

        // - Private members - // 
        private Material m_FillMaterial;
        private float m_TargetRatio;
        /// <summary>
        /// m_TargetRatio is where the fill is heading; m_CurrentRatio is what is drawn now.
        /// </summary>
        private float m_CurrentRatio;

        /// <summary>
        /// World-space width read from the renderer's bounds at Initialize time and reused by
        /// UpdateVisual.
        /// </summary>
        private float m_RendererWidth;
        private bool m_IsInitialized;

        // - Life cycle - //
        protected void Start()
        {
            // Initialize may already have been called by other code before Start, so it is not run
            // twice.
            if(!m_IsInitialized)
            {
                Initialize();
            }
        }

        protected override void Update()
        {
            base.Update();

            float oldRatio = m_CurrentRatio;
            m_CurrentRatio = Mathf.Lerp(m_CurrentRatio, m_TargetRatio, FILL_SPEED * Time.deltaTime);

            // Play the corresponding timeline when the bar reaches fully the end.
            if (m_CurrentRatio >= 1.0f - 0.005f)
            {
                // Snaps to exactly 1 once within 0.005, since the easing alone would not reach it.
                m_CurrentRatio = 1.0f;

                // The frame that crosses into full plays the one-shot timeline; every later frame
                // while full calls Play on the loop timeline again.
                if (oldRatio < 1.0f)
                {
                    m_OnFullTimeline.Play();
                }
                else
                {
                    m_FullLoopTimeline.Play();
                }
            }

            UpdateVisual();
        }

        public void Initialize()
        {
            // Should not be show if the player have everything.
            gameObject.SetActive(!ComicBookDataManager.Instance.HasCollectedEverything());

            // Setting the object inactive when everything is collected also stops Update from
            // running.
            m_IsInitialized = true;

            if (m_FillOverlay != null)
            {
                m_FillOverlay.SetActive(false);
            }

            // The clone gives this bar its own material so its _Min and _Max values do not change
            // other renderers sharing the asset; the null check stops repeat Initialize calls from
            // cloning again.
            if (m_FillMaterial == null)
            {
                // Clone the material.
                m_FillMaterial = new Material(m_FillRenderer.sharedMaterial);
                // Apply it.
                m_FillRenderer.sharedMaterial = m_FillMaterial;
            }

            // Register the min value.
            m_RendererWidth = m_FillRenderer.bounds.size.x;
            // _Min and _Max span the renderer's width centred on the transform's x, e.g. width 4
            // at x = 0 gives -2 and 2.
            m_FillMaterial.SetFloat(MIN_PROPERTY_NAME, transform.position.x - m_RendererWidth / 2.0f);
            m_FillMaterial.SetFloat(MAX_PROPERTY_NAME, transform.position.x + m_RendererWidth / 2.0f);

            // Reloads the saved counters so the ratio read next matches what was last persisted.
            ComicBookDataManager.Instance.LoadProgression();
            SetRatio(ComicBookDataManager.Instance.CurrentProgressionRatio, false);
            SwitchComicSprite();
        }

        /// <summary>
        /// With lerp false the fill snaps and redraws now; the target is always updated so Update
        /// does not pull the fill back toward an old value.
        /// </summary>
        public void SetRatio(float ratio, bool lerp)
        {
            // The fill amount is stored in the material.
            if (!lerp)
            {
                m_CurrentRatio = ratio;
                UpdateVisual();
            }

            m_TargetRatio = ratio;
        }

        public void SwitchComicSprite()
        {
            // Retrieve the next comic to unlock and set the sprite switch accordingly.
            string nextComic = ComicBookDataManager.Instance.GetNextGameToUnlock(false);
            // An empty target, with everything collected, resolves silently to the fallback
            // character.
            MicroGames.eCharacterName character = ComicBookDataManager.Instance.GetCharacterForMiniGame(nextComic);
            string spriteName = ComicBookUtility.GetComicSpriteNameForCharacter(character, m_UseComicHighRes);
            m_ComicSprite.SwitchSprite(spriteName);
        }

        public void CompleteTimer()
        {
            // Only a running timer is stopped, and its done event is then raised directly instead
            // of waiting for it to elapse.
            if (m_Timer.IsStarted &&
                !m_Timer.IsDone)
            {
                m_Timer.Stop();
                m_Timer.m_OnDone.Invoke();
            }
        }

        protected override void OnShown()
        {
            base.OnShown();
            // Animates from the ratio already shown to the latest one, so progress earned since
            // Initialize fills visibly.
            SetRatio(ComicBookDataManager.Instance.CurrentProgressionRatio, true);
        }

        private void UpdateVisual()
        {
            if (m_FillMaterial != null)
            {
                // Moves _Max from the left edge by width × ratio, e.g. width 4 at x = 0 with ratio
                // 0.5 gives 0. It uses the current x while _Min keeps its Initialize value.
                m_FillMaterial.SetFloat(ComicBookJuiceBar.MAX_PROPERTY_NAME, transform.position.x - m_RendererWidth / 2.0f + m_RendererWidth * m_CurrentRatio);
            }
        }
    }
}
