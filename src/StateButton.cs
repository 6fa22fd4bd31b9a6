/*
 * Base class for an on/off toggle kept in PlayerPrefs under a per-instance key. A click flips the
 * state, and every change, including the load in Start, updates the view, saves the value and
 * raises a static event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class StateButton : MonoBehaviour
{
    /// <summary>
    /// Static and shared by all state buttons; subscribers receive only the new bool, not which
    /// button changed.
    /// </summary>
    public static event Action<bool> OnButtonStateChanged;

    [SerializeField]
    private Button _button;

    [SerializeField]
    private string _stateKey = "BUTTON_STATE";
    public string ButtonStateKey { get { return _stateKey; } }

    private bool _state;
    protected bool State { get { return _state; } }

    public void Initialize()
    {
        LoadButtonState();
    }

    private void Awake()
    {
        AddListeners();
    }

    private void Start()
    {
        LoadButtonState();
    }

    private void AddListeners()
    {
        _button.onClick.AddListener(OnButtonClicked);
    }

    private void LoadButtonState()
    {
        // With no saved key the state starts as true. Because ChangeButtonState saves, the key
        // exists after the first load.
        if (!PlayerPrefs.HasKey(_stateKey))
        {
            ChangeButtonState(true);
        }
        else
        {
            ChangeButtonState(PlayerPrefs.GetInt(_stateKey) == 0);
        }
    }

    private void SetButtonState(bool value)
    {
        _state = value;
    }

    private void SaveButtonState()
    {
        // Stored inverted: true is written as 0 and false as 1, matching the == 0 check on load.
        PlayerPrefs.SetInt(_stateKey, _state ? 0 : 1);
    }

    protected virtual void ChangeButtonView()
    {
        _button.interactable = _state;
    }

    private void OnButtonClicked()
    {
        ChangeButtonState(!_state);
    }

    private void ChangeButtonState(bool state)
    {
        SetButtonState(state);

        ChangeButtonView();
        SaveButtonState();

        if (OnButtonStateChanged != null)
        {
            OnButtonStateChanged(_state);
        }
    }
}
