using UnityEngine;

public class UISoundHandler : MonoBehaviour
{
    private void Awake()
    {
        SignForEvents();
    }

    private void Start()
    {
        OnMenuLoaded();
    }

    public void OnButtonClicked()
    {
        AudioManager.share.PlaySoundSFX(SOUND_NAME.Button);
    }

    private void OnMenuLoaded()
    {
        AudioManager.share.PlaySoundBackGround(SOUND_NAME.BG_Menu);
    }

    private void SignForEvents()
    {
        // Subscribed in Awake so that the initial state loaded in StateButton.Start also reaches
        // the audio. Once for the run, not once per menu load; it stays for the match scene, where
        // the options screen's sound button also works.
        StateButton.OnButtonStateChanged -= ChangeSoundState;
        StateButton.OnButtonStateChanged += ChangeSoundState;
    }

    /// <summary>
    /// Any StateButton's change sets the sound state, whatever its key.
    /// </summary>
    public static void ChangeSoundState(bool state)
    {
        AudioManager.share.SetSoundState(state);
    }
}
