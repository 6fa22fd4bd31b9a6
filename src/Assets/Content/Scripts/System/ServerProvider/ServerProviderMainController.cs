/*
 * Drives the game's server exchange: at startup it checks build and data versions, refreshes the
 * local SQLite dictionaries when they differ, registers or logs the player in, then walks a chain
 * of season and ranking requests and raises the completion event. Each step records itself in
 * _currentReques, sends one request through RequestManager and continues from its response
 * callback, so the chain's order lives in the callbacks rather than in a loop. Results go to
 * SQLite tables, to JSON files through FileManager and to the shared DataBaseHolder. On the
 * offline event, OfflineHandler uses _currentReques to continue from cached data while a coroutine
 * pings the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Assets.Content.Scripts.Core.UI;
using Assets.Content.Scripts.System.ServerProvider.SQLite;
using Assets.Content.Scripts.System.ServerProvider.ServerRequest;
using Assets.Content.Scripts.Core.UI.Screens;

namespace Assets.Content.Scripts.System.ServerProvider
{
	/// <summary>
	/// Implements both server provider interfaces over one set of fields. _currentReques holds only
	/// the latest tracked call and is overwritten by every send, so OfflineHandler and
	/// ResendRequest act on the last one. _newId, _newCountryId and _newTeamRanking keep the
	/// arguments of the player calls so they can be replayed. _initModule is true from Initialize
	/// until the first full pass ends, and it chooses between the startup event and the update
	/// events. _isOffline is set only by OfflineHandler and cleared only by a ping reply.
	/// </summary>
	public class ServerProviderMainController : MonoBehaviour, IServerProviderSystemLogick, IServerProviderGameLogick
	{
		/// <summary>
		/// Менеджер запросов к серверу.
		/// </summary>
		private RequestManager _requestManager = null;

		/// <summary>
		/// Data base holder.
		/// </summary>
		private DataBaseHolder _dataBaseHolder = null;

		/// <summary>
		/// Держит новые идентификаторы игрока из запроса AddNewId.
		/// </summary>
		private List<Authorization> _newId = null;

		/// <summary>
		/// Держит рейтинги команд из запроса SetRankings.
		/// </summary>
		private List<TeamRanking> _newTeamRanking = null;

		/// <summary>
		/// Держит в себе текущий запрос при разрыве сесии в случае оффлаин.
		/// </summary>
		private ServerProviderCurrentReques _currentReques = ServerProviderCurrentReques.Default;

		/// <summary>
		/// Флаг который показывает что модуль инициализирован
		/// </summary>
		private bool _initModule = false;

		/// <summary>
		/// Sqlite manager.
		/// </summary>
		private SQLiteManager _sqliteManager = new SQLiteManager();

		/// <summary>
		/// Держит id страны в случае запроса ChangeCountry.
		/// </summary>
		private int _newCountryId = -1;

		/// <summary>
		/// Версии данных, полученные с сервера.
		/// </summary>
		private DataInfo _versions = new DataInfo();

		/// <summary>
		/// Флаг отсутствия интернета.
		/// </summary>
		private bool _isOffline = false;

		/// <summary>
		/// If no internet - flags is offline coroutine start 
		/// </summary>
		private bool _isOfflineCoroutineStart = false;

		/// <summary>
		/// Таймер обновления.
		/// </summary>
		private float _coroutineTimer = 0;


		/// <summary>
		/// Пул запросов.
		/// </summary>
		private List<RequestPool> _requestPool = new List<RequestPool>();

		/// <summary>
		/// Интервалы времени по прошествии которого будет обновлятся рейтинг.
		/// </summary>
		private int _uploadTime = 120;
		
		/// <summary>
		/// Is set seasonEndTime.
		/// </summary>
		private bool _seasonLoadNext = true;

		/// <summary>
		/// Fallback for LoadLocalization when the application language has no row in Languages. It
		/// must match a Name in that table and the name of a localization file saved by
		/// LoadDataBaseResponse.
		/// </summary>
		private const string DEFAULT_LANGUADE = "English";
		#region Sistem methods *********************************************************
		/// <summary>
		/// Gets a value indicating whether this instance is offline.
		/// </summary>
		/// <value><c>true</c> if this instance is offline; otherwise, <c>false</c>.</value>
		public bool IsOffline
		{
			// Read-only view of _isOffline. After a drop it stays true until a ping sent by
			// CheckOnlineCoroutine gets a reply.
			get
			{
				return _isOffline;
			}
		}

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		public void Initialize()
		{
			// Keeps the controller alive across scene loads, since the request chain and its
			// coroutines run on this object.
			UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
			// The request manager is created once and reused when Initialize runs again, but it is
			// re-initialized on every call.
			if (_requestManager == null)
			{
				_requestManager = new GameObject("RequestManager", typeof(RequestManager)).GetComponent<RequestManager>();
			}
			_requestManager.Initialize();
			// A repeated Initialize (the no-internet screen's refresh) keeps one subscription each.
			Singleton<EventsHolder>.Instance.SetOfflineEvent -= OfflineHandler;
			Singleton<EventsHolder>.Instance.SetOfflineEvent += OfflineHandler;
			Singleton<EventsHolder>.Instance.ServerErrorEvent -= ServerErrorHandler;
			Singleton<EventsHolder>.Instance.ServerErrorEvent += ServerErrorHandler;
			// Set before CheckVersion so that the first pass, however it ends, raises the
			// initialize-complete event instead of the update events.
			_initModule = true;
			CheckVersion();
		}

		/// <summary>
		/// Проверяет сервер на возможность загрузки.
		/// </summary>
		private void CheckVersion()
		{
			// The download indicator shows step 1 of the database phase, and LoadDataBase reports
			// step 2.
			_currentReques = ServerProviderCurrentReques.CheckVersion;
			Singleton<EventsHolder>.Instance.ServerDownloadStatus(new DownloadStatus(ServerProvideDownloadIndicator.DataBase, 1));
			_requestManager.SendRequest<AllVersionResponse>(CheckVersionResponce, JsonConvert.SerializeObject(new BaseRequest(CallType.Version)));
		}


		/// <summary>
		/// Checks the version responce.
		/// </summary>
		/// <param name="data">Data.</param>
		private void CheckVersionResponce(AllVersionResponse data)
		{
			Debug.Log(string.Format("[{0}][CheckVersionResponce]Enter method", GetType()));
			// Once the build passes, there are three outcomes. With no stored version row, the
			// dictionaries and content hashes are requested. If the stored base version differs
			// from the server's, the dictionaries are downloaded and login starts from their
			// response. If it matches, the cached dictionaries are loaded and login starts at the
			// end of this method, whatever the data version.
			var isBuildSupported = false;
			var isDataBaseCurrent = false;
			var dataInfo = _sqliteManager.GetTableValue<DataInfo>();
			// A non-critical reply accepts any build; only a critical one requires the running
			// build to match exactly.
			if (data.critical)
			{
				if (data.build != Singleton<ApplicationController>.Instance.BuildVersion)
				{
					isBuildSupported = false;
					Singleton<EventsHolder>.Instance.ShowCriticalPanel();
				}
				else
				{
					isBuildSupported = true;
				}
			}
			else
			{
				isBuildSupported = true;
			}
			// After a rebuild, only the in-memory copy of the version row gets string.Empty as its
			// base version, and the comparison below then checks that against the server's
			// version.
			if (!_sqliteManager.IsCurrentDataBase())
			{
				Debug.Log(string.Format("[{0}][CheckVersion]_sqliteManager.IsCurrentDataBase() is falce!", GetType().Name));
				ReimportDataBase();
				dataInfo[0] = new DataInfo(dataInfo[0].Id, string.Empty, dataInfo[0].DataVersion);
			}
			if (isBuildSupported)
			{
				// The server versions are held here so LoadDataBaseResponse can store them after
				// the dictionaries arrive; that is the only place the stored versions change.
				_versions = new DataInfo(1, data.db, data.cont);
				if (dataInfo.Count > 0)
				{
					if (!dataInfo[0].BaseVersion.Equals(data.db))
					{
						Singleton<EventsHolder>.Instance.ShowDownloadPanel();
						LoadDataBase();
					}
					else
					{
						LoadDictionary();
						isDataBaseCurrent = true;
					}
					// Both branches of the comparison above can set isDataBaseCurrent. When the base
					// version differs, login is started later by LoadDataBaseResponse instead.
					if (dataInfo[0].BaseVersion.Equals(data.db) && dataInfo[0].DataVersion.Equals(data.cont))
					{
						isDataBaseCurrent = true;
					}
				}
				else
				{
					// With no version row, the content hash check is sent right after the
					// dictionary request, so _currentReques ends up holding LoadContent, the later
					// of the two.
					Debug.LogError(string.Format("[{0}][VersionResponce]ERROR: dataInfo not load", GetType().Name));
					LoadDataBase();
					LoadContent();
				}
			}
			// A critical build mismatch leaves isDataBaseCurrent false, so startup stops here with
			// only the critical panel shown.
			if (isDataBaseCurrent)
			{
				CheckFirstStart();
			}
		}

		/// <summary>
		/// Force reimport database.
		/// </summary>
		private void ReimportDataBase()
		{
			// The player's login, country and ranking are read before the database file is
			// destroyed and written back afterwards, so a rebuild keeps the player's identity.
			var savedPlayerIdentity = _sqliteManager.GetPlayerIdentity();
			Debug.Log(string.Format("[{0}][ReimportDataBase]playerIdentity - {1}", GetType().Name, savedPlayerIdentity));
			Singleton<ApplicationController>.Instance.FileManager.DestroyDataBase(_sqliteManager.DataBaseName);
			// The row is written with Id 0 rather than -1, so CheckFirstStart treats the player as
			// registered and logs in instead of registering again.
			_sqliteManager.SetPlayerInfo(new PlayerInfo(0, savedPlayerIdentity.LoginId, savedPlayerIdentity.CountryId, savedPlayerIdentity.Ranking, DateTime.Now.ToString()));
		}

		/// <summary>
		/// Проверяет является ли запуск первым запуском. На первом запуске запускает регистрацию. В обычном запускается авторизация.
		/// </summary>
		private void CheckFirstStart()
		{
			_currentReques = ServerProviderCurrentReques.CheckFirstStart;
			var playerInfo = _sqliteManager.GetTableValue<PlayerInfo>();
			// Id -1 in the first PlayerInfo row means no registration has been stored yet.
			// RegistrationResponse and ReimportDataBase both write Id 0.
			if (playerInfo[0].Id == -1)
			{
				Registration();
			}
			else
			{
				Authorization();
			}
		}

		/// <summary>
		/// Загружает словари базы данных с сервера.
		/// </summary>
		private void LoadDataBase()
		{
			_currentReques = ServerProviderCurrentReques.LoadDataBase;
			Singleton<EventsHolder>.Instance.ServerDownloadStatus(new DownloadStatus(ServerProvideDownloadIndicator.DataBase, 2));
			// Step 2 of the database indicator. The reply is handled by LoadDataBaseResponse,
			// which writes all dictionary tables in one call.
			_requestManager.SendRequest<DictionaryResponse>(LoadDataBaseResponse, JsonConvert.SerializeObject(new BaseRequest(CallType.GetDictionaries)));
		}

		/// <summary>
		/// Parses the response LoadDataBaseResponse.
		/// </summary>
		/// <param name="data">Data.</param>
		private void LoadDataBaseResponse(DictionaryResponse data)
		{
			// Each dictionary row gets a 1-based local Id from its position in the reply, while
			// the server's own id goes in a separate field. For example, the third country in the
			// array gets Id 3 whatever its server id is.
			var countrysList = new CountrysList[data.countrysList.Length];
			var continentsList = new ContinentsList[data.continentsList.Length];
			var continents = new SQLite.Continents[data.continents.Length];
			var teamsList = new TeamsRankings[data.teamsList.Length];
			var languagesList = new Languages[data.languagesList.Length];
			var localizationKeyList = new LocalizationKey[data.localizationKeyList.Length];
			var tournaments = new Tournaments[data.tournaments.Length];
			var tournamentsList = new TournamentsList[data.tournamentsList.Length];
			for (int i = 0; i < data.countrysList.Length; i++)
			{
				countrysList[i] = new CountrysList(i + 1, data.countrysList[i].name, data.countrysList[i].description, data.countrysList[i].id);
			}
			for (int i = 0; i < data.continentsList.Length; i++)
			{
				continentsList[i] = new ContinentsList(i + 1, data.continentsList[i].name, data.continentsList[i].description, data.continentsList[i].id);
			}
			for (int i = 0; i < data.continents.Length; i++)
			{
				continents[i] = new SQLite.Continents(i + 1, data.continents[i].countryId, data.continents[i].continentId);
			}
			for (int i = 0; i < data.teamsList.Length; i++)
			{
				teamsList[i] = new TeamsRankings(i + 1, data.teamsList[i].name, data.teamsList[i].ranking, data.teamsList[i].id, data.teamsList[i].shortName, data.teamsList[i].difficulty);
			}
			for (int i = 0; i < data.languagesList.Length; i++)
			{
				languagesList[i] = new Languages(i + 1, data.languagesList[i].languagesId, data.languagesList[i].name);
			}
			for (int i = 0; i < data.localizationKeyList.Length; i++)
			{
				localizationKeyList[i] = new LocalizationKey(i + 1, data.localizationKeyList[i].keyId, data.localizationKeyList[i].key);
			}
			// Localizations are split per language, and each group is saved as a JSON file named
			// after the language, which LoadLocalization reads back. With two languages and 500
			// entries this makes 1000 comparisons. An entry whose languagesId matches no language
			// goes into no file.
			for (int i = 0; i < data.languagesList.Length; i++)
			{
				var localization = new List<Localization>();
				for (int j = 0; j < data.localizationsList.Length; j++)
				{
					if (data.localizationsList[j].languagesId == data.languagesList[i].languagesId)
					{
						localization.Add(data.localizationsList[j]);
					}
				}
				Singleton<ApplicationController>.Instance.FileManager.SaveData(ServerProvideDownloadIndicator.Configs, JsonConvert.SerializeObject(localization), data.languagesList[i].name);
			}
			for (int i = 0; i < data.tournaments.Length; i++)
			{
				tournaments[i] = new Tournaments(i + 1, data.tournaments[i].tournamentsId, data.tournaments[i].name);
			}
			for (int i = 0; i < data.tournamentsList.Length; i++)
			{
				tournamentsList[i] = new TournamentsList(i + 1, data.tournamentsList[i].tournamentsId, data.tournamentsList[i].teamId);
			}
			// The dictionaries are written before the version row, so the new versions are
			// recorded only after the tables they describe. Then the holder is refilled and login
			// starts.
			_sqliteManager.SetDictionary(countrysList, continentsList, continents, teamsList, languagesList, localizationKeyList, tournaments, tournamentsList);
			_sqliteManager.SetDataInfo(new DataInfo(0, _versions.BaseVersion, _versions.DataVersion));

			LoadDictionary();
			CheckFirstStart();
		}

		/// <summary>
		/// Loads the content.
		/// </summary>
		private void LoadContent()
		{
			_currentReques = ServerProviderCurrentReques.LoadContent;
			Singleton<EventsHolder>.Instance.ServerDownloadStatus(new DownloadStatus(ServerProvideDownloadIndicator.CheckContent, 0));
			_requestManager.SendRequest<AllHashResponse>(LoadContentResponse, JsonConvert.SerializeObject(new HashRequest(CallType.Hash, HeshType.All)));
		}

		/// <summary>
		/// Parses the response LoadContentResponse.
		/// </summary>
		/// <param name="data">Data.</param>
		private void LoadContentResponse(AllHashResponse data)
		{
			// Each of art, sound and configs is requested only when its stored hash differs from
			// the server's. All three can be sent back to back, and _currentReques ends on the
			// last one sent.
			var allHashData = _sqliteManager.GetTableValue<AllHashData>();
			if (allHashData.Count > 0)
			{
				if (!allHashData[0].Art.Equals(data.art))
				{
					LoadArtHash();
				}
				if (!allHashData[0].Sound.Equals(data.sound))
				{
					LoadSoundHash();
				}
				if (!allHashData[0].Configs.Equals(data.configs))
				{
					LoadConfigsHash();
				}
			}
			else
			{
				Debug.LogError(string.Format("[{0}][LoadDataBaseResponse]ERROR: allHashData not load", GetType().Name));
			}
		}

		/// <summary>
		/// Loads the arts hash.
		/// </summary>
		private void LoadArtHash()
		{
			_currentReques = ServerProviderCurrentReques.LoadArtHash;
			Singleton<EventsHolder>.Instance.ServerDownloadStatus(new DownloadStatus(ServerProvideDownloadIndicator.Arts, 1));
			_requestManager.SendRequest<HashResponse>(LoadArtHashResponse, JsonConvert.SerializeObject(new HashRequest(CallType.Hash, HeshType.Art)));
		}

		/// <summary>
		/// Parses the response LoadArtHashResponse.
		/// </summary>
		/// <param name="data">Data.</param>
		private void LoadArtHashResponse(HashResponse data)
		{
			Debug.Log(string.Format("[{0}][LoadArtHashResponse]Art Data.Length = {1}", GetType().Name, data.Data.Length));
		}

		/// <summary>
		/// Loads the sound hash.
		/// </summary>
		private void LoadSoundHash()
		{
			_currentReques = ServerProviderCurrentReques.LoadSoundHash;
			Singleton<EventsHolder>.Instance.ServerDownloadStatus(new DownloadStatus(ServerProvideDownloadIndicator.Sounds, 1));
			_requestManager.SendRequest<HashResponse>(LoadSoundHashResponse, JsonConvert.SerializeObject(new HashRequest(CallType.Hash, HeshType.Sound)));
		}

		/// <summary>
		/// Parses the response LoadSoundHashResponse.
		/// </summary>
		/// <param name="data">Data.</param>
		private void LoadSoundHashResponse(HashResponse data)
		{
			Debug.Log(string.Format("[{0}][LoadSoundHashResponse]Sound Data.Length = {1}", GetType().Name, data.Data.Length));
		}

		/// <summary>
		/// Loads the configs hash.
		/// </summary>
		private void LoadConfigsHash()
		{
			_currentReques = ServerProviderCurrentReques.LoadConfigsHash;
			Singleton<EventsHolder>.Instance.ServerDownloadStatus(new DownloadStatus(ServerProvideDownloadIndicator.Configs, 1));
			_requestManager.SendRequest<HashResponse>(LoadConfigsHashResponse, JsonConvert.SerializeObject(new HashRequest(CallType.Hash, HeshType.Configs)));
		}

		/// <summary>
		/// Parses the response LoadConfigsHashResponse.
		/// </summary>
		/// <param name="data">Data.</param>
		private void LoadConfigsHashResponse(HashResponse data)
		{
			Debug.Log(string.Format("[{0}][LoadConfigsHashResponse]Configs Data.Length = {1}", GetType().Name, data.Data.Length));
		}

		/// <summary>
		/// Регистрация. Будет вызвана только в случае когда устройство запускает игру впервые.
		/// </summary>
		private void Registration()
		{
			_currentReques = ServerProviderCurrentReques.Registration;
			_requestManager.SendRequest<RegistrationResponse>(RegistrationResponse, JsonConvert.SerializeObject(new BaseRequest(CallType.Registration)));
		}

		/// <summary>
		/// Parses the response RegistrationResponse.
		/// </summary>
		/// <param name="data">Data.</param>
		private void RegistrationResponse(RegistrationResponse data)
		{
			// A registration is stored only when there is no Facebook id, no mobile id and no
			// local login. Otherwise the reply is logged and dropped, but the chain still
			// continues to GetPlayerInfo.
			var playerInfo = _sqliteManager.GetTableValue<PlayerInfo>();
			var playerIdentiytData = GetPlayerIdentiytData();
			if (string.IsNullOrEmpty(playerIdentiytData.FacebookId) && string.IsNullOrEmpty(playerInfo[0].LoginId) && string.IsNullOrEmpty(playerIdentiytData.MobileId))
			{
				Singleton<ApplicationController>.Instance.DataBaseHolder.SessionId = data.sessionId;
				Singleton<ApplicationController>.Instance.FileManager.SaveData(ServerProvideDownloadIndicator.DataBase, JsonConvert.SerializeObject(new PlayerIdentiytData()), "PlayerIdentiytData");
				// Id 0 marks the player as registered for CheckFirstStart on later launches, and
				// the ranking starts at 0.
				_sqliteManager.SetPlayerInfo(new PlayerInfo(0, data.loginId, data.countryId, 0, DateTime.Now.ToString()));
			}
			else
			{
				Debug.LogError(string.Format("[{0}][RegistrationResponse]Registration is already done", GetType().Name));
			}
			GetPlayerInfo();
		}

		/// <summary>
		/// Авторизация. Логинит по данным которые указал игрок. Вызывается при каждом запуске.
		/// </summary>
		private void Authorization()
		{
			_currentReques = ServerProviderCurrentReques.Authorization;
			var playerInfo = _sqliteManager.GetTableValue<PlayerInfo>();
			var authList = new List<Authorization>();
			var playerIdentiytData = GetPlayerIdentiytData();
			// One identity is sent, chosen by priority: a Facebook id wins over a mobile id, which
			// wins over the stored login id. For example, with both a Facebook and a mobile id
			// only the Facebook id is sent.
			if (!string.IsNullOrEmpty(playerIdentiytData.FacebookId))
			{
				authList.Add(new Authorization(AuthorizationType.Facebook, playerIdentiytData.FacebookId));
			}
			else if (!string.IsNullOrEmpty(playerIdentiytData.MobileId))
			{
				authList.Add(new Authorization(AuthorizationType.Mobile, playerIdentiytData.MobileId));
			}
			else
			{
				authList.Add(new Authorization(AuthorizationType.Login, playerInfo[0].LoginId));
			}
			_requestManager.SendRequest<AuthorizationResponse>(AuthorizationResponse, JsonConvert.SerializeObject(new AuthorizationRequest(CallType.Authorization, authList, false)));
		}

		/// <summary>
		/// Parses the response AuthorizationResponse.
		/// </summary>
		/// <param name="data">Data.</param>
		private void AuthorizationResponse(AuthorizationResponse data)
		{
			// The session id from the reply is read by every later request in the chain. The
			// PlayerInfo row is rewritten unchanged except for the last-entrance time.
			Singleton<ApplicationController>.Instance.DataBaseHolder.SessionId = data.sessionId;
			var playerInfo = _sqliteManager.GetTableValue<PlayerInfo>();
			_sqliteManager.SetPlayerInfo(new PlayerInfo(playerInfo[0].Id, playerInfo[0].LoginId, playerInfo[0].CountryId, playerInfo[0].Ranking, DateTime.Now.ToString()));
			GetPlayerInfo();
		}

		/// <summary>
		/// Получаем информацию для меню. Вызывается после ответа о авторизации или о регистрации.
		/// </summary>
		private void GetPlayerInfo()
		{
			_currentReques = ServerProviderCurrentReques.GetPlayerInfo;
			var playerInfo = _sqliteManager.GetTableValue<PlayerInfo>();
			var playerIdentiytData = GetPlayerIdentiytData();
			// While the row still has Id -1, PlayerInformation is left as it was, but the chain
			// continues anyway.
			if (playerInfo[0].Id != -1)
			{
				// The login shown uses the same priority as Authorization: Facebook id, then
				// mobile id, then the stored login.
				var loginId = string.Empty;
				if (!string.IsNullOrEmpty(playerIdentiytData.FacebookId))
				{
					loginId = playerIdentiytData.FacebookId;
				}
				else if (!string.IsNullOrEmpty(playerIdentiytData.MobileId))
				{
					loginId = playerIdentiytData.MobileId;
				}
				else
				{
					loginId = playerInfo[0].LoginId;
				}
				Singleton<ApplicationController>.Instance.DataBaseHolder.PlayerInformation = new PlayerInformation(playerInfo[0].CountryId, playerInfo[0].Ranking, loginId);
			}
			GetPlayerStatistic();
		}

		/// <summary>
		/// Gets the player statistic.
		/// </summary>
		private void GetPlayerStatistic()
		{
			_currentReques = ServerProviderCurrentReques.GetPlayerStatistic;
			// Statistics come only from the local table, and no request is sent. _seasonLoadNext
			// is set to true so GetSeasonFinalDataResponse treats this as the startup pass.
			Singleton<ApplicationController>.Instance.DataBaseHolder.PlayerStatistic = _sqliteManager.GetTableValue<PlayerStatistic>();
			_seasonLoadNext = true;
			GetSeasonEndTime();
		}

		/// <summary>
		/// Gets the season end time.
		/// </summary>
		private void GetSeasonEndTime()
		{
			Debug.Log(string.Format("[{0}][GetSeasonEndTime]Enter Method", GetType().Name));
			_currentReques = ServerProviderCurrentReques.GetSeasonEndTime;
			// Season requests carry the session id set by registration or authorization, so they
			// must run after one of those responses.
			_requestManager.SendRequest<SeasonEndTimeResponse>(GetSeasonEndTimeResponse, JsonConvert.SerializeObject(new SessionRequest(CallType.GetSeasonEndTime, Singleton<ApplicationController>.Instance.DataBaseHolder.SessionId)));

		}

		/// <summary>
		/// Parses the response GetSeasonEndTimeResponse.
		/// </summary>
		/// <param name="data">Data.</param>
		private void GetSeasonEndTimeResponse(SeasonEndTimeResponse data)
		{
			Debug.Log(string.Format("[{0}][GetSeasonEndTimeResponse]Enter Method", GetType().Name));
			var lastEntrySeason = _sqliteManager.GetTableValue<LastEntrySeason>();
			// A season id that differs from the last one seen sets SeasonEnd in the holder and
			// records the new id. This class sets that flag only here and never clears it.
			if (lastEntrySeason[0].SeasonId != data.seasonId)
			{
				Debug.Log(string.Format("[{0}][GetSeasonEndTimeResponse]lastEntrySeason[0].SeasonId != data.seasonId", GetType().Name));
				Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonEnd = true;
				_sqliteManager.UpdateLastEntrySeason(data.seasonId);
			}
			// The end time is stored in the table, which the offline fallback reads, and in the
			// holder.
			var seasonEndTime = new SeasonEndTime(0, data.seasonId, data.days, data.hours, data.minutes);
			_sqliteManager.SetSeasonEndTime(seasonEndTime);
			Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonEndTime = seasonEndTime;
			GetSeasonFinalData();
		}

		/// <summary>
		/// Gets the season final data.
		/// </summary>
		private void GetSeasonFinalData()
		{
			Debug.Log(string.Format("[{0}][GetSeasonFinalData]Enter Method", GetType().Name));
			_currentReques = ServerProviderCurrentReques.GetSeasonFinalData;
			_requestManager.SendRequest<SeasonFinalDataResponse>(GetSeasonFinalDataResponse, JsonConvert.SerializeObject(new SessionRequest(CallType.GetSeasonFinalData, Singleton<ApplicationController>.Instance.DataBaseHolder.SessionId)));
		}

		/// <summary>
		/// Parses the response GetSeasonFinalDataResponse.
		/// </summary>
		/// <param name="data">Data.</param>
		private void GetSeasonFinalDataResponse(SeasonFinalDataResponse data)
		{
			Debug.Log(string.Format("[{0}][GetSeasonFinalDataResponse]Enter Method", GetType().Name));
			// The finalist table is emptied and rebuilt from the reply. Players per season go to
			// JSON files named Season_ plus the season id (season 7 becomes Season_7), which the
			// offline fallback reads back. A season id repeated in the reply makes Dictionary.Add
			// throw.
			_sqliteManager.DestroyOldData<SQLite.SeasonTeamsFinalists>(TableName.SeasonTeamsFinalists);
			Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonPlayersFinalists = new Dictionary<int, SeasonPlayersFinalistsData[]>();
			for (int i = 0; i < data.data.Length; i++)
			{
				Singleton<ApplicationController>.Instance.FileManager.SaveData(ServerProvideDownloadIndicator.DataBase, JsonConvert.SerializeObject(data.data[i].players), string.Format("Season_{0}", data.data[i].seasonId));
				Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonPlayersFinalists.Add(data.data[i].seasonId, data.data[i].players);
				for (int j = 0; j < data.data[i].teams.Length; j++)
				{
					_sqliteManager.SetSeasonTeamsFinalists(new SeasonTeamsFinalists(i, data.data[i].seasonId, data.data[i].teams[j].teamId, data.data[i].teams[j].position, data.data[i].teams[j].ranking));
				}
			}
			LoadSeasonTeamsFinalistsDictionary();
			// Startup continues the chain once, while a manual reload also reloads the season list
			// (a new season is not in it yet; its chain goes on to the rankings) and raises the
			// reload event. _seasonLoadNext is cleared before the call, so the chain cannot run twice.
			if (_seasonLoadNext)
			{
				_seasonLoadNext = false;
				GetAllSeasonInfo();
			}
			else
			{
				GetAllSeasonInfo();
				Singleton<EventsHolder>.Instance.ReloadSeasonFinalData();
			}
		}

		/// <summary>
		/// Loads the season teams finalists dictionary.
		/// </summary>
		private void LoadSeasonTeamsFinalistsDictionary()
		{
			// Rebuilt from the table rather than from the reply, so the offline path can use it
			// too. Rows are grouped by season id in table order: rows for seasons 3, 3 and 4 give
			// two lists, of two entries and one entry.
			Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonTeamsFinalists = new Dictionary<int, List<SeasonTeamsFinalistsData>>();
			var seasonTeamsFinalists = _sqliteManager.GetTableValue<SeasonTeamsFinalists>();
			for (int i = 0; i < seasonTeamsFinalists.Count; i++)
			{
				if (!Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonTeamsFinalists.ContainsKey(seasonTeamsFinalists[i].SeasonId))
				{
					Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonTeamsFinalists.Add(seasonTeamsFinalists[i].SeasonId, new List<SeasonTeamsFinalistsData>());
				}
				Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonTeamsFinalists[seasonTeamsFinalists[i].SeasonId].Add(new SeasonTeamsFinalistsData(seasonTeamsFinalists[i].Position, seasonTeamsFinalists[i].Ranking, seasonTeamsFinalists[i].TeamId));
			}
		}

		/// <summary>
		/// Gets the seasons data.
		/// </summary>
		private void GetAllSeasonInfo()
		{
			Debug.Log(string.Format("[{0}][GetAllSeasonInfo]Enter Method", GetType().Name));
			_currentReques = ServerProviderCurrentReques.GetAllSeasonInfo;
			_requestManager.SendRequest<AllSeasonsInfoResponse>(GetAllSeasonInfoResponse, JsonConvert.SerializeObject(new SessionRequest(CallType.GetAllSeasonInfo, Singleton<ApplicationController>.Instance.DataBaseHolder.SessionId)));
		}

		/// <summary>
		/// Parses the response GetAllSeasonInfoResponse.
		/// </summary>
		/// <param name="data">Data.</param>
		private void GetAllSeasonInfoResponse(AllSeasonsInfoResponse data)
		{
			Debug.Log(string.Format("[{0}][GetAllSeasonInfoResponse]Enter Method", GetType().Name));
			// The season table is replaced wholesale, with rows taking their 0-based index as Id.
			// The holder is then read back from the table.
			_sqliteManager.DestroyOldData<AllSeasonsInfo>(TableName.AllSeasonsInfo);
			for (int i = 0; i < data.data.Length; i++)
			{
				_sqliteManager.SetAllSeasonsInfo(new AllSeasonsInfo(i, data.data[i].seasonId, data.data[i].name, data.data[i].start, data.data[i].end));
			}
			Singleton<ApplicationController>.Instance.DataBaseHolder.AllSeasonsInfo = _sqliteManager.GetTableValue<AllSeasonsInfo>();
			GetTeamRankings();
		}


		/// <summary>
		/// Gets the team rankings.
		/// </summary>
		private void GetTeamRankings()
		{
			Debug.Log(string.Format("[{0}][GetTeamRankings]Enter Method", GetType().Name));
			_currentReques = ServerProviderCurrentReques.GetTeamRankings;
			_requestManager.SendRequest<TeamRankingResponse>(GetTeamRankingsResponse, JsonConvert.SerializeObject(new SessionRequest(CallType.GetTeamRankings, Singleton<ApplicationController>.Instance.DataBaseHolder.SessionId)));
		}

		/// <summary>
		/// Parses the response GetTeamRankingsResponse.
		/// </summary>
		/// <param name="data">Data.</param>
		private void GetTeamRankingsResponse(TeamRankingResponse data)
		{
			Debug.Log(string.Format("[{0}][GetCountryRankingsResponse]data.Length = {1}", GetType().Name, data.data.Length));
			// The team list is loaded before the loop so matching items can be updated in memory,
			// then read again from the table afterwards, so the holder ends with what
			// UpdateTeamRankings stored. Teams missing from the local list are skipped in memory.
			Singleton<ApplicationController>.Instance.DataBaseHolder.TeamsList = _sqliteManager.GetTableValue<TeamsRankings>();
			for (int i = 0; i < data.data.Length; i++)
			{
				_sqliteManager.UpdateTeamRankings(data.data[i]);
				var teamItem = Singleton<ApplicationController>.Instance.DataBaseHolder.TeamsList.FirstOrDefault(element => element.TeamId == data.data[i].teamId);
				if (teamItem != null)
				{
					teamItem.Ranking = data.data[i].ranking;
				}
			}
			Singleton<ApplicationController>.Instance.DataBaseHolder.TeamsList = _sqliteManager.GetTableValue<TeamsRankings>();
			GetCountryRankings();
		}

		/// <summary>
		/// Gets the country rankings.
		/// </summary>
		private void GetCountryRankings()
		{
			Debug.Log(string.Format("[{0}][GetCountryRankings]Enter Method", GetType().Name));
			// Outside startup (a timer refresh or a country change), this step raises the Start
			// update event. GetWorldRankingsResponse or the offline fallback later raises the
			// matching End.
			if (!_initModule)
			{
				Singleton<EventsHolder>.Instance.UpdateServerData(ServerDataUpdateStatus.Start);
			}
			_currentReques = ServerProviderCurrentReques.GetCountryRankings;
			_requestManager.SendRequest<CountryRankingResponse>(GetCountryRankingsResponse, JsonConvert.SerializeObject(new SessionRequest(CallType.GetCountryRankings, Singleton<ApplicationController>.Instance.DataBaseHolder.SessionId)));
		}

		/// <summary>
		/// Parses the response GetCountryRankingsResponse.
		/// </summary>
		/// <param name="data">Data.</param>
		private void GetCountryRankingsResponse(CountryRankingResponse data)
		{
			Debug.Log(string.Format("[{0}][GetCountryRankingsResponse]data.Length = {1}", GetType().Name, data.data.Length));
			// Country rankings are cached as a JSON file, which the offline fallback reads. The old
			// SQLite table is cleared.
			_sqliteManager.DestroyOldData<CountryRankings>(TableName.CountryRankings);
			// Rows get 1-based Ids from their order in the reply, so a row's Id follows the
			// server's ordering, not a country id.
			var countryRankings = new List<CountryRankings>();
			for (int i = 0; i < data.data.Length; i++)
			{
				countryRankings.Add(new CountryRankings(i + 1, data.data[i].name, data.data[i].ranking, data.data[i].position));
			}
			Singleton<ApplicationController>.Instance.FileManager.SaveData(ServerProvideDownloadIndicator.DataBase, JsonConvert.SerializeObject(countryRankings), "CountryRankings");
			Singleton<ApplicationController>.Instance.DataBaseHolder.CountrysRankings = countryRankings;
			GetWorldRankings();
		}

		/// <summary>
		/// Gets the world rankings.
		/// </summary>
		private void GetWorldRankings()
		{
			Debug.Log(string.Format("[{0}][GetWorldRankings]Enter Method", GetType().Name));
			_currentReques = ServerProviderCurrentReques.GetWorldRankings;
			_requestManager.SendRequest<WorldRankingsResponse>(GetWorldRankingsResponse, JsonConvert.SerializeObject(new SessionRequest(CallType.GetWorldRankings, Singleton<ApplicationController>.Instance.DataBaseHolder.SessionId)));
		}

		/// <summary>
		/// Parses the response GetWorldRankingsResponse.
		/// </summary>
		/// <param name="data">Data.</param>
		private void GetWorldRankingsResponse(WorldRankingsResponse data)
		{
			Debug.Log(string.Format("[{0}][GetWorldRankingsResponse]data.Length = {1}", GetType().Name, data.data.Length));
			var worldRanking = new List<WorldRankings>();
			for (int i = 0; i < data.data.Length; i++)
			{
				worldRanking.Add(new WorldRankings(i + 1, data.data[i].countryId, data.data[i].position, data.data[i].name, data.data[i].ranking));
			}
			// Saved under WorldRankings so LoadCachedList can read it back when offline.
			Singleton<ApplicationController>.Instance.FileManager.SaveData(ServerProvideDownloadIndicator.DataBase, JsonConvert.SerializeObject(worldRanking), "WorldRankings");
			Singleton<ApplicationController>.Instance.DataBaseHolder.WorldRankings = worldRanking;
			// The first pass ends here. The completion event fires and the timer starts from now,
			// so the first refresh comes _uploadTime (120) seconds later. _initModule is then
			// cleared, so later passes end with the End event.
			if (_initModule)
			{
				Singleton<EventsHolder>.Instance.ServerProviderInitializeComplite();
				_coroutineTimer = Time.realtimeSinceStartup;
				StartCoroutine(UploadCoroutine());
				_initModule = false;
			}
			else
			{
				Singleton<EventsHolder>.Instance.UpdateServerData(ServerDataUpdateStatus.End);
			}
		}

		/// <summary>
		/// Loads the dictionary.
		/// </summary>
		private void LoadDictionary()
		{
			// Fills the holder from the local tables only. It runs after a download, when the
			// cached data is current, and when the server is unreachable.
			Singleton<ApplicationController>.Instance.DataBaseHolder.Continents = _sqliteManager.GetTableValue<SQLite.Continents>();
			Singleton<ApplicationController>.Instance.DataBaseHolder.ContinentsList = _sqliteManager.GetTableValue<ContinentsList>();
			Singleton<ApplicationController>.Instance.DataBaseHolder.CountrysList = _sqliteManager.GetTableValue<CountrysList>();
			Singleton<ApplicationController>.Instance.DataBaseHolder.TeamsList = _sqliteManager.GetTableValue<SQLite.TeamsRankings>();
			Singleton<ApplicationController>.Instance.DataBaseHolder.Tournaments = _sqliteManager.GetTableValue<SQLite.Tournaments>();
			Singleton<ApplicationController>.Instance.DataBaseHolder.TournamentsList = _sqliteManager.GetTableValue<TournamentsList>();
			LoadLocalization();
		}

		/// <summary>
		/// Loads the localization.
		/// </summary>
		private void LoadLocalization()
		{
			var languagesList = _sqliteManager.GetTableValue<Languages>();
			var keyList = _sqliteManager.GetTableValue<LocalizationKey>();
			// The language is chosen by name: the application language if it is in the table,
			// otherwise the default. If neither is found, the localization dictionary stays as it
			// was.
			var itemLanguage = languagesList.FirstOrDefault(element => element.Name == Singleton<ApplicationController>.Instance.Language);
			var languageName = string.Empty;
			if (itemLanguage != null)
			{
				languageName = itemLanguage.Name;
			}
			else
			{
				itemLanguage = languagesList.FirstOrDefault(element => element.Name == DEFAULT_LANGUADE);
				if (itemLanguage != null)
				{
					languageName = itemLanguage.Name;
				}
				else
				{
					Debug.LogError(string.Format("[{0}][LoadDataBaseResponse]English Language not found", GetType().Name));
				}
			}
			if (!string.IsNullOrEmpty(languageName))
			{
				// Text is keyed by key name. Each entry's keysId is looked up in LocalizationKey,
				// entries with no key are logged and skipped, and a key name appearing twice makes
				// Dictionary.Add throw. A file that yields no entries leaves the previous
				// dictionary in place.
				var localization = JsonConvert.DeserializeObject<List<Localization>>(Singleton<ApplicationController>.Instance.FileManager.LoadData(ServerProvideDownloadIndicator.Configs, languageName));
				if (localization != null && localization.Count > 0)
				{
					Singleton<ApplicationController>.Instance.DataBaseHolder.Languages = new Dictionary<string, string>();
					for (int i = 0; i < localization.Count; i++)
					{
						var keyItemLanguage = keyList.FirstOrDefault(element => element.KeyId == localization[i].keysId);
						if (keyItemLanguage != null)
						{
							Singleton<ApplicationController>.Instance.DataBaseHolder.Languages.Add(keyItemLanguage.Key, localization[i].data);
						}
						else
						{
							Debug.LogError(string.Format("[{0}][LoadDataBaseResponse]Key - '{1}' not found!", GetType().Name, localization[i].keysId));
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the local player identity.
		/// </summary>
		/// <returns>The local player identity.</returns>
		private PlayerIdentiytData GetPlayerIdentiytData()
		{
			// When the identity file has no content, callers receive a new default object rather
			// than null.
			PlayerIdentiytData playerIdentiytData = new PlayerIdentiytData();
			var jsonPlayerIdentiytData = Singleton<ApplicationController>.Instance.FileManager.LoadData(ServerProvideDownloadIndicator.DataBase, "PlayerIdentiytData");
			if (!string.IsNullOrEmpty(jsonPlayerIdentiytData))
			{
				playerIdentiytData = JsonConvert.DeserializeObject<PlayerIdentiytData>(jsonPlayerIdentiytData);
			}
			return playerIdentiytData;
		}

		/// <summary>
		/// A list cached as a JSON file; empty when there is none.
		/// </summary>
		private List<T> LoadCachedList<T>(string name)
		{
			// A null deserialization result becomes an empty list, so a missing cache gives the
			// holder an empty list rather than null.
			return JsonConvert.DeserializeObject<List<T>>(Singleton<ApplicationController>.Instance.FileManager.LoadData(ServerProvideDownloadIndicator.DataBase, name)) ?? new List<T>();
		}

		/// <summary>
		/// Uploads the coroutine.
		/// </summary>
		/// <returns>The coroutine.</returns>
		private IEnumerator UploadCoroutine()
		{
			while (true)
			{
				// Polled every frame using real time, so a paused or slowed game clock does not
				// delay the refresh. The timer resets even during a game, so a refresh due
				// mid-game is skipped: with the last refresh at 300 s, the check at 420 s does
				// nothing during a game and the next chance is at 540 s.
				if (Time.realtimeSinceStartup - _coroutineTimer >= _uploadTime)
				{
					_coroutineTimer = Time.realtimeSinceStartup;
					if (!ApplicationController.IsGame)
					{
						// Reruns only the rankings part of the chain, which continues through
						// country and world rankings and ends with the End event.
						GetTeamRankings();
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// Offline handler.
		/// </summary>
		private void OfflineHandler()
		{
			if (!_isOffline)
			{
				_isOffline = true;
			}
			// Each handled case resets _currentReques to Default first, so a repeated offline
			// event for the same call does not run its fallback twice. The hash cases leave it
			// unchanged and do nothing.
			switch (_currentReques)
			{
				// Going offline during AddNewId runs the success path locally: the new ids from
				// _newId are written to PlayerIdentiytData as if the server had accepted them, and
				// Done is reported.
				case ServerProviderCurrentReques.AddNewId:
					{
						_currentReques = ServerProviderCurrentReques.Default;
						AddNewIdResponse(new BaseResponse());
						break;
					}
				// Login is skipped, and the chain continues from local data through GetPlayerInfo
				// without a new session id.
				case ServerProviderCurrentReques.Authorization:
					{
						_currentReques = ServerProviderCurrentReques.Default;
						AddToPoolList();
						GetPlayerInfo();
						break;
					}
				// The country change is applied locally as if the server had accepted it, and
				// ChangeCountryResponse then asks for country rankings again.
				case ServerProviderCurrentReques.ChangeCountry:
					{
						_currentReques = ServerProviderCurrentReques.Default;
						AddToPoolList();
						ChangeCountryResponse(new BaseResponse());
						break;
					}
				// With no version or dictionaries reply, the cached dictionaries are loaded and
				// startup skips straight to registration or authorization.
				case ServerProviderCurrentReques.CheckVersion:
					{
						_currentReques = ServerProviderCurrentReques.Default;
						LoadDictionary();
						CheckFirstStart();
						break;
					}
				// Falls back to the cached country rankings file. The startup chain only
				// continues to team rankings while the module is still initializing; a refresh ends.
				case ServerProviderCurrentReques.GetCountryRankings:
					{
						_currentReques = ServerProviderCurrentReques.Default;
						Singleton<ApplicationController>.Instance.DataBaseHolder.CountrysRankings = LoadCachedList<CountryRankings>("CountryRankings");
						if (_initModule)
						{
							GetTeamRankings();
						}
						else
						{
							Singleton<EventsHolder>.Instance.UpdateServerData(ServerDataUpdateStatus.End);
						}
						break;
					}
				// The season steps go on from the cached season end time, finalists and seasons.
				case ServerProviderCurrentReques.GetSeasonEndTime:
					{
						_currentReques = ServerProviderCurrentReques.Default;
						// With no cached row, a default SeasonEndTime is used so the holder is not
						// left empty.
						Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonEndTime = _sqliteManager.GetTableValue<SeasonEndTime>().FirstOrDefault() ?? new SeasonEndTime();
						GetSeasonFinalData();
						break;
					}
				case ServerProviderCurrentReques.GetSeasonFinalData:
					{
						_currentReques = ServerProviderCurrentReques.Default;
						LoadSeasonTeamsFinalistsDictionary();
						// Player finalists are read from the Season_ files for every season that
						// has team rows in the table.
						Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonPlayersFinalists = Singleton<ApplicationController>.Instance.DataBaseHolder.SeasonTeamsFinalists.Keys
							.ToDictionary(seasonId => seasonId, seasonId => JsonConvert.DeserializeObject<SeasonPlayersFinalistsData[]>(Singleton<ApplicationController>.Instance.FileManager.LoadData(ServerProvideDownloadIndicator.DataBase, string.Format("Season_{0}", seasonId))));
						// On a manual reload _seasonLoadNext is false, so this path stops here
						// without the reload event that the online path raises.
						if (_seasonLoadNext)
						{
							_seasonLoadNext = false;
							GetAllSeasonInfo();
						}
						break;
					}
				case ServerProviderCurrentReques.GetAllSeasonInfo:
					{
						_currentReques = ServerProviderCurrentReques.Default;
						Singleton<ApplicationController>.Instance.DataBaseHolder.AllSeasonsInfo = _sqliteManager.GetTableValue<AllSeasonsInfo>();
						GetTeamRankings();
						break;
					}
				// Falls back to the cached world rankings file and ends the pass as the reply would.
				case ServerProviderCurrentReques.GetWorldRankings:
					{
						_currentReques = ServerProviderCurrentReques.Default;
						Singleton<ApplicationController>.Instance.DataBaseHolder.WorldRankings = LoadCachedList<WorldRankings>("WorldRankings");
						if (_initModule)
						{
							Singleton<EventsHolder>.Instance.ServerProviderInitializeComplite();
							_coroutineTimer = Time.realtimeSinceStartup;
							StartCoroutine(UploadCoroutine());
							_initModule = false;
						}
						else
						{
							Singleton<EventsHolder>.Instance.UpdateServerData(ServerDataUpdateStatus.End);
						}
						break;
					}
				case ServerProviderCurrentReques.GetTeamRankings:
					{
						// Falls back to the stored team list. On startup it also loads both cached
						// ranking files and raises the completion event here.
						_currentReques = ServerProviderCurrentReques.Default;
						Singleton<ApplicationController>.Instance.DataBaseHolder.TeamsList = _sqliteManager.GetTableValue<TeamsRankings>();
						if (_initModule)
						{
							Singleton<ApplicationController>.Instance.DataBaseHolder.CountrysRankings = LoadCachedList<CountryRankings>("CountryRankings");
							Singleton<ApplicationController>.Instance.DataBaseHolder.WorldRankings = LoadCachedList<WorldRankings>("WorldRankings");
							Singleton<EventsHolder>.Instance.ServerProviderInitializeComplite();
							_initModule = false;
						}
						break;
					}
				case ServerProviderCurrentReques.LoadArtHash:
				{
					break;
				}
				case ServerProviderCurrentReques.LoadConfigsHash:
				{
					break;
				}
				case ServerProviderCurrentReques.LoadContent:
				{
					break;
				}
				case ServerProviderCurrentReques.LoadDataBase:
					{
						_currentReques = ServerProviderCurrentReques.Default;
						LoadDictionary();
						CheckFirstStart();
						break;
					}
				// Registration needs the server, so there is no cached path and the no-internet
				// screen is shown instead.
				case ServerProviderCurrentReques.Registration:
				{
					_currentReques = ServerProviderCurrentReques.Default;
					Singleton<ApplicationController>.Instance.UiController.ShowScreen(ScreenType.NoInternetScreen);
					break;
				}
				case ServerProviderCurrentReques.LoadSoundHash:
				{
					break;
				}
				// Rankings are remembered in the request pool and Done is reported, so the caller
				// proceeds as if the upload had succeeded.
				case ServerProviderCurrentReques.SetRankings:
					{
						_currentReques = ServerProviderCurrentReques.Default;
						AddToPoolList();
						Singleton<EventsHolder>.Instance.SetRankingsResponse(ServerProviderResponseStatus.Done);
						break;
					}
			}
			// Only one online-check loop runs at a time; it clears the flag when it ends online, so a
			// later drop starts it again.
			if (!_isOfflineCoroutineStart)
			{
				_isOfflineCoroutineStart = true;
				StartCoroutine("CheckOnlineCoroutine");
			}
		}

		/// <summary>
		/// Adds to pool list.
		/// </summary>
		private void AddToPoolList()
		{
			// The check runs against the in-memory list, which starts empty and is reloaded from
			// the table after each insert.
			if (!_requestPool.Exists(element => element.Name == _currentReques))
			{
				_sqliteManager.SetRequestPool(_currentReques);
				_requestPool = _sqliteManager.GetTableValue<RequestPool>();
			}
		}

		/// <summary>
		/// Checks the online coroutine.
		/// </summary>
		/// <returns>The online coroutine.</returns>
		private IEnumerator CheckOnlineCoroutine()
		{
			// Pings once, waits ten seconds, then either starts a fresh instance of itself or, if
			// a reply has cleared _isOffline, ends and frees the flag. For example, a reply
			// arriving 3 s after the ping is seen at the 10 s check. Nothing here resends pooled
			// requests or reruns the chain.
			CheckOnline();
			yield return new WaitForSeconds(10f);
			if (_isOffline)
			{
				StartCoroutine("CheckOnlineCoroutine");
			}
			else
			{
				_isOfflineCoroutineStart = false;
			}
		}

		/// <summary>
		/// Check online.
		/// </summary>
		private void CheckOnline()
		{
			// Uses the version call as a ping and does not set _currentReques, so the tracked step
			// stays as the last fallback left it.
			_requestManager.SendRequest<BaseResponse>(CheckOnlineResponce, JsonConvert.SerializeObject(new BaseRequest(CallType.Version)));
		}

		/// <summary>
		/// Check the online responce.
		/// </summary>
		/// <param name="data">Data.</param>
		private void CheckOnlineResponce(BaseResponse data)
		{
			// Any reply counts as being online; its content is not inspected.
			_isOffline = false;
		}

		/// <summary>
		/// When error
		/// </summary>
		/// <param name="errorId">Error identifier.</param>
		private void ServerErrorHandler(int errorId)
		{
			// Only id 21 triggers an action. Every other id, listed or not, is ignored.
			switch (errorId)
			{
				case 1:
				{
					break;
				}
				case 2:
				{
					break;
				}
				case 3:
				{
					break;
				}
				case 4:
				{
					break;
				}
				case 5:
				{
					break;
				}
				case 6:
				{
					break;
				}
				case 7:
				{
					break;
				}
				case 8:
				{
					break;
				}
				case 9:
				{
					break;
				}
				case 10:
				{
					break;
				}
				case 11:
				{
					break;
				}
				case 12:
				{
					break;
				}
				case 13:
				{
					break;
				}
				case 14:
				{
					break;
				}
				case 15:
				{
					break;
				}
				case 16:
				{
					break;
				}
				case 17:
				{
					break;
				}
				case 18:
				{
					break;
				}
				case 19:
				{
					break;
				}
				case 20:
				{
					break;
				}
				// Error id 21 re-runs the authorization request with the same identity choice as
				// Authorization(): Facebook id first, then mobile id, then the stored login id.
				// A pending AddNewId, ChangeCountry or SetRankings gets the reply in GetSessionId, which
				// resends it; for any other call the reply goes to AuthorizationResponse, so a
				// successful re-login continues into GetPlayerInfo and the whole season and ranking
				// chain again.
				case 21:
				{
					var playerInfo = _sqliteManager.GetTableValue<PlayerInfo>();
					var authList = new List<Authorization>();
					var playerIdentiytData = GetPlayerIdentiytData();
					if (!string.IsNullOrEmpty(playerIdentiytData.FacebookId))
					{
						authList.Add(new Authorization(AuthorizationType.Facebook, playerIdentiytData.FacebookId));
					}
					else if (!string.IsNullOrEmpty(playerIdentiytData.MobileId))
					{
						authList.Add(new Authorization(AuthorizationType.Mobile, playerIdentiytData.MobileId));
					}
					else
					{
						authList.Add(new Authorization(AuthorizationType.Login, playerInfo[0].LoginId));
					}
					var resend = _currentReques == ServerProviderCurrentReques.AddNewId || _currentReques == ServerProviderCurrentReques.ChangeCountry || _currentReques == ServerProviderCurrentReques.SetRankings;
					Action<AuthorizationResponse> callBack = resend ? new Action<AuthorizationResponse>(GetSessionId) : new Action<AuthorizationResponse>(AuthorizationResponse);
					_requestManager.SendRequest<AuthorizationResponse>(callBack, JsonConvert.SerializeObject(new AuthorizationRequest(CallType.Authorization, authList, false)));
					break;
				}
				case 22:
				{
					break;
				}
			}
		}

		/// <summary>
		/// Stores the session id and resends the current request.
		/// </summary>
		/// <param name="data">Data.</param>
		private void GetSessionId(AuthorizationResponse data)
		{
			// The new session id must be stored before ResendRequest, because the rebuilt requests
			// read it from the holder.
			Singleton<ApplicationController>.Instance.DataBaseHolder.SessionId = data.sessionId;
			ResendRequest();
		}

		/// <summary>
		/// Resend Request.
		/// </summary>
		private void ResendRequest()
		{
			// Only the three replayable steps are handled; any other value of _currentReques at
			// this point does nothing.
			switch (_currentReques)
			{
				case ServerProviderCurrentReques.AddNewId:
				{
					// The kept ids are unpacked back into the two arguments, and AddNewId then
					// rebuilds _newId from them. For example, a list with only a Facebook entry is
					// resent as (facebookId, empty).
					var facebookId = string.Empty;
					var mobileId = string.Empty;
					if (_newId.Exists(element => element.type == AuthorizationType.Facebook.ToString()))
					{
						facebookId = _newId.First(element => element.type == AuthorizationType.Facebook.ToString()).name;
					}
					if (_newId.Exists(element => element.type == AuthorizationType.Mobile.ToString()))
					{
						mobileId = _newId.First(element => element.type == AuthorizationType.Mobile.ToString()).name;
					}
					AddNewId(facebookId, mobileId);
					break;
				}
				case ServerProviderCurrentReques.ChangeCountry:
				{
					ChangeCountry(_newCountryId);
					break;
				}
				case ServerProviderCurrentReques.SetRankings:
				{
					SetRankings(_newTeamRanking);
					break;
				}
			}
		}
		#endregion *********************************************************

		#region Game logick methods *********************************************************
		/// <summary>
		/// Добавляем локальный игроку возможность входить по Id.
		/// </summary>
		/// <param name="facebookId">Facebook identifier.</param>
		/// <param name="mobileId">Mobile identifier.</param>
		public void AddNewId(string facebookId, string mobileId)
		{
			// The step and the ids are recorded before sending so the offline handler and error 21
			// can replay them. With both ids empty, no request is sent and no event is raised, but
			// _newId is still emptied.
			_currentReques = ServerProviderCurrentReques.AddNewId;
			var addIdRequest = new AddIdRequest(CallType.AddId, Singleton<ApplicationController>.Instance.DataBaseHolder.SessionId);
			_newId = new List<Authorization>();
			if (!string.IsNullOrEmpty(facebookId))
			{
				addIdRequest.data.Add(new Authorization(AuthorizationType.Facebook, facebookId));
				_newId.Add(new Authorization(AuthorizationType.Facebook, facebookId));
			}
			if (!string.IsNullOrEmpty(mobileId))
			{
				addIdRequest.data.Add(new Authorization(AuthorizationType.Mobile, mobileId));
				_newId.Add(new Authorization(AuthorizationType.Mobile, mobileId));
			}
			if (!string.IsNullOrEmpty(facebookId) || !string.IsNullOrEmpty(mobileId))
			{
				_requestManager.SendRequest<BaseResponse>(AddNewIdResponse, JsonConvert.SerializeObject(addIdRequest));
			}
		}

		/// <summary>
		/// Parses the response AddNewIdResponse.
		/// </summary>
		/// <param name="data">Data.</param>
		private void AddNewIdResponse(BaseResponse data)
		{
			var facebookId = string.Empty;
			var mobileId = string.Empty;
			// Writes a new identity file holding only the ids from this call, so a mobile id
			// stored earlier is not carried over when only a Facebook id is added. The constructor
			// takes the mobile id first.
			var itemId = _newId.FirstOrDefault(element => element.type == AuthorizationType.Facebook.ToString());
			if (itemId != null)
			{
				facebookId = itemId.name;
			}
			itemId = _newId.FirstOrDefault(element => element.type == AuthorizationType.Mobile.ToString());
			if (itemId != null)
			{
				mobileId = itemId.name;
			}
			Singleton<ApplicationController>.Instance.FileManager.SaveData(ServerProvideDownloadIndicator.DataBase, JsonConvert.SerializeObject(new PlayerIdentiytData(mobileId, facebookId)), "PlayerIdentiytData");
			Singleton<EventsHolder>.Instance.AddNewIdResponse(ServerProviderResponseStatus.Done);
		}

		/// <summary>
		/// Смена страны игрока.
		/// </summary>
		/// <param name="countryId">Country identifier.</param>
		public void ChangeCountry(int countryId)
		{
			_currentReques = ServerProviderCurrentReques.ChangeCountry;
			// Kept so the offline path and ResendRequest can apply or resend it; it stays -1 until
			// the first call.
			_newCountryId = countryId;
			_requestManager.SendRequest<BaseResponse>(ChangeCountryResponse, JsonConvert.SerializeObject(new ChangeCountryRequest(CallType.ChangeCountry, Singleton<ApplicationController>.Instance.DataBaseHolder.SessionId, countryId)));
		}

		/// <summary>
		/// Parses the response ChangeCountryResponse.
		/// </summary>
		/// <param name="data">Data.</param>
		private void ChangeCountryResponse(BaseResponse data)
		{
			var playerInfo = _sqliteManager.GetTableValue<PlayerInfo>();
			// The local row and the holder take the new country. Country rankings are then
			// refreshed, which raises the Start update event outside startup.
			_sqliteManager.SetPlayerInfo(new PlayerInfo(playerInfo[0].Id, playerInfo[0].LoginId, _newCountryId, playerInfo[0].Ranking, playerInfo[0].LastEntrance));
			Singleton<ApplicationController>.Instance.DataBaseHolder.PlayerInformation.CountryId = _newCountryId;
			Singleton<EventsHolder>.Instance.ChangeCountryResponse(ServerProviderResponseStatus.Done);
			GetCountryRankings();
		}

		/// <summary>
		/// Отправляет данные рейтингов игрока.
		/// </summary>
		/// <param name="teamRanking">Team ranking.</param>
		public void SetRankings(List<TeamRanking> teamRanking)
		{
			_currentReques = ServerProviderCurrentReques.SetRankings;
			// Kept so SetRankingsResponse, the offline path and ResendRequest all use the same
			// list.
			_newTeamRanking = teamRanking;
			_requestManager.SendRequest<SetRankingResponse>(SetRankingsResponse, JsonConvert.SerializeObject(new SetRangingRequest(CallType.SetRankings, Singleton<ApplicationController>.Instance.DataBaseHolder.SessionId, teamRanking)));
		}

		/// <summary>
		/// Sets  the rankings response.
		/// </summary>
		/// <param name="data">Data.</param>
		private void SetRankingsResponse(SetRankingResponse data)
		{
			// A single-team upload applies the server's returned player and team rankings locally,
			// and the loop runs exactly once. Any other count, such as zero or a batch of five,
			// only clears the RankingsPool table and ignores the returned rankings.
			if (_newTeamRanking.Count == 1)
			{
				for (int i = 0; i < _newTeamRanking.Count; i++)
				{
					var playerInfo = _sqliteManager.GetTableValue<PlayerInfo>();
					_sqliteManager.SetPlayerInfo(new PlayerInfo(playerInfo[0].Id, playerInfo[0].LoginId, playerInfo[0].CountryId, data.playerRanking, playerInfo[0].LastEntrance));
					Singleton<ApplicationController>.Instance.DataBaseHolder.PlayerInformation.Ranking = data.playerRanking;
					_newTeamRanking[i].ranking = data.teamRanking;
					_sqliteManager.UpdateTeamRankings(_newTeamRanking[i]);
				}
			}
			else
			{
				_sqliteManager.DestroyOldData<RankingsPool>(TableName.RankingsPool);
			}
			Singleton<EventsHolder>.Instance.SetRankingsResponse(ServerProviderResponseStatus.Done);
		}

		/// <summary>
		/// Sets the player statistic.
		/// </summary>
		/// <param name="data">SQLite PlayerStatistic.</param>
		public void SetPlayerStatistic(PlayerStatistic data)
		{
			// Statistics are stored locally only. No request is sent, and OfflineHandler has no
			// case for this step.
			_currentReques = ServerProviderCurrentReques.SetPlayerStatistic;
			_sqliteManager.SetPlayerStatistic(data);
			Singleton<ApplicationController>.Instance.DataBaseHolder.PlayerStatistic = _sqliteManager.GetTableValue<PlayerStatistic>();
			Singleton<EventsHolder>.Instance.SetPlayerStatisticResponse(ServerProviderResponseStatus.Done);
		}

		/// <summary>
		/// Reruns the season chain; GetSeasonFinalDataResponse then reloads the season list (and
		/// the rankings after it) and raises the reload event.
		/// </summary>
		public void ReloadSeasonFinalData()
		{
			// Cleared before the request so GetSeasonFinalDataResponse takes the reload branch.
			// Apart from its initial value, only GetPlayerStatistic sets it back to true.
			_seasonLoadNext = false;
			GetSeasonEndTime();
		}
		#endregion *********************************************************
	}
}
