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
        // Every successful purchase raised through this event pays out _currentReward.
        OnPurchaseSuccess += GiveReward;
    }

    public void BuyShopItem(int index)
    {
        // The reward is set on this item's success, so that a purchase refused while another is in
        // progress does not change what that one pays.
        // _coinRewards and _shopItems must line up index for index.
        int reward = _coinRewards[index];
        _shopItems[index].Buy(success => { if (success) { _currentReward = reward; if (OnPurchaseSuccess != null) OnPurchaseSuccess(); } });
    }

    public void Buy(ShopItem shopItem)
    {
        // Calling Buy directly leaves _currentReward unchanged.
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
