/*
 * Central holder for the old menu's inspector references. It switches among screens, toggles
 * single windows and masks, and fills result and statistics views with team icons, names and
 * numbers. A single instance is kept in the static Instance field from Awake, and other classes
 * such as the input handler call it through that field. Screen switching goes through ShowScreen,
 * which compares screen Ids across the _screens list, while a few windows are toggled directly
 * instead. Team icons come from the application's content provider, and cup and league icons come
 * from arrays indexed by tournament.
 */
using Assets.Content.Scripts.Core.UI.Screens;
using Assets.Content.Scripts.System;
using UnityEngine;
using UnityEngine.UI;

public class OldUIController : MonoBehaviour
{
    /// <summary>
    /// Null until an instance has run Awake.
    /// </summary>
    public static OldUIController Instance;

    [Header("Highlight parameters")]
    [SerializeField]
    private Color _highlightColor;
    [SerializeField]
    private Color _defaultColor;
    /// <summary>
    /// These defaults hold only until the inspector value overrides them; other code reads them
    /// through the getters below.
    /// </summary>
    [SerializeField]
    private int _highlightFontSizeDelta = 60;
    [SerializeField]
    private float _highlightIconScaleFactor = 1.2f;
	
	[Header("Esential Buttons")]
	[SerializeField]
	private Button _startPlayOffButton;
    /// <summary>
    /// Indexed by the integer value of GameMode, so it needs one entry per mode used.
    /// </summary>
    [SerializeField]
    private Button[] _changeTeamButtons;

    public Button StartPlayOffButton
    {
        get { return _startPlayOffButton; }
    }

    [Header("WinnerTeam Info Holders")]
    [SerializeField]
    private Image _secondPlaceIconHolder;
    [SerializeField]
    private Text _secondPlaceNameHolder;

    [SerializeField]
    private Image _wonIconHolder;
    [SerializeField]
    private Text _wonNameHolder;

    [SerializeField]
    private Text _rewardValueHolder;

    [SerializeField]
    private Image _cupIconHolder;

    [Header("LoseScreen Info")]
    [SerializeField]
    private CupStatisticsView _cupStatisticsView;
    [SerializeField]
    private Image _userTeamIconHolder;
    [SerializeField]
    private Text _userTeamNameHolder;
    
    [Header("MatchResult Icons")]
    [SerializeField]
    private Sprite _defaultIcon;
    [SerializeField]
    private Sprite _victoryIcon;
    [SerializeField]
    private Sprite _drawIcon;
    [SerializeField]
    private Sprite _defeatIcon;

    [Header("Screens")]
    [SerializeField]
    private UIScreen _startScreen;
    [SerializeField]
    private UIScreen _friendlyMatchScreen;
    [SerializeField]
    private UIScreen _cupSelectionScreen;
    [SerializeField]
    private UIScreen _leageSelectionScreen;
    [SerializeField]
    private UIScreen _leageMainScreen;
    [SerializeField]
    private UIScreen _teamSelectionScreen;
    [SerializeField]
    private UIScreen _optionsScreen;
    [SerializeField]
    private UIScreen _nextMatchScreen;
    [SerializeField]
    private UIScreen _groupStageScreen;
    [SerializeField]
    private UIScreen _playOffScreen;
    [SerializeField]
    private UIScreen _storeScreen;
    [SerializeField]
    private UIScreen _finalMatchScreen;
    [SerializeField]
    private UIScreen _loseScreen;
    [SerializeField]
    private UIScreen _wonScreen;
    [SerializeField]
    private UIScreen _secondPlaceScreen;
    [SerializeField]
    private UIScreen _leageMatchResultScreen;

    [Header("CupIcons")]
    [SerializeField]
    private Sprite[] _cupInResultScreenIcons;
    [SerializeField]
    private Sprite[] _leageInResultScreenIcons;

    [Header("UnlockWindow")]
    [SerializeField]
    private GameObject    _unlockWindow;
    [SerializeField]
    private Button        _unlockButton;

    [Header("WarningWindows")]
    [SerializeField]
    private GameObject    _newChampWarningWindow;

    [Header("Masks")]
    [SerializeField]
    private GameObject    _groupStageMask;

    /// <summary>
    /// Only screens in this array are switched by ShowScreen; a screen referenced above but missing
    /// here is never activated by it.
    /// </summary>
    [Header("List of Screens")]
    [SerializeField]
    private UIScreen[] _screens;

    /// <summary>
    /// These getters expose the serialized sprites and highlight settings without letting callers
    /// replace them.
    /// </summary>
    public Sprite DefaultMatchResultIcon
    {
        get { return _defaultIcon; }
    }

    public Sprite VictoryMatchResultIcon
    {
        get { return _victoryIcon; }
    }

    public Sprite DrawMatchResultIcon
    {
        get { return _drawIcon; }
    }

    public Sprite DefeatMatchResultIcon
    {
        get { return _defeatIcon; }
    }

    public Color HighlightColor
    {
        get { return _highlightColor; }
    }

    public Color DefaultColor
    {
        get { return _defaultColor; }
    }

    public int HighlightFontSizeDelta
    {
        get { return _highlightFontSizeDelta; }
    }

    public float HighlightIconScaleFactor
    {
        get { return _highlightIconScaleFactor; }
    }

    public Image CupIconHolder
    {
        get { return _cupIconHolder; }
    }

    public void ShowStartScreen()
    {
        ShowScreen(_startScreen);
    }

    public void ShowFriendlyMatchScreen()
    {
        ShowScreen(_friendlyMatchScreen);
    }

    public void ShowCupSelectionScreen()
    {
        ShowScreen(_cupSelectionScreen);
    }

    public void ShowLeageSelectionScreen()
    {
        ShowScreen(_leageSelectionScreen);
    }

    /// <summary>
    /// Unlike the Show methods, this only hides this one screen and leaves every other screen as it
    /// was.
    /// </summary>
    public void CloseLeageSelectionScreen()
    {
        _leageSelectionScreen.gameObject.SetActive(false);
    }

    public void ShowTeamSelectionScreen()
    {
        ShowScreen(_teamSelectionScreen);
    }

    public void ShowOptionsScreen()
    {
        ShowScreen(_optionsScreen);
    }

    public void ShowNextMatchScreen()
    {
        ShowScreen(_nextMatchScreen);
    }

    public void ShowLeageMatchResultScreen()
    {
        ShowScreen(_leageMatchResultScreen);
    }

    public void ShowGroupStageScreen()
    {
        ShowScreen(_groupStageScreen);
    }

    public void ShowLeageMainScreen()
    {
        ShowScreen(_leageMainScreen);
    }

    public void ShowPlayOffScreen()
    {
        ShowScreen(_playOffScreen);
    }

    public void ShowStoreScreen()
    {
        ShowScreen(_storeScreen);
    }

    public void ShowFinalMatchScreen()
    {
        ShowScreen(_finalMatchScreen);
    }

    public void ShowLoseScreen()
    {
        ShowScreen(_loseScreen);
    }

    public void ShowWonScreen()
    {
        ShowScreen(_wonScreen);
    }

    public void ShowSecondPlaceScreen()
    {
        ShowScreen(_secondPlaceScreen);
    }

    /// <summary>
    /// The mask and the windows below are toggled on their own, outside ShowScreen's list.
    /// </summary>
    public void ActivateGroupStageMask()
    {
        _groupStageMask.SetActive(true);
    }

    public void DeactivateGroupStageMask()
    {
        _groupStageMask.SetActive(false);
    }

    public void ShowUnlockWindow()
    {
        _unlockWindow.SetActive(true);
    }

    public void CloseUnlockWindow()
    {
        _unlockWindow.SetActive(false);
    }

    public void ShowNewCupWarningWindow()
    {
        _newChampWarningWindow.SetActive(true);
    }

    /// <summary>
    /// The change-team button for the given mode is visible only while the user team has played no
    /// matches: Matches 0 shows it, and 1 hides it.
    /// </summary>
    public void UpdateChangeTeamFunctionAvailability(TeamModel userTeamModel, GameMode gameMode)
    {
        _changeTeamButtons[(int)gameMode].gameObject.SetActive(userTeamModel.Matches == 0);
    }

    public void SetUnlockButtonActiveState(bool state)
    {
        _unlockButton.interactable = state;
    }

    public void SetIconInResultScreen(Tournament tournament)
    {
        // Any mode other than GameMode.Cup uses the league array.
        _cupIconHolder.sprite = GameManager.Instance.CurrentGameMode == GameMode.Cup ? GetCupIconByTournamentType(tournament) : GetLeageIconByTournamentType(tournament);
    }

    /// <summary>
    /// Fills the lose screen with the competition counts as text, and takes the team name from the
    /// enum value's name upper-cased rather than from a model Name.
    /// </summary>
    public void SetCupStatisticsView(CompetitionStatistics competitionStatistics, TeamInstance country)
    {
        _cupStatisticsView.GoalsValue.text     = competitionStatistics.Goals.ToString();
        _cupStatisticsView.MissesValue.text    = competitionStatistics.Missed.ToString();
        _cupStatisticsView.ShotsValue.text     = competitionStatistics.Shots.ToString();
        _cupStatisticsView.MatchesValue.text   = competitionStatistics.Matches.ToString();

        _userTeamNameHolder.text               = country.ToString().ToUpper();                         
        _userTeamIconHolder.sprite             = GetTeamUiIconByCountry(country);
    }

    /// <summary>
    /// Both this method and SetSecondPlaceTeamInfo take the icon from the team type and the
    /// displayed name from the model's Name, upper-cased.
    /// </summary>
    public void SetWonTeamInfo(TeamModel teamModel)
    {
        _wonIconHolder.sprite = GetTeamUiIconByCountry(teamModel.TeamType);
        _wonNameHolder.text = teamModel.Name.ToUpper();
    }

    public void SetSecondPlaceTeamInfo(TeamModel teamModel)
    {
        _secondPlaceIconHolder.sprite = GetTeamUiIconByCountry(teamModel.TeamType);
        _secondPlaceNameHolder.text = teamModel.Name.ToUpper();
    }

    public void SetRweardInfo(CompetitionFeatures competitionFeatures)
    {
        _rewardValueHolder.text = competitionFeatures.Reward.ToString();
    }

    /// <summary>
    /// The first instance is kept. A later one destroys its whole GameObject, not just this
    /// component, so that object shouldn't carry other components that are needed.
    /// </summary>
    private void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Matches screens by Id rather than by reference. The entry whose Id equals the target's is
    /// activated if inactive, and every other active entry is deactivated, so calls on screens
    /// already in the right state change nothing. For example, with Ids 0, 1 and 2 and screen 0
    /// shown, showing 2 hides 0 and shows 2. Entries that share the target's Id all become active.
    /// </summary>
    private void ShowScreen(UIScreen screen)
    {
        for (int i = 0; i < _screens.Length; i++)
        {
            if(_screens[i].Id == screen.Id && !_screens[i].gameObject.activeSelf)
            {
                _screens[i].gameObject.SetActive(true);
            }
            else if(_screens[i].Id != screen.Id && _screens[i].gameObject.activeSelf)
            {
                _screens[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Public so other views can fetch team icons through the same content provider.
    /// </summary>
    public Sprite GetTeamUiIconByCountry(TeamInstance teamType)
    {
        return Singleton<ApplicationController>.Instance.ContentProvider.GetTeamIcon(teamType);
    }

    private Sprite GetCupIconByTournamentType(Tournament tournament)
    {
        return _cupInResultScreenIcons[(int)tournament];
    }

    private Sprite GetLeageIconByTournamentType(Tournament tournament)
    {
        return _leageInResultScreenIcons[(int)tournament];
    }
}
