/*
 * Keeps a Text label showing the player's currency count; it refreshes on each enable and, because
 * it subscribes in Awake and unsubscribes only in OnDestroy, also while disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyView : MonoBehaviour
{
    [SerializeField]
    private Text _currencyValue;

    private void Awake()
    {
        PlayerStatisticsHandler.OnCurrencyCountChanged += SetCurrencyValue;
    }

    private void OnEnable()
    {
        SetCurrencyValue();
    }

    private void OnDestroy()
    {
        PlayerStatisticsHandler.OnCurrencyCountChanged -= SetCurrencyValue;
    }

    private void SetCurrencyValue()
    {
        _currencyValue.text = PlayerStatisticsHandler.GetCurrencyCount().ToString();
    }

}
