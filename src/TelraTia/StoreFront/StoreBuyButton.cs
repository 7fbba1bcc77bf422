using TelraTia.PackDefinitionModule;
using TelraTia.StoreFront;
using TelraTia.StoreFront.Configurations;
using TelraTia.UnityIAP.UI;

using UnityEngine;
using UnityEngine.SceneManagement;


public static class StoreCallbacks
{
	public static void PurchaseRestricted()
	{
	}

	public static void InternetNotReachable()
	{
	}

	/// <summary>
	/// Only a SUCCESS result calls the callback; any other result does nothing.
	/// </summary>
	public static void TriggerAgeGate(System.Action ageGateBuyCallback)
	{
        TelraTia.AgeGates.AgeGateBuilder builder = new TelraTia.AgeGates.AgeGateBuilder();
        builder.Closed +=
            delegate (TelraTia.AgeGates.AgeGate.eResult result)
            {
                if (result == TelraTia.AgeGates.AgeGate.eResult.SUCCESS)
                    ageGateBuyCallback();
            };
        builder.ShowAgeGate();
	}
}

namespace TelraTia.StoreFront
{
    /// <summary>
    /// Buy button for one pack. It shows price, sale and discount state from the IAP utility and
    /// starts a purchase after a connectivity check and an optional age gate.
    /// </summary>
    public class StoreBuyButton : SubjectObserver
    {
        #region Constants
        private const string AMAZON_UNDERGROUND_IDENTIFIER = "Underground";
        private const string DEBUG_TAG = "StoreFront";

        // How far down the crossout should be from the top of the text.
        private const float CROSSOUT_VERTICAL_BUFFER = 5f;
        #endregion



        #region Enums
        protected enum eCrossoutStyle
        {
            HORIZONTAL,
            DIAGONAL_MIN_MAX,
            DIAGONAL_MAX_MIN
        }
        #endregion

        #region Fields
        [Header("Generic")]

        [SerializeField]
        protected StorePackController m_PackController;

        [SerializeField]
        protected GameObject m_Checkmark;

        [SerializeField]
        protected UIButton m_Button;

        [Header("Price Tag")]

        [SerializeField]
        protected GameObject m_PriceTag;

        [SerializeField]
        protected BoundedText m_PriceTagText;

        [Header("Sale Tag")]

        [SerializeField]
        protected GameObject m_SaleTag;

        [SerializeField]
        protected BoundedText m_SaleTagText;

        [Header("Discounted Price Tag")]

        [SerializeField]
        protected BoundedText m_OriginalPriceText;

        [SerializeField]
        protected LineRenderer m_OriginalPriceCrossout;

        [SerializeField]
        protected eCrossoutStyle m_OriginalPriceCrossoutStyle;

        [Header("Discount Tag")]

        [SerializeField]
        protected GameObject m_DiscountTag;

        [SerializeField]
        protected BoundedText m_DiscountTagText;

        [SerializeField]
        protected string m_AgeGateFailedAction = string.Empty;

        [Header("Localization")]

        /// <summary>
        /// The localized key of the text that acts as the button's buy prompt.
        /// </summary>
        [SerializeField]
        protected string m_ButtonLocalizationKey = "STORE_BUY_BTN";

        /// <summary>
        /// The localized key of the text that serves as the Buy text on Underground.
        /// (Because on Underground, every IAP will be free.)
        /// </summary>
        [SerializeField]
        protected string m_ButtonFreeLocalizationKey = "STORE_FREE_MSG";

        /// <summary>
        /// Runtime switch for each button. The gate appears only when this and the remote
        /// ShouldDisplayAgeGate are both true.
        /// </summary>
        private bool m_IsAgeGateEnabled = true;
        #endregion

        #region Properties
        public bool IsAgeGateEnabled
        {
            get { return m_IsAgeGateEnabled; }
            set { m_IsAgeGateEnabled = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Subscriptions made here are undone in OnDestroy and those in OnEnable are undone in
        /// OnDisable; keep each pair matched.
        /// </summary>
        protected virtual void Awake()
        {
            if (m_PackController != null)
            {
                m_PackController.PackVisualUpdated += UpdateVisuals;
            }

            if (m_Button != null)
            {
                m_Button.RegisterObserver(this);
            }

            RegisterInternetReachabilityCallback();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (m_PackController != null)
            {
                m_PackController.PackVisualUpdated -= UpdateVisuals;
            }

            if (m_Button != null)
            {
                m_Button.UnregisterObserver(this);
            }

            UnregisterInternetReachabilityCallback();
        }

        private void OnDisable()
        {
            if (!StoreFrontUnityIAPUtility.IsInstanceNull)
            {
                StoreFrontUnityIAPUtility.Instance.ProductsUpdated -= OnProductsUpdated;
            }
        }

        private void OnEnable()
        {
            StoreFrontUnityIAPUtility.Instance.ProductsUpdated += OnProductsUpdated;
        }
        #endregion

        #region Event Methods
        protected virtual void BuyProduct()
        {
            if (m_PackController != null)
            {
                // Set before Purchase so that store notifications raised by this purchase are
                // allowed to show.
                StoreEventNotifications.CanShowNotifications = true;
                m_PackController.Purchase();
            }
            else
            {
                Debudge.LogError(DEBUG_TAG, "m_PackController is null.");
            }
        }

        /// <summary>
        /// Handles the failed age gate logic specified by the user.
        /// </summary>
        protected virtual void AgeGateFailed()
        {
            if (!string.IsNullOrEmpty(m_AgeGateFailedAction))
            {
                // An empty action means a failed gate does nothing further.
                SingletonComponent<FlowManager>.Instance.TriggerAction(m_AgeGateFailedAction, null, null, LoadSceneMode.Additive);
            }
        }

        /// <summary>
        /// What to do when the buy button has been clicked.
        /// </summary>
        /// <param name="packName">The pack associated with this button.</param>
        protected virtual void OnBuyButtonClicked(string packName)
        {
            // The check happens when the button is pressed, so an offline press shows a
            // notification instead of starting the gate or the purchase.
            if (LandanoInternetReachability.Instance.IsInternetReachable)
            {
                TriggerBuyAction();
            }
            else
            {
                ShowInternetUnreachableNotification();
            }
        }

        protected virtual void OnInternetStatusChanged(bool isReachable)
        {
            // Rebuilds only the price text; tag and checkmark visibility change only through
            // UpdateVisuals.
            SetupBuyButton(m_PackController.ProductID);
        }

        /// <summary>
        /// isLocked true means still purchasable: the button and price tag show, and the checkmark
        /// shows only once owned.
        /// </summary>
        protected virtual void ToggleButtonVisibility(bool isLocked)
        {
            if (m_Button != null)
            {
                m_Button.SetActive(isLocked);
            }

            if (m_PriceTag != null)
            {
                m_PriceTag.SetActive(isLocked);
            }

            if (m_Checkmark != null)
            {
                m_Checkmark.SetActive(!isLocked);
            }
        }

        protected virtual void ToggleSaleTagVisibility(bool isOnSale)
        {
            if (m_SaleTag != null)
            {
                m_SaleTag.SetActive(isOnSale);
            }
        }

        /// <summary>
        /// Handles any logic related to updating the buy button, and the artwork
        /// attached to it.
        /// </summary>
        /// <param name="productID">The product associated with this button.</param>
        protected virtual void UpdateVisuals(string productID)
        {
            bool isProductPurchasable = IsPackPurchasable(productID);
            ToggleButtonVisibility(isProductPurchasable);

            // The sale tag needs the remote flag, a purchasable pack and an active sale.
            ToggleSaleTagVisibility(StoreFrontConfiguration.Instance.ShouldDisplaySaleTags && isProductPurchasable && IsOnSale(productID));

            SetupBuyButton(productID);
        }


        /// <summary>
        /// Updates price tags and locks/unlocks the button depending
        /// on the product's purchasable status.
        /// </summary>
        protected virtual void SetupBuyButton(string productID)
        {
            // On Amazon Underground, no IAP products require payment.
            if (IsAmazonUnderground())
            {
                string buyText = GetLocalizedString(m_ButtonFreeLocalizationKey);
                SetPriceTagText(buyText);
            }
            // If the internet is reachable AND the product is purchasable,
            // we have information we can put on the button besides just a
            // prompt to buy.
            else if (IsInternetReachable() && IsPurchasable(productID))
            {
                string originalPrice = null;
                int percent = 0;

                // Percent stays 0 and originalPrice stays null unless the product is on sale and
                // discounts should be displayed.
                if (IsOnSale(productID) && ShouldDisplayDiscounts(productID))
                {
                    percent = GetDiscountPercentage(productID);
                    originalPrice = GetOriginalPriceString(productID);
                }

                string buyText = GetPriceString(productID);
                UpdateBuyText(buyText, originalPrice, percent);
            }
            else
            {
                // The product is unavailable because the game could not contact the server,
                // or the product is disabled on the server;
                // so show a generic prompt to buy.
                string buyText = GetLocalizedString(m_ButtonLocalizationKey);
                UpdateBuyText(buyText, null, 0);
            }
        }


        /// <summary>
        /// The discount tag and original price are always hidden here, whatever originalPrice and
        /// discount hold.
        /// </summary>
        protected virtual void UpdateBuyText(string text, string originalPrice, int discount)
        {
            string productID = m_PackController.ProductID;

            SetPriceTagText(text);

            bool discountTagActive = false;
            bool originalPriceActive = false;

            SetDiscountTagActive(discountTagActive);
            SetOriginalPriceActive(originalPriceActive);
        }

        protected virtual void SetOriginalPriceActive(bool isActive)
        {
            if (m_OriginalPriceText != null)
            {
                m_OriginalPriceText.gameObject.SetActive(isActive);
            }
        }

        // Checks whether a product is purchasable by comparing unlocked packs to the specified
        // pack for this button.
        // Check the URL below for more information regarding registering the products with
        // the IAP store.
        // https://developer.apple.com/library/ios/#referencelibrary/GettingStarted/RegisteringYourAppToUseInAppPurchase/OverviewofRegisteringProducts/OverviewofRegisteringProducts.html
        /// <summary>
        /// Checks if a product can be purchased. This is true of a product if
        /// its corresponding pack is not currently the user's equipped or unlocked pack.
        /// </summary>
        /// <param name="productID">The pack or product associated with this button.</param>
        protected virtual bool IsPackPurchasable(string productID)
        {
            // The false argument is passed through unchanged to PackStoreUtility.
            return PackStoreUtility.IsPackPurchasable(productID, false);
        }
        #endregion

        #region Callback Methods
        /// <summary>
        /// Called when an observer is notified.
        /// </summary>
        /// <param name="aSubject">The subject sending a notification.</param>
        /// <param name="aArgs">Any argument supporting data to send.</param>
        public override void OnNotify(ISubject aSubject, object aArgs)
        {
            base.OnNotify(aSubject, aArgs);

            // Other notifications are passed to the base class only; only a fired button starts a
            // purchase.
            if (m_Button.IsFired(aSubject, aArgs))
            {
                OnBuyButtonClicked(m_PackController.ProductID);
            }
        }
        #endregion






        #region Generic Methods
        private void FakeStrikethrough(BoundedText text)
        {
            if (text != null)
            {
                Renderer renderer = text.GetComponent<Renderer>();

                if (m_OriginalPriceCrossout != null)
                {
                    // X spans the text's rendered bounds. Y starts at 0 and is set only by the
                    // diagonal styles, so HORIZONTAL leaves the line at y = 0 before the space
                    // conversion.
                    Vector3 min = new Vector3(renderer.bounds.min.x, 0f, 0f);
                    Vector3 max = new Vector3(renderer.bounds.max.x, 0f, 0f);

                    switch (m_OriginalPriceCrossoutStyle)
                    {
                        // Goes from top-left to bottom-right. For text bounds y 0..30, the points
                        // are (minX, 25) and (maxX, 5).
                        case eCrossoutStyle.DIAGONAL_MAX_MIN:
                            min.y = renderer.bounds.max.y - CROSSOUT_VERTICAL_BUFFER;
                            max.y = renderer.bounds.min.y + CROSSOUT_VERTICAL_BUFFER;
                            break;

                        case eCrossoutStyle.DIAGONAL_MIN_MAX:
                            min.y = renderer.bounds.min.y + CROSSOUT_VERTICAL_BUFFER;
                            max.y = renderer.bounds.max.y - CROSSOUT_VERTICAL_BUFFER;
                            break;
                        
                        default:
                        case eCrossoutStyle.HORIZONTAL:
                            // No change to the y values. Nothing is necessary for this case.
                            break;
                    }

                    // If we're using world space coordinates, we don't need this operation.
                    // The reason it's this way is because LineRenderers always use local space
                    // to determine its position.
                    // So basically, we need it for component world space coordinates if
                    // we're not using local space.
                    if (m_OriginalPriceCrossout.useWorldSpace)
                    {
                        min.z = max.z = m_OriginalPriceCrossout.transform.position.z;
                    }
                    else
                    {
                        // Positions in local space are made relative to the text's transform
                        // position, which assumes the crossout shares the text's origin and is not
                        // rotated or scaled.
                        min -= renderer.transform.position;
                        max -= renderer.transform.position;

                        min.z = max.z = 0f;
                    }

                    m_OriginalPriceCrossout.SetPosition(0, min);
                    m_OriginalPriceCrossout.SetPosition(1, max);
                }
            }
        }

        private static string GetLocalizedString(string key)
        {
            string localizedString = key;

            localizedString = LocalizationManager.Instance.GetLocalizedString(key);

            return localizedString;
        }

        /// <summary>
        /// Always false as written, so the free-text branch of SetupBuyButton is never taken.
        /// </summary>
        private static bool IsAmazonUnderground()
        {
            bool isAmazonUnderground = false;

            return isAmazonUnderground;
        }

        private static bool IsInternetReachable()
        {
            bool isReachable = false;
            isReachable = LandanoInternetReachability.Instance.IsInternetReachable;

            return isReachable;
        }

        private static void LogMissingDefineWarning(string define)
        {
            Debudge.LogWarningFormat(DEBUG_TAG, "{0} is undefined.", define);
        }

        private void RegisterInternetReachabilityCallback()
        {
            LandanoInternetReachability.Instance.RegisterCallback(OnInternetStatusChanged);
        }

        private static bool ShouldDisplayAgeGate(bool isEnabled)
        {
            return StoreFrontConfiguration.Instance.ShouldDisplayAgeGate && isEnabled;
        }

        private static void TriggerAgeGate(System.Action onSuccess, System.Action onFailure)
        {
            TelraTia.AgeGates.AgeGateBuilder builder = new TelraTia.AgeGates.AgeGateBuilder();
            builder.Succeeded += onSuccess;
            builder.Failed += onFailure;
            builder.ShowAgeGate();
        }
        #endregion

        #region Callback Methods
        private void OnProductsUpdated()
        {
            if (m_PackController != null)
            {
                SetupBuyButton(m_PackController.ProductID);
            }
        }

        private void UnregisterInternetReachabilityCallback()
        {
            if (!LandanoInternetReachability.IsInstanceNull)
            {
                LandanoInternetReachability.Instance.UnRegisterCallback(OnInternetStatusChanged);
            }
        }
        #endregion






        #region Generic Methods
        private void SetDiscountTagActive(bool isActive)
        {
            if (m_DiscountTag != null)
            {
                bool preferredActive = isActive;

                m_DiscountTag.SetActive(preferredActive);

                if (m_DiscountTagText != null)
                {
                    m_DiscountTagText.gameObject.SetActive(isActive);
                }
            }
        }

        private void SetPriceTagText(string text)
        {
            if (m_PriceTagText != null)
            {
                m_PriceTagText.UpdateText(text);
            }
        }

        private void TriggerBuyAction()
        {
            // The remote flag and the button's own flag must both be true; otherwise the purchase
            // starts at once.
            if (ShouldDisplayAgeGate(m_IsAgeGateEnabled))
            {
                // BuyProduct runs only on Succeeded and AgeGateFailed only on Failed.
                TriggerAgeGate(BuyProduct, AgeGateFailed);
            }
            else
            {
                BuyProduct();
            }
        }
        #endregion

        #region Wrapper Methods
        private static int GetDiscountPercentage(string productID)
        {
            return StoreFrontUnityIAPUtility.Instance.GetDiscountPercentage(productID);
        }

        private static string GetOriginalPriceString(string productID)
        {
            return StoreFrontUnityIAPUtility.Instance.GetOriginalPriceString(productID);
        }

        private static double GetPrice(string productID)
        {
            return StoreFrontUnityIAPUtility.Instance.GetPrice(productID);
        }

        private static string GetPriceString(string productID)
        {
            return StoreFrontUnityIAPUtility.Instance.GetPriceString(productID);
        }

        private static bool IsPurchasable(string productID)
        {
            return StoreFrontUnityIAPUtility.Instance.IsPurchasable(productID);
        }

        private static bool IsOnSale(string productID)
        {
            return StoreFrontUnityIAPUtility.Instance.IsOnSale(productID);
        }

        private static bool ShouldDisplayDiscounts(string productID)
        {
            return StoreFrontUnityIAPUtility.Instance.ShouldDisplayDiscounts(productID);
        }

        /// <summary>
        /// Show the store notification that indicates internet is
        /// unreachable.
        /// </summary>
        private static void ShowInternetUnreachableNotification()
        {
            // The notification shows only if it exists and reports ShouldBeDisplayed.
            IStoreEventNotification internetUnreachable = StoreEventNotifications.InternetUnreachable;

            if ((internetUnreachable != null) && (internetUnreachable.ShouldBeDisplayed))
            {
                internetUnreachable.Show();
            }
        }
        #endregion
    }
}
