using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Single persistent store listener for the one non-consumable product. Purchase and restore
/// results arrive asynchronously through the IStoreListener methods below.
/// </summary>
public class InAppPurchases : MonoBehaviour, IStoreListener
{
    
    // Game Specific Product ID:
    public static string kProductIDNonConsumable= "removeads";

    /// <summary>
    /// Static, so the state is shared across instances. Both stay null until OnInitialized runs,
    /// and stay null if OnInitializeFailed runs instead.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public static InAppPurchases instance;

    private static Action<bool> bv;

    /// <summary>
    /// The first instance survives scene loads. Later copies destroy their whole GameObject before
    /// touching Purchasing.
    /// </summary>
    private void Start() {
        if (instance != null) {
            Destroy (gameObject);
            return;
        }
        DontDestroyOnLoad (gameObject);
        instance = this;

        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() 
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(kProductIDNonConsumable, ProductType.NonConsumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Returns an empty string before initialization or when the store does not list the product,
    /// so callers must handle an empty price.
    /// </summary>
    public string GetProductPriceString() {
        // If Purchasing has not yet been set up ...
        if (m_StoreController == null)
        {
            // ... we are done.
            return string.Empty;
        }
        Product product = m_StoreController.products.WithID(kProductIDNonConsumable);
        if (product == null)
            return string.Empty;
        return product.metadata.localizedPriceString;
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Returns true only if a purchase was started, and the actual result comes later. Any false
    /// return has already asked Dialog to close its wait dialog.
    /// </summary>
    public bool BuyNonConsumable()
    {
        Debug.Log("In App purchase: Buy remove ads");
        // Buy the non-consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        return BuyProductID(kProductIDNonConsumable);
    }


    private bool BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        { 
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
                return true;
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");

                // The caller shows the PLEASE_WAIT dialog first, so every failure path here closes
                // it or it would stay open.
                if (Dialog.instance != null)
                    Dialog.instance.ClosePleaseWait();
                
                return false;
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");

            if (Dialog.instance != null)
                Dialog.instance.ClosePleaseWait();
            return false;
        }
    }


    // Restore purchases
    // 
    // Notes:
    // - Apple StoreKit automatically replays transactions and requires your app to handle them.  
    // Refresh state and UI appropriately.
    //
    // - Google Play automatically replays transactions but only those that are unfinished. The replay is additive. 
    // Keep a record of restored transactions.
    //
    // - Both stores will prompt for credentials when Restore Purchases are invoked.
    //
    public bool RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation ...
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            // ... and we are done.
            return false;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
            // true only means restoring has started. Restored items arrive through
            // ProcessPurchase.
            return true;
        }
        // Otherwise ...
        else
        {
            // ... we are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            // Restore is only attempted on Apple players, and every other platform gets false.
            return false;
        }
    }


    //  
    // --- IStoreListener
    //

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Controller and extensions stay null here. Purchases and restores then return false, and the
    /// price string stays empty.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Ordinal, case-sensitive match on the product id. Every purchase, unknown ids included, is
    /// reported Complete, so the store will not replay it at the next launch.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A non-consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Persists the flag through Settings, which writes PlayerPrefs and raises
            // OnUpdateSettings.
            Settings.SetRemovedAds();

            if (Dialog.instance != null)
                Dialog.instance.ClosePleaseWait();
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Any failure, including a user cancel, closes the wait dialog. The failure reason is not
    /// kept.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (Dialog.instance != null)
            Dialog.instance.ClosePleaseWait();
    }

   
}
