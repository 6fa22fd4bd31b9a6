/*
 * Shows a screen whose update button opens a store address kept in a serialized field; Close hands
 * control back to the UI controller.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.CriticalUpdate
{
    public class CriticalUpdateScreen : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;

        /// <summary>
        /// A value set in the inspector replaces this default.
        /// </summary>
        [SerializeField]
        private string _url = "market://details?id=com.priledex.ChampionsLeagueFreekick";

        public void Initialize()
        {
            
        }

        /// <summary>
        /// Closes this screen.
        /// </summary>
        public void Close()
        {
            _uiController.CloseScreen();
        }

        public void OnUpdateButtonClicked()
        {
            Application.OpenURL(_url);
        }
    }
}
