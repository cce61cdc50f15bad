/*
 * Runs in-app purchasing through Unity IAP and exposes a static Buy entry point to the rest of the
 * game. Awake registers six consumable products and starts asynchronous initialization with this
 * component as listener. On success, OnInitialized stores the controller in static state and fills
 * the Prices table; Buy then looks up a product by id, remembers the caller's callback and starts
 * the purchase. ProcessPurchase or OnPurchaseFailed later clears the in-progress flag, so only one
 * purchase can run at a time. Each stage is also logged and sent as an analytics event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class Billing : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static so that the static Buy can reach the store. It stays null until OnInitialized runs,
    /// and Buy returns silently while it is null.
    /// </summary>
    static IStoreController m_Controller;
    static IAppleExtensions m_AppleExtensions;
    /// <summary>
    /// Set by Buy and cleared by either purchase result callback. While it is set, further Buy
    /// calls are ignored.
    /// </summary>
    private static bool m_PurchaseInProgress;

    /// <summary>
    /// Display prices keyed by product id. The table is cleared and rebuilt from store metadata on
    /// each successful initialization.
    /// </summary>
    public static Dictionary<string, string> Prices = new Dictionary<string, string>();

    /// <summary>
    /// Holds the callback from the most recent Buy call. ProcessPurchase invokes it for whichever
    /// product the store delivers.
    /// </summary>
    private static event Action OnPurchased;
    
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        InitPrices(controller.products.all);
        // Deferred purchases, such as ones waiting for approval, are only logged here. No result
        // callback runs, so the in-progress flag keeps its value.
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        Debug.Log("Available items:");
        foreach (var item in controller.products.all)
        {
            if (item.availableToPurchase)
            {
                Debug.Log(string.Join(" - ",
                    new[]
                    {
                        item.metadata.localizedTitle, 
                        item.metadata.localizedDescription,
                        item.metadata.isoCurrencyCode,
                        item.metadata.localizedPrice.ToString(),
                        item.metadata.localizedPriceString
                    }));
            }
        }

    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        Debug.Log("Receipt: " + e.purchasedProduct.receipt);

        if (OnPurchased != null)
        {
            OnPurchased();
        }
        m_PurchaseInProgress = false;
        GoogleAnalyticsV4.instance.LogEvent("Billing", "PurchaseSuccess", e.purchasedProduct.definition.id, 0);
        // Complete tells the store that the purchase is fully handled, so it is not delivered to
        // ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        // The same localized error popup appears for every failure reason, because r is never
        // examined before this line.
        PopupWindow.OpenLocolize("Sorry", "lng_s_somethingwrong", true);
        m_PurchaseInProgress = false;
        Debug.Log("Purchase failed: " + item.definition.id);
        Debug.Log(r);
        GoogleAnalyticsV4.instance.LogEvent("Billing", "PurchaseFailed", item.definition.id, 0);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        GoogleAnalyticsV4.instance.LogEvent("Billing", "InitFailed", error.ToString(), 0);
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debug.Log("No products available for purchase!");
                break;
        }
    }

    public void Awake()
    {
        // Products must be registered on the builder before Initialize is called. The ids must
        // match the products defined in the store.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // ANDROID CONFIGURATION
        var google = builder.Configure<IGooglePlayConfiguration>();
        google.SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
        
        builder.AddProduct("com.callanex.game.boostmind.money.1000", ProductType.Consumable);
        builder.AddProduct("com.callanex.game.boostmind.money.5000", ProductType.Consumable);
        builder.AddProduct("com.callanex.game.boostmind.money.25000", ProductType.Consumable);
        builder.AddProduct("com.callanex.game.boostmind.prem.50", ProductType.Consumable);
        builder.AddProduct("com.callanex.game.boostmind.prem.250", ProductType.Consumable);
        builder.AddProduct("com.callanex.game.boostmind.prem.2550", ProductType.Consumable);
        
        // Initialization is asynchronous; the result arrives later through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

    void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }

    private void InitPrices(Product[] items)
    {
        Prices.Clear();
        for (int i = 0; i < items.Length; i++)
        {
            // The price string is the localized amount followed by the currency code, for example
            // 0.99 and USD give "0.99 USD". Dictionary.Add throws if two products share an id.
            Prices.Add(items[i].definition.id, items[i].metadata.localizedPrice + " " + items[i].metadata.isoCurrencyCode);
        }
    }

    public static void Buy(Action onPurchased, string key)
    {
        if (m_PurchaseInProgress || m_Controller == null)
        {
            return;
        }

        OnPurchased = onPurchased;

        GoogleAnalyticsV4.instance.LogEvent("Billing", "PurchaseStart", key, 0);
        m_PurchaseInProgress = true;
        // Linear search over the store's products by id. A key with no matching product leads to
        // no InitiatePurchase call.
        for (int i = 0; i < m_Controller.products.all.Length; i++)
        {
            if (m_Controller.products.all[i].definition.id == key)
            {
                m_Controller.InitiatePurchase(m_Controller.products.all[i]);
            }
        }
    }
}
