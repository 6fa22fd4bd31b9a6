/*
 * Shows every country as a button and asks the server to change the player's country when one is
 * picked. Initialize loads the country list from ContentProvider, builds one CountryView per
 * country on the first run and refreshes their names and flags, then attaches click handlers. A
 * pick sends ChangeCountry and blocks further picks until ChangeCountryResponseEvent arrives. A
 * successful response closes the screen, which also unsubscribes from that event.
 */
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.System;
using Assets.Content.Scripts.System.ServerProvider;
using Assets.Content.Scripts.System.ServerProvider.SQLite;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Content.Scripts.Core.UI.Screens.CountrySelection
{
    public class CountrySelectionScreen : MonoBehaviour, IScreen
    {
        [SerializeField] private UIController _uiController;

        [Space]
        [SerializeField] private CountryView _countryViewPrefab;
        [SerializeField] private Transform _contentParentTransform;

        private IServerProviderGameLogick _serverProviderGameLogick;
        private CountryView[] _countryViews;
        private CountrysList[] _countriesArray;
        private bool _isInitialized;
        
        /// <summary>
        /// True while a change request is waiting for its response, so repeated clicks send only
        /// one request.
        /// </summary>
        private bool _requestIsSent;

        public void Initialize()
        {
            _serverProviderGameLogick = ApplicationController.Instance.ServerProvider;

            // The subscription is made before any button can send a request, so a response cannot
            // arrive unheard. Close removes it.
            SignRequestResponseEvents();

            InitializeCountriesArray();
            UpdateCountriesTable(_countriesArray);
            // Each call adds another listener to every button. Repeated clicks that result are
            // stopped by the _requestIsSent check.
            InitializeCountryButtons();
        }

        public void Close()
        {
            UnSignRequestResponseEvents();
            _uiController.CloseScreen();
        }

        private void OnCountrySelected(int countryId)
        {
            if(_requestIsSent) return;

            _requestIsSent = true;
            _serverProviderGameLogick.ChangeCountry(countryId);
        }

        #region Event Signs

        private void SignRequestResponseEvents()
        {
            EventsHolder.Instance.ChangeCountryResponseEvent += HandleRequestResponse;
        }

        private void UnSignRequestResponseEvents()
        {
            EventsHolder.Instance.ChangeCountryResponseEvent -= HandleRequestResponse;
        }

        #endregion

        #region Event Handlers

        private void HandleRequestResponse(ServerProviderResponseStatus responseStatus)
        {
            // Cleared on error too, so the player can pick a country again.
            _requestIsSent = false;

            if (responseStatus == ServerProviderResponseStatus.Error)
            {
                Debug.LogError(string.Format("[{0}][CheckErrors]ERROR: cannot change country!", GetType().Name));

                return;
            }

            Close();
        }

        #endregion

        private void InitializeCountryButtons()
        {
            for (int i = 0; i < _countryViews.Length; i++)
            {
                // The id is copied into a local variable so each lambda captures its own country,
                // not the shared loop variable.
                var tempId = _countriesArray[i].countryId;

                _countryViews[i].SelectButton.onClick.AddListener(() => OnCountrySelected(tempId));
            }
        }

        /// <summary>
        /// Views are created only on the first call. Later lists must not be longer than the first,
        /// because the view array is not resized.
        /// </summary>
        private void UpdateCountriesTable(IList<CountrysList> countries)
        {
            if (!_isInitialized)
            {
                InitializeCountriesTable(countries.Count);
            }

            InitializeCountryViews(countries);
        }

        private void InitializeCountriesTable(int numberOfCountries)
        {
            InitializeCountryViewsArray(numberOfCountries);

            InstantiateCountryViews(numberOfCountries);

            _isInitialized = true;
        }

        private void InitializeCountryViews(IList<CountrysList> countries)
        {
            for (int i = 0; i < countries.Count; i++)
            {
                _countryViews[i].NameHolder.text = countries[i].name;
                // Flags are looked up by numeric country id, not by name.
                _countryViews[i].FlagHolder.sprite =
                    ApplicationController.Instance.ContentProvider.GetCountryFlag(countries[i].countryId);
            }
        }

        private void InstantiateCountryViews(int numberOfViews)
        {
            for (int i = 0; i < numberOfViews; i++)
            {
                _countryViews[i] =
                    ObjectCreator<CountryView>.CreateObjectWithComponent(_countryViewPrefab, _contentParentTransform);
            }
        }

        private void InitializeCountryViewsArray(int length)
        {
            _countryViews = new CountryView[length];
        }

        private void InitializeCountriesArray()
        {
            _countriesArray = ApplicationController.Instance.ContentProvider.GetCountriesArray();
        }
    }
}
