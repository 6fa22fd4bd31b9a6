/*
 * A serializable holder of two tutorial objects that it only ever activates; nothing here hides
 * them again.
 */
using UnityEngine;

[System.Serializable]
public class TutorialView
{
    [SerializeField]
    private GameObject _shotExample;
    [SerializeField]
    private GameObject _goalkeeperControls;

    public void ShowShotWindow()
    {
        _shotExample.SetActive(true);
    }

    public void ShowGoalkeeperControlsExample()
    {
        _goalkeeperControls.SetActive(true);
    }
}
