/*
 * Sells shop items by index and credits a matching coin reward when a purchase succeeds. It does
 * this through a static event that this instance subscribes to for its lifetime.
 */
using System;
using UnityEngine;

public class Store : MonoBehaviour, IPurchase
{
    public static event Action OnPurchaseSuccess;

    public static Store Instance;

    [SerializeField]
    private ShopItem[] _shopItems;
    [SerializeField]
    private int[] _coinRewards;
    
    private int _currentReward;

    private void Awake()
    {
        Instance = this;
        OnPurchaseSuccess += GiveReward;
    }

    public void BuyShopItem(int index)
    {
        // _shopItems and _coinRewards are parallel arrays, so the index must be valid in both. The
        // reward is read when the success event fires, so a direct Buy call credits the last value
        // set here.
        _currentReward = _coinRewards[index];
        Buy(_shopItems[index]);
    }

    public void Buy(ShopItem shopItem)
    {
        shopItem.Buy(success => { if (success && OnPurchaseSuccess != null) OnPurchaseSuccess(); });
    }

    private void OnDestroy()
    {
        OnPurchaseSuccess -= GiveReward;
    }

    //OnPurchaseSucceed
    private void GiveReward()
    {
        PlayerStatisticsHandler.IncrementCurrencyCount(_currentReward);
    }
}
