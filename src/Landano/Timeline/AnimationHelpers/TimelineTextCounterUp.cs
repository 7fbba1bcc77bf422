/*
 * Writes a whole number between InitialValue and TargetValue into the text meshes inherited from
 * TimelineRendererUpdater. The value depends on m_Ratio, which ranges from 0 to 1. UpdateRenderers
 * rebuilds the text only when the ratio differs from the last one applied, and FormatValue lets
 * subclasses change how the number is shown.
 */
using UnityEngine;

namespace Landano.Timeline.AnimationHelpers
{
    public class TimelineTextCounterUp : TimelineRendererUpdater
    {
        [SerializeField] private int m_DebugTargetValue;
        [SerializeField] private int m_DebugInitialValue = 0;

        [Range(0f, 1f)]
        [SerializeField] private float m_Ratio;
        /// <summary>
        /// This starts at 0, so a ratio of 0 triggers no update; Awake has already shown
        /// FormatValue(0).
        /// </summary>
        private float m_PreviousRatio;


        #region Properties

        public int InitialValue
        {
            get; set;
        }

        public int TargetValue
        {
            get; set;
        }

        #endregion

        #region Unity Methods

        protected override void Awake()
        {
            base.Awake();
            // Shows 0 whatever InitialValue is, until the ratio first changes.
            SetText(FormatValue(0));
        }

        #endregion

        #region Event Methods

        protected override void UpdateRenderers()
        {
            if (m_Ratio != m_PreviousRatio)
            {
                m_PreviousRatio = m_Ratio;
                // The result rounds up. For example, with InitialValue 0, TargetValue 10 and ratio
                // 0.25, Lerp gives 2.5 and the text shows 3. Lerp also clamps the ratio to 0–1.
                var newValue = Mathf.CeilToInt(Mathf.Lerp(InitialValue, TargetValue, m_Ratio));
                SetText(FormatValue(newValue));

            }
        }

        #endregion

        #region Private Methods

        protected virtual string FormatValue(int value)
        {
            return value.ToString();
        }

        protected void SetText(string valueText)
        {
            for (var i = 0; i < m_TextMeshes.Count; i++)
            {
                m_TextMeshes[i].text = valueText;
            }
        }

        #endregion
    }
}
