/*
 * Fills an options screen from shared application state each time Initialize runs. Initialize
 * wires the sound, no-ad and restore buttons. It enables the new-game button only when saved cup
 * games exist. It then shows the player's flag, name and ranking, all read from the player
 * information held by the application controller's database holder. The two click handlers only
 * ask the UI controller to open another screen, and Close asks it to close the current one.
 * Calling Initialize again re-reads the data, so the screen shows the values current at that
 * moment.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.System;

namespace Assets.Content.Scripts.Core.UI.Screens.Options
{
    public class OptionsScreen : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;
        [Header("Buttons")]
        [SerializeField]
        private SoundButton _soundButton;
        [SerializeField]
        private RestoreButton _restoreButton;
        [SerializeField]
        private Button _startNewGameButton;
        [SerializeField]
        private NoAdButton _noAdButton;
        [Header("User Info")]
        [SerializeField]
        private UserInfoView _userInfoView;
        [Space]
        [SerializeField]
        private RatingBarView _ratingBarView;

        public void Initialize()
        {
            SetSoundButton();
            SetNoAdButton();
            SetRestoreButton();
            SetStartNewGameButtonState();
            UpdateUserInfoPanel();
            UpdateRatingBarView();
        }

        public void Close()
        {
            _uiController.CloseScreen();
        }

        private void SetSoundButton()
        {
            _soundButton.Initialize();
        }

        private void SetRestoreButton()
        {
            _restoreButton.SetListeners();
        }

        private void SetStartNewGameButtonState()
        {
            // Reads the flag on each Initialize; with no cup game saves the button stays
            // non-interactable.
            _startNewGameButton.interactable = GameManager.Instance.CupGameSavesExist;
        }

        private void SetNoAdButton()
        {
            _noAdButton.SetListeners();
        }

        public void OnStartNewGameButtonClicked()
        {
            _uiController.ShowScreen(ScreenType.NewGameWarningScreen);
        }

        public void OnChangeCountryButtonClicked()
        {
            _uiController.ShowScreen(ScreenType.CountrySelectionScreen);
        }

        private void UpdateRatingBarView()
        {
            // The stored Ranking goes to the bar unchanged; any scaling or clamping is left to the
            // rating bar.
            int currentPoints = System.ApplicationController.Instance.DataBaseHolder.PlayerInformation.Ranking;
            _ratingBarView.SetRatingValue(currentPoints);
        }

        private void UpdateUserInfoPanel()
        {
            // The flag sprite is looked up by the player's numeric CountryId through the content
            // provider.
            _userInfoView.CountryFlagHolder.sprite = System.ApplicationController.Instance.ContentProvider.GetCountryFlag(GetUserCountryId());
            _userInfoView.NameHolder.text = GetUserName();
        }

        private string GetUserName()
        {
            // The parsed value is discarded; TryParse only decides which format is used.
            int userName;
            bool isInteger = int.TryParse(System.ApplicationController.Instance.DataBaseHolder.PlayerInformation.Name, out userName);
            // A purely numeric name such as "1234" is shown as "player1234", while a name like
            // "Alex" is returned unchanged.
            return isInteger ? string.Format("player{0}", System.ApplicationController.Instance.DataBaseHolder.PlayerInformation.Name) : System.ApplicationController.Instance.DataBaseHolder.PlayerInformation.Name;
        }

        private int GetUserCountryId()
        {
            return System.ApplicationController.Instance.DataBaseHolder.PlayerInformation.CountryId;
        }
    }
}
