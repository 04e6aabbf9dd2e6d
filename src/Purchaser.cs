/*
 * Wraps Unity IAP: it registers the gem, pack and starter-pack products as consumables and
 * remove-ads as non-consumable, starts the store, and forwards a completed purchase to the
 * callback given to BuyIAP. The store controller and extension provider are static, so they
 * outlive this component, and a new instance skips re-initialization. Purchasing and restoring are
 * refused with only a log message until OnInitialized has stored both.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    public static string[] kProductIDGems = new string[6] { "gem1", "gem2", "gem3", "gem4", "gem5", "gem6" };

    public static string[] kProductIDPacks = new string[2] { "pack1", "pack2" };

    public static string[] kProductIDStarterPacks = new string[2] { "starterpack1", "starterpack2" };

    public static string kProductIDRemoveAds = "removeads";

    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";

    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

    private static IStoreController m_StoreController;

    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Set in Awake, so Instance returns the most recently awakened component.
    /// </summary>
    private static Purchaser m_sInstance;

    public UnityAction OnPurchaseSuccess;

    public static Purchaser Instance => m_sInstance;

    private void Awake()
    {
        m_sInstance = this;
    }

    private void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Products must be added before UnityPurchasing.Initialize; the outcome arrives later through
    /// OnInitialized or OnInitializeFailed.
    /// </summary>
    public void InitializePurchasing()
    {
        if (!IsInitialized())
        {
            ConfigurationBuilder configurationBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            for (int i = 0; i < kProductIDGems.Length; i++)
            {
                configurationBuilder.AddProduct(kProductIDGems[i], ProductType.Consumable);
            }
            for (int j = 0; j < kProductIDPacks.Length; j++)
            {
                configurationBuilder.AddProduct(kProductIDPacks[j], ProductType.Consumable);
            }
            for (int k = 0; k < kProductIDStarterPacks.Length; k++)
            {
                configurationBuilder.AddProduct(kProductIDStarterPacks[k], ProductType.Consumable);
            }
            configurationBuilder.AddProduct(kProductIDRemoveAds, ProductType.NonConsumable);
            UnityPurchasing.Initialize(this, configurationBuilder);
        }
    }

    /// <summary>
    /// Both objects are set together in OnInitialized, so either being null means the store is not
    /// ready.
    /// </summary>
    private bool IsInitialized()
    {
        if (m_StoreController != null)
        {
            return m_StoreExtensionProvider != null;
        }
        return false;
    }

    /// <summary>
    /// Stores the callback that ProcessPurchase invokes; it stays set after a purchase until the
    /// next call replaces it.
    /// </summary>
    public void BuyIAP(string id, UnityAction callback)
    {
        BuyProductID(id);
        OnPurchaseSuccess = callback;
    }

    /// <summary>
    /// Starts a purchase only for a known product the store reports as available; otherwise it logs
    /// and returns, and no callback fires.
    /// </summary>
    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Restoring is attempted only on iPhone and macOS players through the Apple extension; its
    /// result delegate only logs.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            m_StoreExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(delegate (bool result)
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public string GetLocalPrice(string productId)
    {
        return string.Empty;
    }

    private void CloseLoadingIAP()
    {
        UIManager.Instance.HidePopup(PopupName.PopupWaiting);
    }

    private void ShowLoadingIAP()
    {
        UIManager.Instance.ShowPopup(PopupName.PopupWaiting);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Invokes the stored callback for whatever product was bought, then returns Complete so the
    /// store treats the purchase as handled.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log("Receipt " + args.purchasedProduct.receipt);
        if (OnPurchaseSuccess != null)
        {
            OnPurchaseSuccess();
        }
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Logs only; the stored callback is not invoked on failure.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }
}
