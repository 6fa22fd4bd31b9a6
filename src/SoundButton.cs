/*
 * A StateButton whose view shows one icon and text for the on state and another pair for the off
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : StateButton
{
    [SerializeField]
    private Image _buttonImageHolder;
    [SerializeField]
    private Text _buttonTextHolder;

    [SerializeField]
    private Sprite _trueStateIcon;
    [SerializeField]
    private Sprite _falseStateIcon;

    [SerializeField]
    private string _trueStateText;
    [SerializeField]
    private string _falseStateText;

    /// <summary>
    /// Doesn't call the base version, so the Button stays interactable in both states and can be
    /// clicked to switch back.
    /// </summary>
    protected override void ChangeButtonView()
    {
        if (State)
        {
            ChangeButtonImage(_trueStateIcon);
            ChangeButtonText(_trueStateText);
        }
        else
        {
            ChangeButtonImage(_falseStateIcon);
            ChangeButtonText(_falseStateText);
        }
    }

    private void ChangeButtonImage(Sprite sprite)
    {
        _buttonImageHolder.sprite = sprite;
    }

    private void ChangeButtonText(string text)
    {
        _buttonTextHolder.text = text;
    }
}
