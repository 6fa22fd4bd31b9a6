/*
 * Starts a restore of past purchases through UnityIAP on click. When the callback arrives, it
 * shows the restored object plus exactly one of the success or failure objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestoreButton : MonoBehaviour
{
    public GameObject onRestored;
    public GameObject onSuccess;
    public GameObject onFail;

    [SerializeField]
    private Button _button;

    public void SetListeners()
    {
        _button.onClick.AddListener(Restore);
    }

    private void Awake()
    {
        SetListeners();
    }
    private void Restore()
    {
        UnityIAP.RestoreTransactions(OnRestored);
    }

    private void OnRestored(bool success)
    {
        // Both result objects are cleared first, so a repeat restore never leaves both of them
        // shown.
        onRestored.SetActive(true);
        onSuccess.SetActive(false);
        onFail.SetActive(false);

        if (success)
        {
            onSuccess.SetActive(true);
        }
        else
        {
            onFail.SetActive(true);
        }
    }
}
