/*
 * Bootstraps the app as a persistent singleton in two stages. On Awake it creates the file
 * manager, database holder, level loader, UI controller and server provider, checks them for null,
 * initializes them, loads the menu, subscribes to EventsHolder events and starts the server
 * provider. When the server provider raises its init-complete event, the second stage creates
 * content, ads, analytics, purchase, play-games and season-timer objects, checks them, and shows
 * the login screen. Other code reaches these services through the read-only properties of the
 * single instance.
 */
using Assets.Content.Scripts.Core;
using Assets.Content.Scripts.Core.UI;
using Assets.Content.Scripts.Core.UI.Screens;
using Assets.Content.Scripts.System.ServerProvider;
using Assets.Content.Scripts.System.ServerProvider.SQLite;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.XR;

namespace Assets.Content.Scripts.System
{
    /// <summary>
    /// Основной класс создания и распределения всех объектов и данных.
    /// </summary>
    public class ApplicationController : Singleton<ApplicationController>
    {
        /// <summary>
        /// Exposed only through Dev; nothing in this class reads it.
        /// </summary>
        [SerializeField]
        private bool _dev = false;
        [SerializeField]
        private GameObject _uiControllerPrefab;
        [SerializeField]
        private AdMob _adMobPrefab;
        [SerializeField]
        private GoogleAnalyticsV4 _googleAnalyticsPrefab;
        [SerializeField]
        private UnityIAP _unityIAPPrefab;
        [SerializeField]
        private LevelLoader _levelLoaderPrefab;
        [SerializeField]
        private PlayGamesConnector _playGamesConnectorPrefab;
        /// <summary>
        /// Set in the Inspector and exposed unchanged through BuildVersion.
        /// </summary>
        [SerializeField]
        private int _buildVersion;
        /// <summary>
        /// The services below are created in Initialize or InitializeGameLogickObjects only while
        /// still null, so a repeated call reuses the existing objects instead of creating
        /// duplicates.
        /// </summary>
        private UIController _uiController;
        private AdMob _adMob;
        private GoogleAnalyticsV4 _googleAnalyticsV4;
        private UnityIAP _unityIap;
        private LevelLoader _levelLoader;
        private PlayGamesConnector _playGamesConnector;
        private ServerProviderMainController _serverProvider;
        private DataBaseHolder _dataBaseHolder;
        private ContentProvider _contentProvider;
        private ServerProvider.FileManager.FileManager _fileManager;
        private SeasonTimer _seasonTimer;
        private bool _error = false;
        /// <summary>
        /// Filled in Initialize with the name of the system language enum value, e.g. "English" for
        /// SystemLanguage.English.
        /// </summary>
        private string _language = string.Empty;

        /// <summary>
        /// Static, so its value is shared by every instance and survives independently of this
        /// object; any caller can change it through IsGame.
        /// </summary>
        private static bool _isGame = false;

        public bool Dev => _dev;
        public UIController UiController => _uiController;
        public DataBaseHolder DataBaseHolder => _dataBaseHolder;
        /// <summary>
        /// Both properties return the same ServerProviderMainController, seen through two different
        /// interfaces.
        /// </summary>
        public IServerProviderGameLogick ServerProvider => _serverProvider;
        public IServerProviderSystemLogick ServerProviderSystemLogick => _serverProvider;
        public ContentProvider ContentProvider => _contentProvider;
        public ServerProvider.FileManager.FileManager FileManager => _fileManager;
        public SeasonTimer SeasonTimer => _seasonTimer;
        public static bool IsGame { get { return _isGame; } set { _isGame = value; } }
        public string Language => _language;
        public int BuildVersion => _buildVersion;

        private void Awake()
        {
            // Keeps this object, and so every reference it holds, alive when scenes change.
            DontDestroyOnLoad(gameObject);
            Initialize();
            // CheckErrors returns true when something is missing, so the rest of startup runs only
            // when all five core objects exist; otherwise only the error logs remain.
            if (!CheckErrors())
            {
                // The database holder and level loader are initialized before the menu loads and
                // the UI controller initializes.
                _dataBaseHolder.Initialize();
                _levelLoader.Initialize();
                _levelLoader.LoadMenu();
                _uiController.Initialize();

                // Handlers are attached before _serverProvider.Initialize so that events it raises
                // while initializing reach this controller.
                EventsHolder.Instance.ShowDownloadPanelEvent += ShowDownLoadPanel;
                EventsHolder.Instance.ShowCriticalPanelEvent += ShowCriticalUpdatePanel;
                EventsHolder.Instance.ServerProviderInitializeCompliteEvent += ServerProviderInitializeComplite;
                _serverProvider.Initialize();
            }
        }
        /// <summary>
        /// Second startup stage, run when EventsHolder raises ServerProviderInitializeCompliteEvent
        /// after the server provider is ready.
        /// </summary>
        private void ServerProviderInitializeComplite()
        {
            InitializeGameLogickObjects();
            // Play-games connection, season timer, the update-data subscription and the login
            // screen only happen when all six game-logic objects exist.
            if (!CheckGameLogickInitializeErrors())
            {
                _playGamesConnector.Initialize();
                _seasonTimer.Initialize();
                EventsHolder.Instance.UpdateServerDataEvent += OnUpdateServerData;
                _uiController.ShowScreen(ScreenType.LoginScreen);
            }
            // Runs whether or not the check above passed: when a season has ended and has at least
            // one finalist, the season-completed screen is shown and SeasonEnd is cleared so it is
            // shown once.
            if (DataBaseHolder.SeasonEnd && DataBaseHolder.SeasonPlayersFinalists.Count != 0)
            {
                Debug.Log($"[{GetType().Name}][ServerProviderInitializeComplite]DataBaseHolder.SeasonEnd");
                _uiController.ShowScreen(ScreenType.SeasonCompletedScreen);
                DataBaseHolder.SeasonEnd = false;
            }
        }
        private void ShowDownLoadPanel()
        {
            _uiController.ShowScreen(ScreenType.LoadingScreen);
        }
        private void ShowCriticalUpdatePanel()
        {
            _uiController.ShowScreen(ScreenType.CriticalUpdateScreen);
        }
        /// <summary>
        /// Handler for UpdateServerDataEvent, attached in the second startup stage.
        /// </summary>
        private void OnUpdateServerData(ServerDataUpdateStatus updateStatus)
        {
            // Only the Start status of a refresh shows the overlay; End is left to the overlay itself.
            if (updateStatus != ServerDataUpdateStatus.Start)
                return;

            // Laid over the current screen instead of replacing it.
            _uiController.ShowScreenOnTopOfCurrentScreen(ScreenType.QuickLoadingScreen);
        }
        /// <summary>
        /// Creates the core objects: the file manager, database holder and server provider as new
        /// GameObjects with their component added, the level loader and UI controller from prefabs.
        /// </summary>
        private void Initialize()
        {
            // Read once at startup; later changes of the device language are not picked up here.
            _language = Application.systemLanguage.ToString();
            Debug.Log($"[{GetType().Name}][Initialize]systemLanguage: {Application.systemLanguage}"); 
            if (_fileManager == null)
                _fileManager = new GameObject("FileManager", typeof(ServerProvider.FileManager.FileManager)).GetComponent<ServerProvider.FileManager.FileManager>();
            if (_dataBaseHolder == null)
                _dataBaseHolder = new GameObject("DataBaseHolder", typeof(DataBaseHolder)).GetComponent<DataBaseHolder>();
            if (_levelLoader == null)
                _levelLoader = Instantiate(_levelLoaderPrefab).GetComponent<LevelLoader>();
            // A missing UI prefab leaves _uiController null, which CheckErrors then reports.
            if (_uiController == null && _uiControllerPrefab != null)
                _uiController = Instantiate(_uiControllerPrefab).GetComponent<UIController>();
            if (_serverProvider == null)
                _serverProvider = new GameObject ("ServerProviderMainController", typeof(ServerProviderMainController)).GetComponent<ServerProviderMainController>();
        }
        /// <summary>
        /// Same create-if-null pattern for the game-logic services; AdMob, analytics and IAP come
        /// from prefabs, the rest are new GameObjects.
        /// </summary>
        private void InitializeGameLogickObjects()
        {
            if (_contentProvider == null)
                _contentProvider = new GameObject("ContentProvider", typeof(ContentProvider)).GetComponent<ContentProvider>();
            if (_adMob == null)
                _adMob = Instantiate(_adMobPrefab).GetComponent<AdMob>();
            if (_googleAnalyticsV4 == null)
                _googleAnalyticsV4 = Instantiate(_googleAnalyticsPrefab).GetComponent<GoogleAnalyticsV4>();
            if (_unityIap == null)
                _unityIap = Instantiate(_unityIAPPrefab).GetComponent<UnityIAP>();
            if (_playGamesConnector == null)
                _playGamesConnector = new GameObject("PlayGamesConnector", typeof(PlayGamesConnector)).GetComponent<PlayGamesConnector>();
            if (_seasonTimer == null)
                _seasonTimer = new GameObject("SeasonTimer", typeof(SeasonTimer)).GetComponent<SeasonTimer>();
        }
        /// <summary>
        /// Tests every core object instead of stopping at the first, so each missing one gets its
        /// own log line; returns true if any is missing.
        /// </summary>
        private bool CheckErrors()
        {
            bool isManagerMissing = false;
            if (_fileManager == null)
            {
                Debug.LogError($"[{GetType().Name}][CheckErrors]ERROR: _fileManager is empty!");
                isManagerMissing = true;
            }
            if (_dataBaseHolder == null)
            {
                Debug.LogError($"[{GetType().Name}][CheckErrors]ERROR: _dataBaseHolder is empty!");
                isManagerMissing = true;
            }
            if (_levelLoader == null)
            {
                Debug.LogError($"[{GetType().Name}][CheckErrors]ERROR: _levelLoader is empty!");
                isManagerMissing = true;
            }
            if (_uiController == null)
            {
                Debug.LogError($"[{GetType().Name}][CheckErrors]ERROR: _uiController is empty!");
                isManagerMissing = true;
            }
            if (_serverProvider == null)
            {
                Debug.LogError($"[{GetType().Name}][CheckErrors]ERROR: _serverProvider is empty!");
                isManagerMissing = true;
            }

            return isManagerMissing;
        }
        /// <summary>
        /// Same check for the six game-logic objects; its log lines carry the CheckErrors tag.
        /// </summary>
        private bool CheckGameLogickInitializeErrors()
        {
            bool isManagerMissing = false;
            if (_contentProvider == null)
            {
                Debug.LogError($"[{GetType().Name}][CheckErrors]ERROR: _contentProvider is empty!");
                isManagerMissing = true;
            }
            if (_adMob == null)
            {
                Debug.LogError($"[{GetType().Name}][CheckErrors]ERROR: _adMob is empty!");
                isManagerMissing = true;
            }
            if (_googleAnalyticsV4 == null)
            {
                Debug.LogError($"[{GetType().Name}][CheckErrors]ERROR: _googleAnalyticsV4 is empty!");
                isManagerMissing = true;
            }
            if (_unityIap == null)
            {
                Debug.LogError($"[{GetType().Name}][CheckErrors]ERROR: _unityIap is empty!");
                isManagerMissing = true;
            }
            if (_playGamesConnector == null)
            {
                Debug.LogError($"[{GetType().Name}][CheckErrors]ERROR: _playGamesConnector is empty!");
                isManagerMissing = true;
            }
            if (_seasonTimer == null)
            {
                Debug.LogError($"[{GetType().Name}][CheckErrors]ERROR: _seasonTimer is empty!");
                isManagerMissing = true;
            }

            return isManagerMissing;
        }
    }
}
