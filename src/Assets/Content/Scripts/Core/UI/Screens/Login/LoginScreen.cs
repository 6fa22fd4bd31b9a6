/*
 * Shows the player's name, country flag and country name from PlayerInformation in the database
 * holder, and offers a jump to country selection. A missing PlayerInformation, flag or country
 * name is logged as an error and the affected fields are left unchanged. Closing hands control
 * back to the UI controller and then opens the start screen.
 */
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.System;
using Assets.Content.Scripts.System.ServerProvider;
using UnityEngine;

namespace Assets.Content.Scripts.Core.UI.Screens.Login
{
    public class LoginScreen : MonoBehaviour, IScreen 
    {
        [SerializeField]private UIController _uiController;
        [Space]
        [SerializeField] private UserInfoView _userInfoView;

        private PlayerInformation _playerInformation;

        public void Initialize()
        {
            _playerInformation = ApplicationController.Instance.DataBaseHolder.PlayerInformation;

            UpdateUserInfo();
        }

        public void Close()
        {
            _uiController.CloseScreen();
            _uiController.ShowScreen(ScreenType.Start);
        }

        public void OnChangeCountryButtonClicked()
        {
            _uiController.ShowScreen(ScreenType.CountrySelectionScreen);
        }

        private void UpdateUserInfo()
        {
            if (_playerInformation == null)
            {
                Debug.LogError(string.Format("[{0}][CheckErrors]ERROR: PlayerInformation is null", GetType().Name));
                return;
            }

            SetUserName(GetUserName());
            SetCountryFlag(ApplicationController.Instance.ContentProvider.GetCountryFlag(_playerInformation.CountryId));
            SetCountryName(ApplicationController.Instance.ContentProvider.GetCountryName(_playerInformation.CountryId));
        }

        private void SetUserAvatar(Sprite avatarSprite)
        {
            _userInfoView.AvatarHolder.sprite = avatarSprite;
        }

        private void SetUserName(string userName)
        {
            _userInfoView.NameHolder.text = userName;
        }

        /// <summary>
        /// A name that parses as an int gets a "player" prefix: "12345" becomes "player12345" and
        /// "-7" becomes "player-7". Digits beyond int range, such as 99999999999, fail to parse and
        /// are shown unchanged.
        /// </summary>
        private string GetUserName()
        {
            int buf;
            var isaNumber = int.TryParse(_playerInformation.Name, out buf);

            if (isaNumber)
            {
                return string.Format("player{0}", _playerInformation.Name);
            }

            return _playerInformation.Name;
        }

        private void SetCountryFlag(Sprite flagSprite)
        {
            // Uses Unity's object truth test, which is false both for a null reference and for a
            // destroyed sprite.
            if (!flagSprite)
            {
                Debug.LogError(string.Format("[{0}][CheckErrors]ERROR: flagSprite is null", GetType().Name));
                return;
            }

            _userInfoView.CountryFlagHolder.sprite = flagSprite;
        }

        private void SetCountryName(string countryName)
        {
            if (countryName == null)
            {
                Debug.LogError(string.Format("[{0}][CheckErrors]ERROR: countryName is null", GetType().Name));
                return;
            }

            _userInfoView.CountryNameHolder.text = countryName;
        }
    }
}
