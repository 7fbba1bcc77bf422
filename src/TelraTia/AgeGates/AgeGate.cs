using Landano.Advertisements;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace TelraTia.AgeGates
{
	using Challenges;
	using Initialization;
	using Configurations;
	using UI;

	public class AgeGate : MonoBehaviour
    {
        private static class LocalizationKeys
        {
            public const string FAILURE = "AGEGATE_FAIL";
            public const string RETRY = "AGEGATE_TRY";
            public const string SUCCESS = "AGEGATE_VALID";
        }

        public enum eChallengeType
        {
            DEFAULT = 0,
            AGE,
            BIRTH_YEAR,
            MULTIPLICATION,
            SEQUENCE,
            SHAPE,
            CUSTOM_MIXED_AUDIENCE_GATE,
			SHAPE_IMAGE,
        }

        public enum eResult
        {
            SUCCESS,
            FAILED,
            CANCELLED,
        }

        public const string BIRTHYEAR_SAVE_KEY = "BIRTHYEAR";
        public const string UNDERAGE_SAVE_KEY = "UNDERAGE";

        private const eChallengeType DEFAULT_CHALLENGE_TYPE = eChallengeType.SEQUENCE;

        [SerializeField]
        private IAgeGateLabels m_Labels = null;

        [SerializeField]
        private eChallengeType m_ChallengeType = DEFAULT_CHALLENGE_TYPE;

        [SerializeField]
        private float m_MessageDisplayDelayDuration = 1f;

        [SerializeField]
        private bool m_SaveBirthYear = false;

        [SerializeField]
        private bool m_ShowResultMessage = true;

		[SerializeField]
		private AgeGateViewUI m_AgeGateViewUI = null;

		[SerializeField]
        protected IAgeGateKeypad m_Keypad = null;

        [SerializeField]
        protected AgeGateEventSystemInitializer m_EventSystemInitializer = null;

        protected AgeGateChallenge m_Challenge = null;
        protected AgeGateConfiguration m_Configuration = null;
        protected Dictionary<string, object> m_ChallengeParameters = null;

        private eResult m_Result = eResult.CANCELLED; // Always default negative result.
        private Timer m_WaitTimer = new Timer(0f,true);
        protected StringBuilder m_UserInput = new StringBuilder();

        private event Action<eResult> m_ResultReceived;
        public event Action<eResult> ResultReceived
        {
            add { m_ResultReceived += value; }
            remove { m_ResultReceived -= value; }
        }

        public IAgeGateKeypad Keypad
        {
            get { return m_Keypad; }
            set { m_Keypad = value; }
        }

        public IAgeGateLabels Labels
        {
            get { return m_Labels; }
            set { m_Labels = value; }
        }

        public eChallengeType ChallengeType
        {
            get { return m_ChallengeType; }
            set { SetChallengeType(value); }
        }

        public AgeGateChallenge Challenge
        {
            get { return m_Challenge; }
        }

        public int MaxRetryCount
        {
            get { return GetMaxRetryCount(); }
            set { SetMaxRetryCount(value); }
        }

        public bool SaveBirthYear
        {
            get { return m_SaveBirthYear; }
            set { m_SaveBirthYear = value; }
        }

        public bool ShowResultMessage
        {
            get { return m_ShowResultMessage; }
            set { m_ShowResultMessage = value; }
        }

        public Dictionary<string, object> ChallengeParameters
        {
            get { return m_ChallengeParameters; }
            set { m_ChallengeParameters = value; }
        }

		protected virtual void Awake()
        {
            m_Keypad = GetComponentInChildren<IAgeGateKeypad>(true);
            m_Labels = GetComponentInChildren<IAgeGateLabels>(true);

            AgeGateInitializer.ConfigurationUpdated += OnConfigurationUpdated;

            OnConfigurationUpdated(AgeGateInitializer.Configuration);

            if (m_Configuration != null)
            {
                SetChallengeType(m_Configuration.AgeGateChallengeType);
            }
            else
            {
                SetChallengeType(m_ChallengeType);
            }
		}

        protected virtual void OnDestroy()
        {
            AgeGateInitializer.ConfigurationUpdated -= OnConfigurationUpdated;
        }

        private void OnConfigurationUpdated(AgeGateConfiguration config)
        {
            if (config != null)
            {
                m_Configuration = config;
            }
        }

        private void OnDisable()
        {
            UnregisterDelegates();
        }

        private void OnEnable()
        {
            RegisterDelegates();
        }

        private void Update()
        {
            UpdateEditorInput();
            UpdateTimers();
        }

        public static eChallengeType GetChallengeType(string name)
        {
            eChallengeType type = eChallengeType.DEFAULT;

            switch (name)
            {
                case "BIRTH_YEAR":
                    type = eChallengeType.BIRTH_YEAR;
                    break;
                case "MULTIPLICATION":
                    type = eChallengeType.MULTIPLICATION;
                    break;
                case "SEQUENCE":
                    type = eChallengeType.SEQUENCE;
                    break;
                case "SHAPE":
                    type = eChallengeType.SHAPE;
                    break;
				case "SHAPE_IMAGE":
					type = eChallengeType.SHAPE_IMAGE;
					break;
            }

            return type;
        }

        public void CheckOverrideLocation(string location)
        {
            if (m_Configuration != null)
            {
                eChallengeType value = m_Configuration.GetLocationOverride(location);

                if (value != m_ChallengeType)
                {
                    m_ChallengeType = value;
                    SetChallengeType(m_ChallengeType);
                }
            }
        }

		#region User Input
		[ContextMenu("Clear User Input")]
		public void ClearUserInput()
        {
            if( m_UserInput != null )
            {
                m_UserInput.Length = 0;
            }

            SetUserInputText(string.Empty);
        }

        protected string GetUserInput()
        {
            string value = string.Empty;

            if( m_UserInput != null )
            {
                value = m_UserInput.ToString();
            }

            return value;
        }
		#endregion User Input

		#region Challenge Methods
		protected void AttemptChallenge(string value)
        {
            if( m_Challenge != null && !string.IsNullOrEmpty(value) )
            {
                m_Challenge.Attempt(value, OnChallengeResponseReceived);
            }
        }
        #endregion Challenge Methods

		#region Delegate Methods
		protected virtual void RegisterDelegates()
        {
            if( m_Keypad != null )
            {
                m_Keypad.ButtonReleased += OnButtonReleased;
                m_Keypad.OKButtonReleased += OnOkButtonPressed;
                m_Keypad.ResetInputButtonReleased += ClearUserInput;
            }
        }

        private void OnOkButtonPressed()
        {
            AttemptChallenge(GetUserInput());
        }

        protected virtual void UnregisterDelegates()
        {
            if (m_Keypad != null)
            {
                m_Keypad.ButtonReleased -= OnButtonReleased;
                m_Keypad.OKButtonReleased -= OnOkButtonPressed;
                m_Keypad.ResetInputButtonReleased -= ClearUserInput;
            }
        }
		#endregion Delegate Methods

		#region Frame Update Methods
		protected virtual void UpdateTimers()
        {
            if(m_WaitTimer != null)
            {
                m_WaitTimer.Update();
            }
        }
        #endregion Frame Update Methods

        #region Challenge Response Methods
        protected virtual void OnChallengeFailed()
        {
            m_Result = eResult.FAILED;

            DisplayMessage(LocalizationKeys.FAILURE, SignalResult);
        }

        protected virtual void OnChallengeRetry()
        {
            DisplayMessage(LocalizationKeys.RETRY, InitializeChallenge);
        }

        protected virtual void OnChallengeSucceeded()
        {
            m_Result = eResult.SUCCESS;
            DisplayMessage(LocalizationKeys.SUCCESS, SignalResult);
        }
        #endregion Challenge Response Methods

        #region Input Methods
        protected virtual void OnButtonReleased(string value)
        {
            if(!string.IsNullOrEmpty(value) && CanAppendToInput())
            {
                m_UserInput.Append(value);

                string inputValue = GetUserInput();

                if (!string.IsNullOrEmpty(inputValue))
                {
                    SetUserInputText(inputValue);

                    if (m_Challenge.ChallengeOnButtonPress)
                    {
                        AttemptChallenge(inputValue);
                    }
                }
            }
        }

        protected virtual void Backspace()
        {
            if(m_UserInput.Length > 0)
            {
                --m_UserInput.Length;

                string value = GetUserInput();

                SetUserInputText(value);
            }
        }

        protected void SetUserInputText(string value)
        {
             if(m_Labels != null)
            {
                m_Labels.UserInput = value;
            }
        }

        protected void LockKeypad()
        {
            SetKeypadInteractable(false);
        }

        protected void UnlockKeypad()
        {
            SetKeypadInteractable(true);
        }

        protected bool CanAppendToInput()
        {
            return m_Challenge.MaxInputLength < 0 || GetUserInput().Length < m_Challenge.MaxInputLength;
        }
        #endregion Input Methods

        #region Challenge Creation Methods
        private AgeGateChallenge CreateChallenge(eChallengeType type)
        {
            AgeGateChallenge challenge = null;

            switch (type)
            {
                case eChallengeType.AGE:
                    {
                        MixedAudienceChallenge ageChallenge = new MixedAudienceChallenge();
                        if (m_Configuration != null)
                        {
                            ageChallenge.MaxAge = m_Configuration.MaximumAge;
                            ageChallenge.MinAge = m_Configuration.MinimumAge;
                        }
                        challenge = ageChallenge;
                    }
                    break;

                case eChallengeType.BIRTH_YEAR:
                    {
                        BirthYearChallenge birthYearChallenge = new BirthYearChallenge(m_AgeGateViewUI);
                        birthYearChallenge.MixedAudienceChallenge = m_SaveBirthYear;
                        if (m_Configuration != null)
                        {
                            birthYearChallenge.AdultAge = AdvertisementHelper.AdulthoodAge();
                            birthYearChallenge.MaxAge = m_Configuration.MaximumAge;
                            birthYearChallenge.MinAge = m_Configuration.MinimumAge;
                        }
                        challenge = birthYearChallenge;
                    }
                    break;

                case eChallengeType.MULTIPLICATION:
                    {
                        MultiplicationChallenge multChallenge = new MultiplicationChallenge();
                        challenge = multChallenge;
                    }
                    break;

                case eChallengeType.SHAPE:
                    {
                        ShapeChallenge shapeChallenge = new ShapeChallenge(m_AgeGateViewUI);
                        challenge = shapeChallenge;
                    }
					break;
				case eChallengeType.SHAPE_IMAGE:
					{
						ShapeImageChallenge shapeChallenge = new ShapeImageChallenge(m_AgeGateViewUI, m_ChallengeParameters);
						challenge = shapeChallenge;
					}
					break;
                default:
                    {
                        SequenceChallenge sequenceChallenge = new SequenceChallenge();
                        challenge = sequenceChallenge;
                    }
                    break;
            }

            return challenge;
        }
        #endregion Challenge Creation Methods

        #region Message Methods
        private void DisplayMessage(string messageKey, params Action[] actions)
        {
            LockKeypad();

            if(ShowResultMessage)
            {
                ClearUserInput();

                string result = AgeGateUtilities.GetLocalizedString(messageKey);
                SetUserInputText(result);
            }

            Action action = null;

            if(actions != null)
            {
                for(int i=0; i < actions.Length; ++i)
                {
                    action += actions[i];
                }
            }

            float messageDisplayDuration = m_MessageDisplayDelayDuration; 
            
            if(m_Challenge.MessageDisplayDelayDuration != -1f)
            {
                messageDisplayDuration = m_Challenge.MessageDisplayDelayDuration;
            }

            StartWaitTimer(messageDisplayDuration, action);
        }
        #endregion Message Methods

        #region GetSet Methods
        private int GetMaxRetryCount()
        {
            int value = 0;

            if( m_Challenge != null )
            {
                value = m_Challenge.MaxRetryCount;
            }

            return value;
        }

        private void InitializeChallenge()
        {
            if (m_Challenge != null)
            {
                m_Challenge.Reset();

                if (m_Keypad != null)
                {
                    m_Keypad.EnableOkButton = m_Challenge.EnableOkButton;
                    m_Keypad.EnableResetInputButton = m_Challenge.EnableResetInputButton;
                }

                SetChallengePromptText(m_Challenge.Prompt);
                SetTitleText(m_Challenge.Title);
                SetTopTitleText(m_Challenge.TopTitle);
                SetMiddleTitleText(m_Challenge.MiddleTitle);
            }

            ClearUserInput();
            UnlockKeypad();
        }

        private void OnChallengeResponseReceived(AgeGateChallenge.eResponse response)
        {
            switch (response)
            {
                case AgeGateChallenge.eResponse.FAIL:
                    OnChallengeFailed();
                    break;

                case AgeGateChallenge.eResponse.SUCCESS:
                    OnChallengeSucceeded();
                    break;

                case AgeGateChallenge.eResponse.RETRY:
                    OnChallengeRetry();
                    break;
            }
        }

        private void SetChallenge(AgeGateChallenge challenge)
        {
            m_Challenge = challenge;
            
            ClearUserInput();
        }

        private void SetChallengePromptText(string value)
        {
            if(m_Labels != null)
            {
                m_Labels.ChallengePrompt = value;
            }
        }

        private void SetChallengeType(eChallengeType type)
        {
            m_ChallengeType = type;
            m_Challenge = CreateChallenge(m_ChallengeType);
            InitializeChallenge();
        }

        private void SetKeypadInteractable(bool isInteractable)
        {
            if(m_Keypad != null)
            {
                m_Keypad.IsInteractable = isInteractable;
            }
        }

        private void SetMaxRetryCount(int value)
        {
            if( m_Challenge != null )
            {
                m_Challenge.MaxRetryCount = value;
            }
        }

        private void SetTitleText(string value)
        {
            if( m_Labels != null )
            {
                m_Labels.Title = value;
            }
        }

        private void SetTopTitleText(string value)
        {
            if (m_Labels != null)
            {
                m_Labels.TopTitle = value;
            }
        }

        private void SetMiddleTitleText(string value)
        {
            if (m_Labels != null)
            {
                m_Labels.MiddleTitle = value;
            }
        }

        private void SignalResult()
        {
            if(m_ResultReceived != null)
            {
                m_ResultReceived(m_Result);
            }
        }

        private void StartWaitTimer(float duration, Action onDone)
        {
            if(m_WaitTimer != null && onDone != null)
            {
                m_WaitTimer.m_OnDone = new Timer.OnDone(onDone);
                m_WaitTimer.Start(duration);
            }
        }
        #endregion GetSet Methods

        #region Editor Methods
        private void UpdateEditorInput()
        {
#if UNITY_EDITOR && LOCAL_TESTING_ONLY
            if (Event.current != null)
            {
                char c = Event.current.character;

                Event e = Event.current;
                if (c != '\u0000' && e.isKey && e.type == EventType.KeyDown)
                {
                    if (c >= 48 && c <= 57)
                    {
                        Debug.LogFormat("{0}:{1}", c, c - '0');
                        OnButtonReleased((c-'0').ToString());
                    }
                    else if (c == '.') { }
                    else if (c == '\b')
                    {
                        Backspace();
                    }
                    else if (e.keyCode == KeyCode.Return)
                    {
                        OnOkButtonPressed();
                    }
                }
            }
#endif
        }
		#endregion
	}
}
