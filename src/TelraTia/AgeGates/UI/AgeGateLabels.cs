/*
 * Component that holds the age gate's text fields and exposes each one as a string property.
 * Getters return an empty string for an unassigned field. Setters hide a field's object whenever
 * its text is null or empty.
 */
namespace TelraTia.AgeGates.UI
{
    using UnityEngine;
    using TelraTia.BelnoTra;

    public class AgeGateLabels : MonoBehaviour, IAgeGateLabels
    {
		#region FIELDS

        [SerializeField] private BUIText m_ChallengePromptText  = default;
        [SerializeField] private BUIText m_TitleText            = default;
        [SerializeField] private BUIText m_TopTitleText         = default;
        [SerializeField] private BUIText m_MiddleTitleText      = default;
        [SerializeField] private BUIText m_UserInputText        = default;

		#endregion


		#region PROPERTIES

        /// <summary>
        /// These two expose the components themselves rather than their text.
        /// </summary>
        public BUIText TopTitleText         { get { return m_TopTitleText; } }
        public BUIText TitleText            { get { return m_TitleText; } }

		#endregion


		#region PROPERTIES (PUBLIC)

        public string ChallengePrompt
        {
            get { return GetValue(m_ChallengePromptText); }
            set { SetValue(m_ChallengePromptText, value); }
        }

        public string Title
        {
            get { return GetValue(m_TitleText); }
            set { SetValue(m_TitleText, value); }
        }

        public string TopTitle
        {
            get { return GetValue(m_TopTitleText); }
            set { SetValue(m_TopTitleText, value); }
        }

        public string MiddleTitle
        {
            get { return GetValue(m_MiddleTitleText); }
            set { SetValue(m_MiddleTitleText, value); }
        }

        public string UserInput
        {
            get { return GetValue(m_UserInputText); }
            set { SetValue(m_UserInputText, value); }
        }

		#endregion



		#region METHODS (STATIC)

        private static string GetValue(BUIText text)
        {
            // Default returned for an unassigned field.
            var retVal = string.Empty;

            if (text != null)
            {
                retVal = text.Value;
            }

            return retVal;
        }

        /// <summary>
        /// An unassigned field is ignored. Otherwise, for example, Title = "" deactivates the title
        /// object and stores the empty text, and a later non-empty value shows it again.
        /// </summary>
        private static void SetValue(BUIText text, string value)
        {
            if (text != null)
            {
                var isVisible = !string.IsNullOrEmpty(value);
                text.gameObject.SetActive(isVisible);
                text.Value = value;
            }
        }

		#endregion
	}
}
