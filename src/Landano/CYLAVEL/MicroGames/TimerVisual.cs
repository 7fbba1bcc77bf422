/*
 * Draws a countdown timer bar. Each clipped renderer's shader gets a visible range from a fixed
 * left edge to a right edge that moves with the timer ratio. A glow object follows that edge and
 * pulses from white towards red over the last part of the countdown. Awake subscribes to the run
 * context so that each new micro-game swaps the character portrait and resets the glow colour.
 */
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class TimerVisual : Common.TimelineUIPanel
    {
        private const string SHADER_MIN_PROPERTY_NAME = "_Min";
        private const string SHADER_MAX_PROPERTY_NAME = "_Max";

        private const float MAX_RATIO_TO_BEGIN_PULSE = 0.2f;
        private const float NUMBER_OF_TIMES_TO_PULSE = 4;

        [SerializeField] private Renderer[] m_ClippedRenderers;
        [SerializeField] private Transform m_ClipMin;
        [SerializeField] private Transform m_ClipMax;
        [SerializeField] private Transform m_GlowTransform;
        [SerializeField] private MeshRenderer m_GlowRenderer;
        [SerializeField] private GameScene.GameRunContext m_GameContext;
        [SerializeField] private LandanoSprite m_CharacterIcon;
        /// <summary>
        /// Extra right-edge offset per clipped renderer, matched by index, so it needs at least as
        /// many entries as m_ClippedRenderers.
        /// </summary>
        [SerializeField] float[] m_ClipRightOffsets = new float[1];

        Material m_GlowMaterial;
        Color m_GlowColor;

        Color m_DefaultColor = Color.white;

        protected override void Awake()
        {
            base.Awake();

            if(m_GlowRenderer != null)
            {
                // Reading .material gives this renderer its own material instance, so colour
                // changes do not reach other objects.
                m_GlowMaterial = m_GlowRenderer.material;

                m_GlowColor = m_DefaultColor;
            }

            m_GameContext.OnMicroGameInitialized += OnMicroGameInitialized;
        }

        public void UpdateVisual(float ratio)
        {
            // Ratio 0 places the edge at m_ClipMax and ratio 1 places it at m_ClipMin, so the bar
            // shrinks as the ratio rises.
            float xPos = Mathf.Lerp(m_ClipMax.position.x, m_ClipMin.position.x, ratio);

            for (int k = 0; k < m_ClippedRenderers.Length; k++)
            {
                // Writes to sharedMaterial, so every object using these materials is clipped in
                // the same way.
                m_ClippedRenderers[k].sharedMaterial.SetFloat(SHADER_MIN_PROPERTY_NAME, m_ClipMin.position.x);
                m_ClippedRenderers[k].sharedMaterial.SetFloat(SHADER_MAX_PROPERTY_NAME, xPos + m_ClipRightOffsets[k]);
            }

            Vector3 glowPosition = m_GlowTransform.position;
            glowPosition.x = xPos;
            m_GlowTransform.position = glowPosition;

            // Pulsing only happens while the timer runs and the ratio is strictly between 0.8 and
            // 1.
            if(m_GlowMaterial != null && !m_Timer.IsPaused && ratio > 1 - MAX_RATIO_TO_BEGIN_PULSE && ratio < 1)
            {
                // Maps ratio 0.8 to 1 onto scaledRatio 1 to 0, giving four full cosine cycles
                // across the window.
                float scaledRatio = (1 - ratio) / MAX_RATIO_TO_BEGIN_PULSE;

                // Pulsing low getting fast
                float val = Mathf.Cos(NUMBER_OF_TIMES_TO_PULSE * scaledRatio * Mathf.PI);
                // Shifts the cosine from -1..1 into 0..1, e.g. scaledRatio 0.875 gives
                // cos(3.5π)=0, then 0.5.
                val += 1;
                val *= 0.5f;

                float glowVal = Mathf.Lerp(0, 1, val);
                // Red stays at 1, so lowering green and blue moves the glow from white towards
                // red.
                m_GlowColor.b = glowVal;
                m_GlowColor.g = glowVal;

                m_GlowMaterial.color = m_GlowColor;
            }
        }

        void OnMicroGameInitialized(MicroGameData gameData, int difficulty)
        {
            m_CharacterIcon.SwitchSprite(gameData.CharacterPortraitInGame);

            if (m_GlowMaterial != null)
            {
                m_GlowMaterial.color = m_DefaultColor;
            }
        }
    }
}
