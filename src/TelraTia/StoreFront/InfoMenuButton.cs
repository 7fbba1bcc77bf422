/*
 * A store menu button that, when pressed and no ad is being shown, either runs its flow action
 * directly or first shows an age gate and runs the action only after the gate succeeds. On low-end
 * devices it can swap in a separate action key. It also keeps an optional sale tag in step with
 * store state. The tag is refreshed on Start and after any purchase or restore succeeds, through
 * handlers that are added in OnEnable and removed in OnDisable.
 */
using System.Collections.Generic;

using Landano.Advertisements;

using TelraTia.AgeGates;
using TelraTia.StoreFront.Configurations;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace TelraTia.StoreFront
{
    public class InfoMenuButton : UIButton
    {
        #region Constants
        private const string DEBUG_TAG = "StoreFront";
        #endregion



        #region Fields
        [Header("Info Menu Button")]
        [SerializeField]
        protected GameObject m_SaleTag;

        [SerializeField]
        private AgeGate.eChallengeType m_AgeGateChallengeType;

        /// <summary>
        /// Replaces the normal action key only on low-end devices, and only when non-empty.
        /// </summary>
        [SerializeField]
        private string m_LowEndActionKey;

        [SerializeField]
        private bool m_ShowLeavingAgeGate = true;
        #endregion



        #region Methods
        protected override void Start()
        {
            base.Start();

            UpdateSaleTagVisibility();
        }

        private void OnDisable()
        {
            UnregisterDelegates();
        }

        private void OnEnable()
        {
            RegisterDelegates();
        }

        /// <summary>
        /// The base handling always runs; the rest is skipped while an ad is being attempted.
        /// </summary>
        public override void OnButtonFire()
        {
            base.OnButtonFire();

            if (!AdvertisementHelper.IsAttemptingToShowAd)
            {
                if (StoreFrontConfiguration.Instance.ShouldDisplayAgeGate)
                {
                    // The action is deferred to OnAgeGateClosed, so a failed or cancelled gate
                    // triggers nothing.
                    ShowAgeGate(m_AgeGateChallengeType, m_ShowLeavingAgeGate, OnAgeGateClosed);
                }
                else
                {
                    TriggerAction();
                }
            }
        }

        protected virtual void UpdateSaleTagVisibility()
        {
            if (m_SaleTag != null)
            {
                // Can be called repeatedly; each call recomputes visibility from current store
                // state.
                m_SaleTag.SetActive(ShouldDisplaySaleTag());
            }
        }

        private static bool IsLowEndDevice()
        {
            bool lowEndDevice = false;

            lowEndDevice = HardwareManager.Instance.IsLowEndDevice();

            return lowEndDevice;
        }

        /// <summary>
        /// Example: sale tags enabled, three of five products unlocked and one on sale gives true;
        /// once all five are unlocked it gives false whatever the sale state.
        /// </summary>
        private static bool ShouldDisplaySaleTag()
        {
            bool displaySaleTag = StoreFrontConfiguration.Instance.ShouldDisplaySaleTags;
            displaySaleTag &= !StoreFrontUnityIAPUtility.Instance.AreAllProductsUnlocked();
            displaySaleTag &= StoreFrontUnityIAPUtility.Instance.IsAnyProductOnSale();

            return displaySaleTag;
        }
        #endregion

        #region Generic Methods
        private static void ShowAgeGate(AgeGate.eChallengeType challenge, bool showLeaving, System.Action<AgeGate.eResult> onClosed)
        {
            var builder = new AgeGateBuilder
            {
                ChallengeType = challenge,
                ShowLeavingAgeGate = showLeaving
            };
            // The close handler is attached before the gate is shown.
            builder.Closed += onClosed;
            builder.ShowAgeGate();
        }

        private static void TriggerFlowAction(string action, Dictionary<string, object> parameters = null)
        {
            // With no FlowManager instance, or a null or empty action, nothing happens.
            if (!SingletonComponent<FlowManager>.IsInstanceNull && !string.IsNullOrEmpty(action))
            {
                // The scene is loaded additively, on top of the current scene.
                SingletonComponent<FlowManager>.Instance.TriggerAction(action, parameters, null, LoadSceneMode.Additive);
            }
        }
        #endregion



        #region Callbacks
        private void OnAgeGateClosed(AgeGate.eResult result)
        {
            if (result == AgeGate.eResult.SUCCESS)
            {
                TriggerAction();
            }
        }

        private void OnPurchaseRestoreSucceeded(List<string> productIDs)
        {
            // A restore can unlock every product, which hides the sale tag.
            UpdateSaleTagVisibility();
        }

        private void OnPurchaseSucceeded(string productID)
        {
            UpdateSaleTagVisibility();
        }

        private void RegisterDelegates()
        {
            StoreFrontUnityIAPUtility.Instance.PurchaseRestoreSucceeded += OnPurchaseRestoreSucceeded;
            StoreFrontUnityIAPUtility.Instance.PurchaseSucceeded += OnPurchaseSucceeded;
        }
        /// <summary>
        /// Triggers the button's flow action, using the low-end action key
        /// on low-end devices when one is set.
        /// </summary>
        private void TriggerAction()
        {
            string action = m_ActionKey;

            // Example: on a low-end device with m_LowEndActionKey set, that key is used; if it is
            // empty, m_ActionKey is still used.
            if (IsLowEndDevice() && !string.IsNullOrEmpty(m_LowEndActionKey))
            {
                action = m_LowEndActionKey;
            }

            TriggerFlowAction(action);
        }

        private void UnregisterDelegates()
        {
            // Unlike RegisterDelegates, this checks IsInstanceNull before touching the utility.
            if (!StoreFrontUnityIAPUtility.IsInstanceNull)
            {
                StoreFrontUnityIAPUtility.Instance.PurchaseRestoreSucceeded -= OnPurchaseRestoreSucceeded;
                StoreFrontUnityIAPUtility.Instance.PurchaseSucceeded -= OnPurchaseSucceeded;
            }
        }
        #endregion
    }
}
