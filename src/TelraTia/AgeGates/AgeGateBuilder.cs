/*
 * Gathers age-gate options in fields, and ShowAgeGate packs them into a string-keyed parameter
 * dictionary that it passes to a named flow action for additive loading. The CLOSED_ACTION entry
 * chains OnClosed with the Closed handlers present at that moment. OnClosed turns the final result
 * into a Cancelled, Failed or Succeeded event. Entries from FlowParameters are merged last, so
 * they can replace any built-in key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TelraTia.AgeGates
{
	using BelnoTra.Styles;

	public class AgeGateBuilder
    {
        /// <summary>
        /// With DEFAULT, CreateFlowParameters adds no CHALLENGE_TYPE entry at all.
        /// </summary>
        [SerializeField]
        private AgeGate.eChallengeType m_ChallengeType = AgeGate.eChallengeType.DEFAULT;
        public AgeGate.eChallengeType ChallengeType
        {
            get { return m_ChallengeType; }
            set { m_ChallengeType = value; }
        }

        [SerializeField]
        private BUIStyleResource m_Style = null;
        public BUIStyleResource Style
        {
            get { return m_Style; }
            set { m_Style = value; }
        }

        [SerializeField]
        private bool m_SaveBirthYear = false;
        public bool SaveBirthYear
        {
            get { return m_SaveBirthYear; }
            set { m_SaveBirthYear = value; }
        }

        [SerializeField]
        private bool m_ShowCloseButton = true;
        public bool ShowChallengeMessage
        {
            get { return m_ShowChallengeMessage; }
            set { m_ShowChallengeMessage = value; }
        }

        [SerializeField]
        private bool m_ShowChallengeMessage = true;
        public bool ShowTitle
        {
            get { return m_ShowTitle; }
            set { m_ShowTitle = value; }
        }

        [SerializeField]
        private bool m_ShowTitle = true;
        public bool ShowCloseButton
        {
            get { return m_ShowCloseButton; }
            set { m_ShowCloseButton = value; }
        }

        [SerializeField]
        private bool m_ShowResultMessage = true;
        public bool ShowResultMessage
        {
            get { return m_ShowResultMessage; }
            set { m_ShowResultMessage = value; }
        }

        [SerializeField]
        private bool m_ShowLeavingAgeGate = true;
        public bool ShowLeavingAgeGate
        {
            get { return m_ShowLeavingAgeGate; }
            set { m_ShowLeavingAgeGate = value; }
        }

        [SerializeField]
        private bool m_FullScreenCloseButtonEnabled = true;
        public bool FullScreenCloseButtonEnabled
        {
            get { return m_FullScreenCloseButtonEnabled; }
            set { m_FullScreenCloseButtonEnabled = value; }
        }

        [SerializeField]
        private int m_MaxAttempts = 2;
        public int MaxAttempts
        {
            get { return m_MaxAttempts; }
            set { m_MaxAttempts = value; }
        }

        /// <summary>
        /// Name of the flow action that ShowAgeGate triggers; a null or empty name makes
        /// ShowAgeGate do nothing.
        /// </summary>
        [SerializeField]
        private string m_FlowAction = "GO_TO_AGE_GATE";
        public string FlowAction
        {
            get { return m_FlowAction; }
            set { m_FlowAction = value; }
        }

        /// <summary>
        /// Entries added here are copied into the parameters after the built-in keys, so any with
        /// the same name replaces them.
        /// </summary>
        public Dictionary<string, object> FlowParameters
        {
            get { return m_FlowParameters; }
        }

        /// <summary>
        /// The same dictionary instance, not a copy, is placed under CHALLENGE_PARAMETERS.
        /// </summary>
        public Dictionary<string, object> ChallengeParameters
        {
            get { return m_ChallengeParameters; }
        }

        private Dictionary<string, object> m_ChallengeParameters = new Dictionary<string, object>();
        private Dictionary<string, object> m_FlowParameters = new Dictionary<string, object>();

        /// <summary>
        /// Closed handlers are captured when ShowAgeGate builds its parameters, so handlers added
        /// afterwards are not called for that showing.
        /// </summary>
        private event Action<AgeGate.eResult> m_Closed;
        public event Action<AgeGate.eResult> Closed
        {
            add { m_Closed += value; }
            remove { m_Closed -= value; }
        }

        private event Action m_Cancelled;
        public event Action Cancelled
        {
            add { m_Cancelled += value; }
            remove { m_Cancelled -= value; }
        }

        private event Action m_Failed;
        public event Action Failed
        {
            add { m_Failed += value; }
            remove { m_Failed -= value; }
        }

        private event Action m_Succeeded;
        public event Action Succeeded
        {
            add { m_Succeeded += value; }
            remove { m_Succeeded -= value; }
        }

        #region Show Methods
        /// <summary>
        /// Builds a fresh parameter set on every call, so an option changed between calls affects
        /// only later showings.
        /// </summary>
        public void ShowAgeGate()
        {
            Dictionary<string, object> flowParams = CreateFlowParameters();
            TriggerFlowAction(m_FlowAction, flowParams);
        }
        #endregion Show Methods

        /// <summary>
        /// Invokes the action only when it has subscribers, because invoking a null delegate
        /// throws.
        /// </summary>
        private static void SafeInvoke(Action action)
        {
            if(action != null)
            {
                action();
            }
        }

        /// <summary>
        /// Passes null as the third argument and LoadSceneMode.Additive, so the request is for a
        /// scene added alongside the loaded ones rather than replacing them.
        /// </summary>
        private static void TriggerFlowAction(string action, Dictionary<string, object> parameters = null)
        {
            if (!string.IsNullOrEmpty(action))
            {
                SingletonComponent<FlowManager>.Instance.TriggerAction(action, parameters, null, LoadSceneMode.Additive);
            }
        }

        private Dictionary<string, object> CreateFlowParameters()
        {
            // Delegates are immutable, so += builds a new delegate in which OnClosed runs first
            // and then the Closed handlers present now; if there are none, onClosed stays just
            // OnClosed.
            Action<AgeGate.eResult> onClosed = OnClosed;
            onClosed += m_Closed;

            // These key strings must match the ones the flow's receiver reads; SHOW_CLOSE_MESSAGE
            // carries the m_ShowCloseButton value.
            Dictionary<string, object> nodeParams = new Dictionary<string, object>()
            {
                { "CHALLENGE_PARAMETERS", m_ChallengeParameters },
                { "CLOSED_ACTION", onClosed },
                { "FULL_SCREEN_CLOSE_BUTTON", m_FullScreenCloseButtonEnabled },
                { "MAX_ATTEMPTS", m_MaxAttempts },
                { "SAVE_BIRTHYEAR", m_SaveBirthYear },
                { "SHOW_CHALLENGE_MESSAGE", m_ShowChallengeMessage },
                { "SHOW_CLOSE_MESSAGE", m_ShowCloseButton },
                { "SHOW_LEAVING_NOTE", m_ShowLeavingAgeGate },
                { "SHOW_RESULT_MESSAGE", m_ShowResultMessage },
                { "SHOW_TITLE", m_ShowTitle },
                { "STYLE", m_Style },
            };

            if (m_ChallengeType != AgeGate.eChallengeType.DEFAULT)
            {
                nodeParams["CHALLENGE_TYPE"] = m_ChallengeType;
            }

            // Runs last, so FlowParameters["MAX_ATTEMPTS"] = 5 replaces m_MaxAttempts, and a
            // CHALLENGE_TYPE entry here is sent even when m_ChallengeType is DEFAULT.
            foreach(KeyValuePair<string, object> pair in m_FlowParameters)
            {
                nodeParams[pair.Key] = pair.Value;
            }

            return nodeParams;
        }


        /// <summary>
        /// Maps the result to exactly one of the three parameterless events; this is the only place
        /// in the class that raises Cancelled, Failed or Succeeded.
        /// </summary>
        private void OnClosed(AgeGate.eResult result)
        {
            switch (result)
            {
                case AgeGate.eResult.CANCELLED:
                    SafeInvoke(m_Cancelled);
                    break;
                case AgeGate.eResult.FAILED:
                    SafeInvoke(m_Failed);
                    break;
                case AgeGate.eResult.SUCCESS:
                    SafeInvoke(m_Succeeded);
                    break;
            }
        }
    }
}
