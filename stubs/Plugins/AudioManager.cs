// Stands in for the gameplay kit's sound manager (AudioManager, SOUND_NAME): no audio here; it
// keeps the sound state and logs what it plays.
using UnityEngine;

public enum SOUND_NAME
{
    Button,
    BG_Menu,
    Ball_Hit_Bar
}

public class AudioManager : MonoBehaviour
{
    public static AudioManager share;

    private bool _isSoundOn = true;
    private SOUND_NAME? _backGround;

    /// <summary>
    /// True while the sound is on.
    /// </summary>
    public bool IsBGMusicOn { get { return _isSoundOn; } }

    /// <summary>
    /// The first manager is kept across scene loads; a later copy removes itself.
    /// </summary>
    private void Awake()
    {
        if (share != null && share != this)
        {
            Destroy(gameObject);
            return;
        }
        share = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PlaySoundSFX(SOUND_NAME soundName)
    {
        if (_isSoundOn)
            Debug.Log($"[{GetType().Name}][PlaySoundSFX]{soundName}");
    }

    /// <summary>
    /// The background sound is remembered, so it starts again when the sound is switched back on.
    /// </summary>
    public void PlaySoundBackGround(SOUND_NAME soundName)
    {
        _backGround = soundName;
        if (_isSoundOn)
            Debug.Log($"[{GetType().Name}][PlaySoundBackGround]{soundName}");
    }

    public void SetSoundState(bool isOn)
    {
        if (isOn == _isSoundOn) return;
        _isSoundOn = isOn;
        Debug.Log($"[{GetType().Name}][SetSoundState]{(isOn ? "on" : "off")}");
        if (isOn && _backGround.HasValue)
            PlaySoundBackGround(_backGround.Value);
    }
}
