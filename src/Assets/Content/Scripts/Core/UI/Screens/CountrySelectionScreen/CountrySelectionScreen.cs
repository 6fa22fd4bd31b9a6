using System;
using System.Collections.Generic;
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.System;
using Assets.Content.Scripts.System.ServerProvider;
using Assets.Content.Scripts.System.ServerProvider.SQLite;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.CountrySelectionScreen
{
    public class CountrySelectionScreen : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;

        [Space]
        [SerializeField]
        private CountryView _countryViewPrefab;
        [SerializeField]
        private Transform _contentParentTransform;

        private IServerProviderGameLogick _serverProviderGameLogick;
        private CountryView[] _countryViews;
        private CountrysList[] _countriesArray;
        private bool _isInitialized = false;
        private bool _requestIsSent;

        /// <summary>
        /// Initializes this screen.
        /// </summary>
        public void Initialize()
        {
            _serverProviderGameLogick = ApplicationController.Instance.ServerProvider;

            // The response handler is subscribed before any button can be clicked, so a response
            // can never arrive with no listener.
            SignRequestResponseEvents();
            InitializeCountriesArray();
            // Views must exist before buttons are bound, since InitializeCountryButtons indexes
            // _countryViews created here.
            UpdateCountriesTable(_countriesArray);
            InitializeCountryButtons();
        }

        /// <summary>
        /// Closes this screen.
        /// </summary>
        public void Close()
        {
            UnSignRequestResponseEvents();
            _uiController.CloseScreen();
        }

        #region HANDLERS

        /// <summary>
        /// Called on any of the buttons is clicked.
        /// </summary>
        /// <param name="countryId">Country id where the button is placed.</param>
        private void OnCountrySelected(int countryId)
        {
            // Only one country change may be in flight at a time; clicks that arrive before the
            // response are dropped, so the server never sees overlapping requests.
            if (_requestIsSent)
            {
                return;
            }

            _requestIsSent = true;
            _serverProviderGameLogick.ChangeCountry(countryId);
        }


        /// <summary>
        ///  Connects a request response event with a corresponding handler.
        /// </summary>
        private void SignRequestResponseEvents()
        {
            EventsHolder.Instance.ChangeCountryResponseEvent += HandleRequestResponse;
        }

        /// <summary>
        /// Disconnects a request response event from its handler.
        /// </summary>
        private void UnSignRequestResponseEvents()
        {
            EventsHolder.Instance.ChangeCountryResponseEvent -= HandleRequestResponse;
        }

        /// <summary>
        /// Handles a request answer.
        /// If there are some errors will log an error.
        /// Otherwise closes this screen.
        /// </summary>
        /// <param name="responseStatus">Contains request answer.</param>
        private void HandleRequestResponse(ServerProviderResponseStatus responseStatus)
        {
            if (responseStatus == ServerProviderResponseStatus.Error)
            {
                Debug.LogError(string.Format("[{0}][CheckErrors]ERROR: cannot change country!", GetType().Name));
                // The flag is cleared on error so the player can pick a country again.
                _requestIsSent = false;
                return;
            }

            _requestIsSent = false;
            // Close also unsubscribes the handler, so a later response to another screen's request
            // won't close this one.
            Close();
        }

        #endregion

        /// <summary>
        /// Initializes country buttons.
        /// Binds to them corresponding methods.
        /// </summary>
        private void InitializeCountryButtons()
        {
            // Views and countries share an index; this assumes _countryViews is at least as long
            // as _countriesArray was when the views were built.
            for (var i = 0; i < _countryViews.Length; i++)
            {
                // The id is copied into a local per iteration so each listener keeps its own
                // country rather than the loop variable.
                var tempId = _countriesArray[i].countryId;
                _countryViews[i].SelectButton.onClick.AddListener(() => OnCountrySelected(tempId));
            }
        }

        /// <summary>
        /// Initializes country views with corresponding country data.
        /// </summary>
        /// <param name="countries">Contains all country list.</param>
        private void UpdateCountriesTable(IList<CountrysList> countries)
        {
            // Views are created only on the first call; later calls reuse them, so the country
            // count must not grow between calls.
            if (!_isInitialized)
            {
                InitializeCountriesTable(countries.Count);
            }

            InitializeCountryViews(countries);
        }

        /// <summary>
        /// Initializes country views array with corresponding length.
        /// Instantiates country views with corresponding amount.
        /// Sets initialization variable (_isInitialized) to true.
        /// </summary>
        /// <param name="numberOfCountries">Contains country count.</param>
        private void InitializeCountriesTable(int numberOfCountries)
        {
            InitializeCountryViewsArray(numberOfCountries);
            InstantiateCountryViews(numberOfCountries);
            _isInitialized = true;
        }

        /// <summary>
        /// Initializes country views with corresponding country data.
        /// </summary>
        /// <param name="countries">Contains all country list.</param>
        private void InitializeCountryViews(IList<CountrysList> countries)
        {
            // Iterates the passed list, so a list longer than the created views would index past
            // _countryViews.
            for (var i = 0; i < countries.Count; i++)
            {
                _countryViews[i].NameHolder.text = countries[i].name;
                _countryViews[i].FlagHolder.sprite = ApplicationController.Instance.ContentProvider.GetCountryFlag(countries[i].countryId);
            }
        }

        /// <summary>
        /// Instantiates country views with corresponding amount.
        /// </summary>
        /// <param name="numberOfViews">Contains country count.</param>
        private void InstantiateCountryViews(int numberOfViews)
        {
            for (var i = 0; i < numberOfViews; i++)
            {
                _countryViews[i] = ObjectCreator<CountryView>.CreateObjectWithComponent(_countryViewPrefab, _contentParentTransform);
            }
        }

        /// <summary>
        /// Initializes country views array with corresponding length.
        /// </summary>
        /// <param name="length">Countries count.</param>
        private void InitializeCountryViewsArray(int length)
        {
            _countryViews = new CountryView[length];
        }

        /// <summary>
        /// Initializes countries array from the content provider.
        /// </summary>
        private void InitializeCountriesArray()
        {
            _countriesArray = ApplicationController.Instance.ContentProvider.GetCountriesArray();
        }
    }
}
