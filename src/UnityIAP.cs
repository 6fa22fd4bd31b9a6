/*
 * Registers the consumable and non-consumable product ids with Unity IAP in Awake, and keeps the
 * controller and extension provider in static fields once the store calls OnInitialized.
 * BuyProduct starts a purchase only when the store is ready and the product can be bought, and
 * sets m_PurchaseInProgress. ProcessPurchase and OnPurchaseFailed clear that flag and raise
 * onPurchaseEnd, and a BuyProduct that is turned away raises onPurchaseEnd too, so a listener
 * hears the end of a purchase whether it was paid, failed or never started. Nothing here grants
 * what was bought.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

/// <summary>
/// Billing wrapper the shop calls: registers the products with the store on start, passes one
/// purchase at a time on and raises onPurchaseEnd when the store answers, paid or not.
/// </summary>
public class UnityIAP : MonoBehaviour, IStoreListener
{
    public static bool m_PurchaseInProgress;
    public static UnityEvent onPurchaseEnd = new UnityEvent();

    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    [SerializeField]
    private string[] _consumableProductIds = { "coins_small", "coins_medium", "coins_large" };
    [SerializeField]
    private string[] _nonConsumableProductIds = { "no_ads" };

    private void Awake()
    {
        // Keeps this listener alive across scene loads so the store's callbacks still reach it.
        DontDestroyOnLoad(gameObject);

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string id in _consumableProductIds)
            builder.AddProduct(id, ProductType.Consumable);
        foreach (string id in _nonConsumableProductIds)
            builder.AddProduct(id, ProductType.NonConsumable);

        // Initialization is asynchronous: until OnInitialized runs, GetProductWithId returns null
        // and BuyProduct gives up at once.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Null until the store is initialized or for an unknown id.
    /// </summary>
    public static Product GetProductWithId(string productId)
    {
        return m_StoreController == null ? null : m_StoreController.products.WithID(productId);
    }

    public static void BuyProduct(string productId)
    {
        Product product = GetProductWithId(productId);
        if (product == null || !product.availableToPurchase)
        {
            Debug.LogWarning($"[UnityIAP][BuyProduct]{productId} cannot be bought: store not initialized or unknown product");
            // Raised here as well, so a screen waiting for the purchase to end is released;
            // m_PurchaseInProgress is never set on this path.
            onPurchaseEnd.Invoke();
            return;
        }

        m_PurchaseInProgress = true;
        m_StoreController.InitiatePurchase(product);
    }

    public static void RestoreTransactions(Action<bool> onRestored)
    {
        if (m_StoreExtensionProvider == null)
        {
            Debug.LogWarning("[UnityIAP][RestoreTransactions]store not initialized");
            onRestored(false);
            return;
        }

        // Uses the Apple store extension; onRestored gets the bool result that this extension
        // reports.
        m_StoreExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(onRestored);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("[UnityIAP][OnInitialized]store ready");
        m_StoreController = controller;
        // The fields are static, so the static BuyProduct and RestoreTransactions can reach the
        // store from anywhere.
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // After a failure both fields stay null, so every later buy or restore takes the
        // not-initialized path.
        Debug.LogWarning($"[UnityIAP][OnInitializeFailed]{error}");
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log($"[UnityIAP][ProcessPurchase]{args.purchasedProduct.definition.id} paid");
        EndPurchase();
        // Complete tells the store that the transaction is finished, so the store does not send
        // the same purchase again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log($"[UnityIAP][OnPurchaseFailed]{product.definition.id}: {failureReason}");
        EndPurchase();
    }

    private static void EndPurchase()
    {
        m_PurchaseInProgress = false;
        onPurchaseEnd.Invoke();
    }
}
