/*
 * Offers a retry when the server is unreachable: the refresh button restarts the server provider's
 * initialization and then closes this screen through the UI controller.
 */
using Assets.Content.Scripts.System;
using UnityEngine;

namespace Assets.Content.Scripts.Core.UI.Screens.NoInternet
{
    public class NoInternetScreen : MonoBehaviour,IScreen
    {
        [SerializeField] private UIController _uiController;

        public void Initialize()
        {
        }

        public void Close()
        {
            _uiController.CloseScreen();
        }

        public void OnRefreshButtonClicked()
        {
            ApplicationController.Instance.ServerProviderSystemLogick.Initialize();
            Close();
        }
    }
}
