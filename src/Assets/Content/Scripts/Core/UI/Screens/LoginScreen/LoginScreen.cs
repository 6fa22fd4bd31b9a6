/*
 * Shows the stored player's name, country flag and country name when the screen is initialized.
 * Player data comes from the application's database holder, and the country flag and name are
 * looked up by country id through the content provider. Close moves to the Start screen, and the
 * change-country button opens the country selection screen.
 */
using Assets.Content.Scripts.System;
using Assets.Content.Scripts.System.ServerProvider;
using UnityEngine;
using Assets.Content.Scripts.Core.UI.Common;

namespace Assets.Content.Scripts.Core.UI.Screens.LoginScreen
{
    public class LoginScreen : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;

        [Space]
        [SerializeField]
        private UserInfoView _userInfoView;

        private PlayerInformation _playerInformation;

        public void Initialize()
        {
            // The player information is read only here, so later changes are not shown until
            // Initialize runs again.
            _playerInformation = Singleton<ApplicationController>.Instance.DataBaseHolder.PlayerInformation;

            UpdateUserInfo();
        }

        public void Close()
        {
            _uiController.CloseScreen();
            _uiController.ShowScreen(ScreenType.Start);
        }

        public void OnChangeCountryButtonClicked()
        {
            // Unlike Close, this does not call CloseScreen before showing the next screen.
            _uiController.ShowScreen(ScreenType.CountrySelectionScreen);
        }

        private void UpdateUserInfo()
        {
            // When there is no player information, the error is logged and the view fields keep
            // whatever they showed before.
            if (_playerInformation == null)
            {
                Debug.LogError(string.Format("[{0}][CheckErrors]ERROR: PlayerInformation is null", GetType().Name));
                return;
            }

            SetUserName(GetUserName());
            SetCountryFlag(Singleton<ApplicationController>.Instance.ContentProvider.GetCountryFlag(_playerInformation.CountryId));
            SetCountryName(Singleton<ApplicationController>.Instance.ContentProvider.GetCountryName(_playerInformation.CountryId));
        }

        private void SetUserAvatar(Sprite avatarSprite)
        {
            _userInfoView.AvatarHolder.sprite = avatarSprite;
        }

        private void SetUserName(string userName)
        {
            _userInfoView.NameHolder.text = userName;
        }

        private string GetUserName()
        {
            int tempInt = 0;
            // A purely numeric name gets a prefix, so "12345" becomes "player12345" and "-5"
            // becomes "player-5". Text names, and digit strings too large for int, fail the parse
            // and are returned unchanged.
            bool isParseToIntSucceeded = int.TryParse(_playerInformation.Name, out tempInt);

            if (isParseToIntSucceeded)
                return string.Format("player{0}", _playerInformation.Name);

            return _playerInformation.Name;
        }

        private void SetCountryFlag(Sprite flagSprite)
        {
            _userInfoView.CountryFlagHolder.sprite = flagSprite;
        }

        private void SetCountryName(string countryName)
        {
            _userInfoView.CountryNameHolder.text = countryName;
        }
    }
}
