// Stands in for the Google Analytics v4 plug-in component: no service here, a logged screen is
// written to the log.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LogScreen(string title)
    {
        Debug.Log($"[{GetType().Name}][LogScreen]{title}");
    }
}
