// Stands in for the ZPlayerPrefs plug-in (encrypted PlayerPrefs). Values are kept plainly
// through PlayerPrefs under the same keys; the encryption is not reproduced.
using UnityEngine;

public static class ZPlayerPrefs
{
    /// <summary>
    /// The password and salt would only key the encryption, which this stand-in leaves out.
    /// </summary>
    public static void Initialize(string password, string salt)
    {
    }

    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
