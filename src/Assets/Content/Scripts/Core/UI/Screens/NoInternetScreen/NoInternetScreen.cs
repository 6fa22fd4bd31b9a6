/*
 * A screen whose refresh handler asks the application controller's server provider logic to
 * initialize again, then closes itself through the UI controller.
 */
using UnityEngine;

namespace Assets.Content.Scripts.Core.UI.Screens.NoInternetScreen
{
    public class NoInternetScreen : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;

        public void Initialize()
        {

        }

        public void Close()
        {
            _uiController.CloseScreen();
        }

        public void OnRefreshButtonClicked()
        {
            System.ApplicationController.Instance.ServerProviderSystemLogick.Initialize();
            Close();
        }
    }
}
