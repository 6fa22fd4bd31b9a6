using Assets.Content.Scripts.System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Content.Scripts.Core
{
    /// <summary>
    /// Loads the menu and match scenes. Lives across scene loads; Instance is set by Initialize.
    /// </summary>
    public class LevelLoader : MonoBehaviour
    {
        public const string MenuSceneName = "Menu";
        public const string MatchSceneName = "Match";

        public static LevelLoader Instance { get; private set; }

        public void Initialize()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void LoadMenu()
        {
            // The server provider skips its ranking refresh while a match is played.
            ApplicationController.IsGame = false;
            SceneManager.LoadScene(MenuSceneName);
        }

        public void LoadMatch()
        {
            ApplicationController.IsGame = true;
            SceneManager.LoadScene(MatchSceneName);
        }
    }
}
