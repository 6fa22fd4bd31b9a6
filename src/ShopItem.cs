/*
 * Wraps an in-app product over UnityIAP. HasReceipt is true when a PlayerPrefs flag equal to 1 is
 * stored under the product id, or when the store product has a receipt. Buy refuses while another
 * purchase is running; otherwise it waits for onPurchaseEnd, caches the flag for non-consumables
 * that got a receipt and reports HasReceipt.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Events;

public class ShopItem : MonoBehaviour
{
    public string id;
    public ProductType type;

    public string Price
    {
        get
        {
            return UnityIAP.GetProductWithId(id).metadata.localizedPriceString;
        }
    }

    public bool HasReceipt
    {
        get {
            Product product = UnityIAP.GetProductWithId(id);
            return (PlayerPrefs.GetInt(id) == 1) || (product != null && product.hasReceipt); }
    }

    public void Buy(UnityAction<bool> onPurchaseSuccess)
    {
        if (UnityIAP.m_PurchaseInProgress)
        {
            onPurchaseSuccess.Invoke(false);
            return;
        }

        UnityIAP.onPurchaseEnd.AddListener(
            () =>
            {
                Product product = UnityIAP.GetProductWithId(id);

                if(product != null && product.hasReceipt && type != ProductType.Consumable)
                {
                    PlayerPrefs.SetInt(id, 1);
                }

                onPurchaseSuccess.Invoke(HasReceipt);
                // Clears every listener on the shared event, not just this one.
                UnityIAP.onPurchaseEnd.RemoveAllListeners();
            }
        );

        UnityIAP.BuyProduct(id);
    }
}
