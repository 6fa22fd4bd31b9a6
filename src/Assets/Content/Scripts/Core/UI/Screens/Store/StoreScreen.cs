/*
 * A store screen whose Initialize does nothing and whose Close just asks the shared UIController
 * to pop it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.Store
{
    public class StoreScreen : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;

        public void Initialize() {}

        public void Close()
        {
            _uiController.CloseScreen();
        }
    }
}
