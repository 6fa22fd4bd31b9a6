/*
 * A purchase button that buys its shop item on click and, on success, sets the AdMob ads state to
 * 1; each time it is enabled it shows or enables itself according to AdMob.IsActive.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoAdButton : MonoBehaviour
{
    public ShopItem item;

    [SerializeField]
    private Button _button;
    [SerializeField]
    private bool _hideButtonIfPurchased;

    /// <summary>
    /// Each call adds one more Buy listener, and Awake already calls it once.
    /// </summary>
    public void SetListeners()
    {
        _button.onClick.AddListener(Buy);
    }

    private void Awake()
    {
        SetListeners();
    }

    private void OnEnable()
    {
        if (_hideButtonIfPurchased)
        {
            _button.gameObject.SetActive(AdMob.IsActive);
        }

        _button.interactable = AdMob.IsActive;
    }

    private void Buy()
    {
        item.Buy(success => { if (success) { SetAdsActivityState(1); Debug.Log("Buying Success"); } });
    }

    private static void SetAdsActivityState(int stateIndex)
    {
        AdMob.SetAdsActivityState(stateIndex);
    }
}
