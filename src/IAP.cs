using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class IAP : MonoBehaviour, IStoreListener
{
    //UI Panels
    public GameObject InAppConfirmationPanel;
    public GameObject InAppFailedPanel;
    public Text DiamondsText;
    public Text DollarsText;
    public GameObject loadingPanel;
    public GameObject coinAnim;
    public GameObject gemAnim;
    [SerializeField]
    private string currentProductID;

    static IAP instance;
    public static IAP Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    // IAP Code STARTS
    // https://docs.unity3d.com/Manual/UnityIAP.html
    private IStoreController m_StoreController;          // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
        
    //Required Inventory for IAP
    public MonoBehaviour _Main;
    [System.Serializable]
    public struct StoreItem
    {
        public string productID;
        public ProductType type;
    }
    public StoreItem[] inAppProducts;

    //IAP Hooks
    private static System.Action<bool> cs;


    public void InitializePurchasing()
    {
        //If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach ( StoreItem item in inAppProducts)
        {
            builder.AddProduct(item.productID, item.type);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    //FUNC CALLED BY ON-INITIALIZE to validate our STORECONTROLLER
    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    InappFailed();
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                InappFailed();
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            InappFailed();
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((bool result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    /*
    //  
    // --- IStoreListener
    //
   */
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        bool validPurchase = true;
        CrossPlatformValidator validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {                
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            IPurchaseReceipt[] result = validator.Validate(args.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        if (validPurchase)
        {
            Debug.Log("PURCHASE VALID");
            if (String.Equals(args.purchasedProduct.definition.id, "com.dorradex.namaloomafraad.gem.verysmallpack", StringComparison.Ordinal))
            {
                PlayerData.SharedObject().SetNumberOfGems((PlayerData.SharedObject().GetNumberOfGems() + 100));
                InappSuccess();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, "com.dorradex.namaloomafraad.gem.smallpack", StringComparison.Ordinal))
            {
                PlayerData.SharedObject().SetNumberOfGems((PlayerData.SharedObject().GetNumberOfGems() + 210));
                InappSuccess();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, "com.dorradex.namaloomafraad.gem.largepack", StringComparison.Ordinal))
            {
                PlayerData.SharedObject().SetNumberOfGems((PlayerData.SharedObject().GetNumberOfGems() + 320));
                InappSuccess();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, "com.dorradex.namaloomafraad.gem.verylargepack", StringComparison.Ordinal))
            {
                PlayerData.SharedObject().SetNumberOfGems((PlayerData.SharedObject().GetNumberOfGems() + 550));
                InappSuccess();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, "com.dorradex.namaloomafraad.gem.extralargepack", StringComparison.Ordinal))
            {
                PlayerData.SharedObject().SetNumberOfGems((PlayerData.SharedObject().GetNumberOfGems() + 1300));
                InappSuccess();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, "com.dorradex.namaloomafraad.gem.hugepack", StringComparison.Ordinal))
            {
                PlayerData.SharedObject().SetNumberOfGems((PlayerData.SharedObject().GetNumberOfGems() + 3000));
                InappSuccess();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, "com.dorradex.namaloomafraad.gem.veryhugepack", StringComparison.Ordinal))
            {
                PlayerData.SharedObject().SetNumberOfGems((PlayerData.SharedObject().GetNumberOfGems() + 8000));
                InappSuccess();
            }
            else if (String.Equals(args.purchasedProduct.definition.id, "com.dorradex.namaloomafraad.gem.megapack", StringComparison.Ordinal))
            {
                PlayerData.SharedObject().SetNumberOfGems((PlayerData.SharedObject().GetNumberOfGems() + 20000));
                InappSuccess();
            }
            else
            {
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
                InappFailed();
            }
        }
        else
        {
            Debug.Log("Receipt not validated from server");
            InappFailed();
        }

        DiamondsText.text = PlayerData.SharedObject().GetNumberOfGems().ToString();
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        if (failureReason == PurchaseFailureReason.UserCancelled)
            loadingPanel.SetActive(false);
        else
            InappFailed();
    }

    public void BuyInAppBundle(string productID)
    {
        currentProductID = productID;
        InAppConfirmationPanel.SetActive(true);
    }

    public void CancelInAppBundle()
    {
        InAppConfirmationPanel.SetActive(false);
        InAppFailedPanel.SetActive(false);
        loadingPanel.SetActive(false);
    }

    void InappFailed()
    {
        loadingPanel.SetActive(false);
        InAppFailedPanel.SetActive(true);
    }

    void InappSuccess()
    {
        loadingPanel.SetActive(false);
        gemAnim.SetActive(true);
    }

    public void PurchaseItemButton()
    {
        loadingPanel.SetActive(true);
        InAppConfirmationPanel.SetActive(false);
        BuyProductID(currentProductID);
    }
}
