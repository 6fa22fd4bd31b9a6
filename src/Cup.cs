/*
 * Runs a cup tournament for a user-chosen team: it loads team assets, draws groups from a weak and
 * a strong level band, plays the user's group one day at a time while the other groups are settled
 * at once, then builds knockout stages from group qualifiers until the user is knocked out or the
 * final is decided. All progress lives in instance fields that PackCupData copies into a static
 * CupData, which is written to a binary file after each step and read back by LoadCupData. The
 * user's own match result travels separately through three PlayerPrefs keys:
 * SaveCurrentMatchResult writes it, and the next group day or play-off step reads it.
 * InitializeCompetition must run before SelectUserTeam, and both before StartNewCup, because group
 * drawing reads the features and the user's team level. Static events tell listeners about stage
 * changes and the user's outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Content.Scripts.System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class Cup : MonoBehaviour, ICompetition
{
    /// <summary>
    /// Static, so listeners subscribe without holding an instance. An event with no subscribers is
    /// null, which is why every raise below checks for null first.
    /// </summary>
    public static event Action OnCupStarted;
    public static event Action OnGroupStageCompleted;
    public static event Action OnPlayOffStageStarted;
    public static event Action OnFinalMatchLeft;
    public static event Action OnMatchCompleted;
    public static event Action OnUserLose;
    public static event Action OnUserWon;
    public static event Action OnUserTookSecondPlace;
    /// <summary>
    /// Set by StartNewCup and cleared once the user fails to qualify, loses a knockout match or
    /// finishes the final. It is saved and restored with the cup.
    /// </summary>
    public bool IsActive { get { return _isActive; } }

    /// <summary>
    /// Filled by the first Awake. Any later Cup destroys its own GameObject, so this keeps the only
    /// live instance.
    /// </summary>
    public static Cup Instance;

    public TeamModel UserTeamModel
    {
        get { return _userTeamModel; }
    }

    public Group<TeamModel> UserTeamGroup
    {
        get { return _userTeamGroup; }
    }

    public Match<TeamModel> CurrentUserMatch
    {
        get { return _currentMatch; }
    }

    /// <summary>
    /// Reads through _userTeamGroup, so it needs a cup that has been started or loaded.
    /// </summary>
    public Match<TeamModel>[] UserGroupMatches
    {
        get { return _userTeamGroup.Matches; }
    }

    /// <summary>
    /// Returns the filtered asset list, not _requiredTeamModels, so a team swapped in by
    /// SelectUserTeam does not appear here.
    /// </summary>
    public Team[] AllTeams {
        get { return _requiredTeams; }
    }

    [SerializeField] private CupView _view;

    /// <summary>
    /// Its own object, built by the CupFeatures copy constructor. LoadCupData replaces it with the
    /// saved one.
    /// </summary>
    private CupFeatures _cupFeatures;

    /// <summary>
    /// Every Team asset found under ActiveTeams. InsertSelectedTeam looks up a chosen team here
    /// when the cup pool lacks it.
    /// </summary>
    private Team[] _allTeams;
    /// <summary>
    /// The subset of _allTeams whose model names the content provider lists, kept in _allTeams
    /// order.
    /// </summary>
    private Team[] _requiredTeams;
    private Team _userTeam;

    /// <summary>
    /// The pool the groups are drawn from. Team identity across groups and matches is by reference
    /// to these model objects, so comparisons with _userTeamModel depend on them.
    /// </summary>
    private TeamModel[] _requiredTeamModels;
    private TeamModel _userTeamModel;

    private Match<TeamModel> _currentMatch;

    private Group<TeamModel> _userTeamGroup;
    private Group<TeamModel>[] _groups;

    /// <summary>
    /// Static fields keep the data and statistics across instances and scene reloads. Cup
    /// statistics accumulate until cleared or a new cup starts, and are saved with the cup.
    /// </summary>
    private static CupData _cupData = new CupData();
    private static CupStatistics _cupStatistics = new CupStatistics();

    /// <summary>
    /// Starts with a capacity taken from CupParameters.PlayOffStages. InitializeListFields replaces
    /// it with one sized from the features.
    /// </summary>
    private List<MatchView[]> _playOffStageMatchViews = 
        new List<MatchView[]>(CupParameters.PlayOffStages);
    private PlayOffStage<TeamModel>[] _playOffStages;

    /// <summary>
    /// Index into _playOffStages: 0 is the first knockout round and PlayOffStagesCount - 1 is the
    /// final.
    /// </summary>
    private int _currentPlayOffStage;
    private int _currentGroupMatchNumber;

    private bool _isActive;

    /// <summary>
    /// Slot 0 is filled only by StartFirstPlayOffStage, and InitializePlayOffStages empties the
    /// array for a new cup, so this tells the group stage from the play-off.
    /// </summary>
    public bool InPlayOff
    {
        get { return _playOffStages[0] != null; }
    }

    /// <summary>
    /// Recomputed on each read from the user group's match results.
    /// </summary>
    public bool GroupStageIsCompleted
    {
        get { return GetUnplayedUserTeamMatchesInGroup().Length == 0; }
    }

    public bool NextMatchIsFinal
    {
        get { return _currentPlayOffStage == _cupFeatures.PlayOffStagesCount - 1; }
    }
    
    public int CupMarker { get { return GetCupMarker(); } }

    public int CurrentGroupMatchNumber { get { return _currentGroupMatchNumber; } }
    public int CurrentPlayOffStage { get { return _currentPlayOffStage; } }

    public PlayOffStage<TeamModel>[] PlayOffStages { get { return _playOffStages; } }

    public CompetitionFeatures Features
    {
        get { return _cupFeatures; }
    }

    public CupFeatures CupFeatures
    {
        get { return _cupFeatures; }
    }

    public CompetitionStatistics Statistics
    {
        get { return _cupStatistics; }
    }

    public string CurrentStageInfo
    {
        get { return GetCurrentStageInfo(); }
    }

    /// <summary>
    /// Only raises OnCupStarted. _isActive is set by StartNewCup, not here.
    /// </summary>
    public void Activate()
    {
        if (OnCupStarted != null){
            OnCupStarted();
        }
    }

    public void Deactivate()
    {
       
    }

    private void Awake()
    {
        if (Instance == null){
            Instance = this;
        }else{
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Restores a saved cup into the fields as soon as the object starts, without raising events or
    /// refreshing the match. LoadCup does that extra work.
    /// </summary>
    private void Start()
    {
        LoadCupData();
    }

    /// <summary>
    /// The features come first because InitializeListFields sizes its arrays from them and
    /// LoadAllTeams checks the team count against them.
    /// </summary>
    public void InitializeCompetition(CupFeatures cupFeatures)
    {
        InitializeCupParameters(cupFeatures);
        InitializeListFields();
        InitializePlayOffStageMatchViews();
        InitializeTeams(cupFeatures);
    }

    /// <summary>
    /// Needs the user's team chosen beforehand: GenerateGroups reads its level and
    /// InitializeUserTeamGroup finds its group by reference. Statistics restart from zero here.
    /// </summary>
    public void StartNewCup()
    {
        _isActive = true;
        _currentGroupMatchNumber = 0;
        _cupStatistics = new CupStatistics();
        InitializeListFields();
        InitializePlayOffStageMatchViews();

        SaveCurrentCupTournamentInfo();

        GenerateGroups();

        InitializeUserTeamGroup();
        InitializePlayOffStages();

        // Every other group is played out in one pass. Only the user's group is left with all of
        // its matches unplayed.
        SimulateGroupsMatches(includeUserGroup: false);

        // Picks the user's first match, saves the cup and refreshes the group view.
        UpdateData();
    }

    /// <summary>
    /// Reloads the save and then applies a waiting user result, if there is one, through the same
    /// path a live match uses.
    /// </summary>
    public void ContinueCup()
    {
        LoadCup();

        var matchResult = LoadLastMatchResult();

        // None means no user result is waiting to be applied, so the loaded state is only
        // restored. A cup that has ended is not continued.
        if (matchResult == MatchResult.None || !_isActive){
            return;
        }

        // In the group stage the result is applied and the day is played. The explicit save covers
        // the final group day, when PrepareUserTeamMatch returns before saving.
        if (!InPlayOff){
            PlayUserTeamGroupMatch();
            SaveCupData();
        }else{
            // GoToNextPlayOffStage saves in every branch, so no save is needed here.
            GoToNextPlayOffStage();
        }
    }

    public void DeleteCompetition()
    {
        ClearCup();
    }

    private void LoadCup()
    {
        LoadCupData();

        // A cup that has ended is only loaded: its last stage is not shown or offered again.
        if (!_isActive){
            return;
        }

        // In the group stage, UpdateData selects the next unplayed user match. In the play-off,
        // the user's match is looked up in the stored current stage.
        if (!InPlayOff){
            UpdateData();
        }else{
            if (OnPlayOffStageStarted != null){
                OnPlayOffStageStarted();
            }

            SetUserTeamCurrentMatchInPlayOff();
        }
    }

    private void UpdateData()
    {
        PrepareUserTeamMatch();
    }

    /// <summary>
    /// One knockout step: apply the stored user result, simulate the stage's other matches, then
    /// either end the cup after a final or build the next stage from the winners. Example with four
    /// stages: at stage 3 the final is decided and the method returns early; at stage 1 the winners
    /// fill slot 2 and the index moves to 2.
    /// </summary>
    public void GoToNextPlayOffStage()
    {
        SimulateUserMatch(LoadLastMatchResult(), LoadLastMatchHomeScore(), LoadLastMatchGuestScore());
        SimulateCurrentPlayOffStageMatches(includeUserTeamMatch: false);
        CheckForFinalMatchResult();

        // A finished final ends the cup here, before any new stage is generated. An ended cup is
        // saved without its applied result, so a later ContinueCup does not apply it again.
        if (!_isActive) {
            SaveCurrentMatchResult(MatchResult.None, 0, 0);
            SaveCupData();
            return;
        }

        // Clears the stored result and, when the user is still in, writes the next stage into slot
        // _currentPlayOffStage + 1. If the user has lost, it raises OnUserLose and ends the cup.
        StartNextPlayOffStage();

        if (!_isActive){
            SaveCupData();
            return;
        }

        // The index moves only after the next stage exists, so SetUserTeamCurrentMatchInPlayOff
        // finds the user's match there.
        _currentPlayOffStage++;
        SetUserTeamCurrentMatchInPlayOff();

        if (OnPlayOffStageStarted != null){
            OnPlayOffStageStarted();
        }

        SaveCupData();
    }

    /// <summary>
    /// Called after the group stage. If the user's team did not qualify, StartFirstPlayOffStage
    /// ends the cup and this returns before raising the stage event.
    /// </summary>
    public void StartPlayOff()
    {
        InitializePlayOffStageMatchViews();
        StartFirstPlayOffStage();

        if (!_isActive){
            return;
        }

        if (OnPlayOffStageStarted != null){
            OnPlayOffStageStarted();
        }
        SetUserTeamCurrentMatchInPlayOff();
        SaveCupData();
    }

    private void UpdateGroupStageView()
    {
        UpdateCurrentUserMatchView();
        UpdateGroupView();
    }

    private void UpdatePlayOffView()
    {
        for (int x = 0; x <= _currentPlayOffStage; x++){
            UpdatePlayOffStageView(_playOffStageMatchViews[x], _playOffStages[x].Matches);
        }
    }

    /// <summary>
    /// ProceedSelectedTeam makes sure the pool holds a model of this team type, so First can find
    /// it afterwards.
    /// </summary>
    public void SelectUserTeam(TeamInstance teamType)
    {
        ProceedSelectedTeam(teamType);
        SetUserTeam(_requiredTeamModels.First(v => v.TeamType == teamType));
    }

    private string GetCurrentStageInfo()
    {
        // The label counts from the cup's own stage count: with four stages, stage 0 shows "1/8",
        // stage 1 "1/4", stage 2 "1/2" and stage 3 "1/1"; with three, stage 0 shows "1/4".
        return InPlayOff
            ? "PLAY OFF 1/" + Mathf.Pow(2, _cupFeatures.PlayOffStagesCount - 1 - CurrentPlayOffStage)
            : "GROUP STAGE";
    }

    private void InitializeCupParameters(CupFeatures cupFeatures)
    {
        _cupFeatures = new CupFeatures(cupFeatures);
    }

    /// <summary>
    /// Replaces the group and stage arrays with fresh ones sized from the features, dropping any
    /// previous cup's groups and stages.
    /// </summary>
    private void InitializeListFields()
    {
        _groups = new Group<TeamModel>[_cupFeatures.GroupsCount];
        _playOffStages = new PlayOffStage<TeamModel>[_cupFeatures.PlayOffStagesCount];
        _playOffStageMatchViews = new List<MatchView[]>(_cupFeatures.PlayOffStagesCount);
    }

    private void InitializeTeams(CupFeatures cupFeatures)
    {
        LoadAllTeams(cupFeatures);
        InitializeAllTeamModels();
    }

    /// <summary>
    /// The count check only logs. For example, 4 groups of 4 teams expect exactly 16 filtered
    /// teams, but any other count still continues.
    /// </summary>
    private void LoadAllTeams(CupFeatures cupFeatures)
    {
        _allTeams = Resources.LoadAll<Team>("ActiveTeams/");
        _requiredTeams = GetFilteredTeams(Singleton<ApplicationController>.Instance.ContentProvider.GetTeamNamesArray());

        if (_requiredTeams == null){
            Debug.Log("Cannot load teams!");
        }else if (_requiredTeams.Length != (_cupFeatures.GroupsCount * _cupFeatures.TeamsInGroupCount)){
            Debug.Log("Incorrect number of teams!");
        }
    }

    private void InitializeAllTeamModels()
    {
        _requiredTeamModels = new TeamModel[_requiredTeams.Length];

        // Each team's data is reset before its model is taken, so a new competition starts from
        // that reset state.
        for (int x = 0; x < _requiredTeams.Length; x++){
            _requiredTeams[x].ResetData();
            _requiredTeamModels[x] = _requiredTeams[x].Model;
        }
    }

    private void ProceedSelectedTeam(TeamInstance teamType)
    {
        // When the team is already in the pool nothing changes, so the pool keeps its current
        // order.
        if (_requiredTeamModels.ToList().Exists(v => v.TeamType == teamType)){
            return;
        }

        InsertSelectedTeam(teamType);
    }

    private void InsertSelectedTeam(TeamInstance teamType)
    {
        var desiredTeam = _allTeams.ToList().Find(v => v.Model.TeamType == teamType);
        
        // The chosen team takes the place of the first listed team whose level is at or below its
        // own, or of the weakest listed team when it is weaker than all of them. The list keeps its
        // length, so the group sizes still add up.
        var index = _requiredTeamModels.ToList().FindIndex(v => v.Level <= desiredTeam.Model.Level);
        if (index < 0){
            index = _requiredTeamModels.ToList().FindIndex(v => v.Level == _requiredTeamModels.Min(k => k.Level));
        }
        // The replacement is appended at the end rather than put in the removed slot. For example,
        // pool levels [3, 1, 2] with a chosen level-2 team: index 1 (level 1) is the first at or
        // below 2, so the result is [3, 2, 2].
        var modifiedRequiredTeamModels = _requiredTeamModels.ToList();
        modifiedRequiredTeamModels.RemoveAt(index);
        modifiedRequiredTeamModels.Add(desiredTeam.Model);

        _requiredTeamModels = modifiedRequiredTeamModels.ToArray();
    }

    /// <summary>
    /// Matches on Model.Name. Listed names with no asset are skipped, and a name listed twice still
    /// adds its team only once, because the loop runs over the assets.
    /// </summary>
    private Team[] GetFilteredTeams(string[] requiredTeamNames)
    {
        var result = new List<Team>();

        for (int x = 0; x < _allTeams.Length; x++){
            if (requiredTeamNames.ToList().Exists(v => v == _allTeams[x].Model.Name)){
                result.Add(_allTeams[x]);
            }
        }

        return result.ToArray();
    }

    /// <summary>
    /// GetTeamsForPlayOff takes the first entries of each group's Teams, so the order left by
    /// Group.Sort decides who qualifies.
    /// </summary>
    private void SortTeamsInGroups()
    {
        for (int x = 0; x < _groups.Length; x++){
            _groups[x].Sort();
        }
    }

    private void SetCurrentMatch(Match<TeamModel> match)
    {
        _currentMatch = match;
    }

    private void SetUserTeam(TeamModel team)
    {
        _userTeamModel = team;
    }

    private void InitializeUserTeamGroup()
    {
        // Found by reference. The result is null when no group holds the user's model.
        _userTeamGroup = _groups.ToList().Find(v => v.Teams.Contains(_userTeamModel));
    }

    private void InitializePlayOffStageMatchViews()
    {
    }

    private void ActivatePlayOffMatchViews()
    {
        _playOffStageMatchViews.ForEach(v => v.ToList().ForEach(k => k.SetActive(true)));
    }

    private void InitializePlayOffStages()
    {
        _currentPlayOffStage = 0;
        _playOffStages = new PlayOffStage<TeamModel>[_cupFeatures.PlayOffStagesCount];
    }

    /// <summary>
    /// Applies the stored user result to _currentMatch, then plays the rest of that day in the
    /// user's group. The day's other matches are the unplayed ones involving neither team of the
    /// user's match: with teams A, B, C and D and a current match A–B, only unplayed C–D matches
    /// pass.
    /// </summary>
    public void PlayUserTeamGroupMatch()
    {
        SimulateUserMatch(LoadLastMatchResult(), LoadLastMatchHomeScore(), LoadLastMatchGuestScore());
        SimulateUnPlayedOneDayMatchesInUserTeamGroup();

        if (OnMatchCompleted != null){
            OnMatchCompleted();
        }

        // The stored result is cleared after use, so a later ContinueCup does not apply it a
        // second time.
        _currentGroupMatchNumber++;
        SaveCurrentMatchResult(MatchResult.None, 0, 0);
        PrepareUserTeamMatch();
    }

    /// <summary>
    /// Picks the first unplayed user match in the group's match order. When none are left, the
    /// standings are sorted, the view is refreshed and OnGroupStageCompleted is raised. In that
    /// case _currentMatch stays on the last match played and nothing is saved here.
    /// </summary>
    private void PrepareUserTeamMatch()
    {
        var unplayedMatches = GetUnplayedUserTeamMatchesInGroup();

        if (unplayedMatches.Length == 0){
            SortTeamsInGroups();
            UpdateGroupStageView();

            if (OnGroupStageCompleted != null){
                OnGroupStageCompleted();
            }

            return;
        }

        SetCurrentMatch(unplayedMatches[0]);

        SortTeamsInGroups();
        SaveCupData();
        UpdateGroupStageView();
    }

    /// <summary>
    /// Scans the whole current stage for a match that contains the user's team. If none does,
    /// _currentMatch keeps its previous value.
    /// </summary>
    private void SetUserTeamCurrentMatchInPlayOff()
    {
        for (int x = 0; x < _playOffStages[_currentPlayOffStage].Matches.Length; x++){
            if (IsUserMatch(_playOffStages[_currentPlayOffStage].Matches[x])){
                SetCurrentMatch(_playOffStages[_currentPlayOffStage].Matches[x]);
            }
        }
    }

    private Match<TeamModel>[] GetUnplayedUserTeamMatchesInGroup()
    {
        return _userTeamGroup.Matches
            .ToList()
            .FindAll(v => (v.Result == MatchResult.None && v.HomeTeam == _userTeamModel) ||
                          (v.Result == MatchResult.None && v.GuestTeam == _userTeamModel))
            .ToArray();
    }

    /// <summary>
    /// Needs _currentMatch to be set. MatchesCounter counts only the user's matches, not the
    /// simulated ones.
    /// </summary>
    private void SimulateUserMatch(MatchResult matchResult, int homeScore, int guestScore)
    {
        _currentMatch.SimulateMatch(matchResult, homeScore, guestScore);
        MatchesCounter.IncrementMatches();
    }

    /// <summary>
    /// Reads _currentMatch after it has been played, so its two teams define which matches belong
    /// to the same day.
    /// </summary>
    private void SimulateUnPlayedOneDayMatchesInUserTeamGroup()
    {
        var unplayedUserGroupMatches =
            _userTeamGroup.Matches.ToList().FindAll(v => v.Result == MatchResult.None);
        var filteredUnplayedUserGroupMatches =
            unplayedUserGroupMatches.FindAll(v => v.HomeTeam != _currentMatch.HomeTeam &&
                                                  v.HomeTeam != _currentMatch.GuestTeam &&
                                                  v.GuestTeam != _currentMatch.HomeTeam &&
                                                  v.GuestTeam != _currentMatch.GuestTeam);

        SimulateMatches(filteredUnplayedUserGroupMatches);
    }

    /// <summary>
    /// Steps through groups by index, and IsUserGroup compares by reference with _userTeamGroup.
    /// </summary>
    private void SimulateGroupsMatches(bool includeUserGroup)
    {
        for (int x = 0; x < _groups.Length; x++){
            if (!includeUserGroup && IsUserGroup(_groups[x])){
                continue;
            }

            SimulateMatchesInGroup(_groups[x]);
        }
    }

    private static void SimulateMatchesInGroup(Group<TeamModel> group)
    {
        SimulateMatches(group.Matches);
    }

    private static void SimulateMatches(IList<Match<TeamModel>> matches)
    {
        for (int x = 0; x < matches.Count; x++){
            matches[x].SimulateMatch();
        }
    }

    private bool IsUserGroup(Group<TeamModel> group)
    {
        return group == _userTeamGroup;
    }

    private bool IsUserMatch(Match<TeamModel> match)
    {
        return match.HomeTeam == _userTeamModel || match.GuestTeam == _userTeamModel;
    }

    private void SimulateCurrentPlayOffStageMatches(bool includeUserTeamMatch)
    {
        var currentPlayOffMatches = _playOffStages[_currentPlayOffStage].Matches;

        for (int x = 0; x < currentPlayOffMatches.Length; x++){
            if (!includeUserTeamMatch && IsUserMatch(currentPlayOffMatches[x])){
                continue;
            }

            currentPlayOffMatches[x].SimulateMatch(true);
        }
    }

    private void StartFirstPlayOffStage()
    {
        // For example, 4 groups with 2 qualifiers each give 8 teams. They are sorted before the
        // first stage is built, so the stage receives them in sorted order rather than group by
        // group.
        var teamsForPlayOff = GetTeamsForPlayOff();

        if (teamsForPlayOff.Contains(_userTeamModel)){
            Array.Sort(teamsForPlayOff);
            GeneratePlayOff(teamsForPlayOff);
        }else{
            if (OnUserLose != null){
                OnUserLose();
            }

            _isActive = false;
        }
    }

    private void StartNextPlayOffStage()
    {
        SaveCurrentMatchResult(MatchResult.None, 0, 0);

        if (_currentPlayOffStage == _cupFeatures.PlayOffStagesCount){
            _isActive = false;
            return;
        }

        // One winner per match, in match order: a stage of 4 matches yields 4 teams for the next
        // one.
        var winners = GetPlayOffStageWinners(_playOffStages[_currentPlayOffStage].Matches);

        if (winners.Contains(_userTeamModel)){
            if (!_isActive){
                return;
            }

            GenerateNextPlayOffStage(winners);
        }else{
            if (OnUserLose != null){
                OnUserLose();
            }

            _isActive = false;
        }
    }

    /// <summary>
    /// True only on the last stage index, for example stage 3 of 4. It raises OnFinalMatchLeft and
    /// nothing else.
    /// </summary>
    public void CheckForFinalMatch()
    {
        if (_currentPlayOffStage == _cupFeatures.PlayOffStagesCount - 1){
            if (OnFinalMatchLeft != null){
                OnFinalMatchLeft();
            }
        }
    }

    /// <summary>
    /// Ends the cup only on the final stage and only once the user's match has a result. Results
    /// are read from the home side, so a user playing as guest wins on Lose.
    /// </summary>
    private void CheckForFinalMatchResult()
    {
        if ((_currentPlayOffStage < _cupFeatures.PlayOffStagesCount - 1 ||
             _currentMatch.Result == MatchResult.None)){
            return;
        }

        _isActive = false;

        // Example: the user is the guest and the result is Lose, so OnUserWon is raised. A draw,
        // or Won with the user as guest, raises OnUserLose.
        if ((_currentMatch.HomeTeam == _userTeamModel && _currentMatch.Result == MatchResult.Won) ||
            (_currentMatch.GuestTeam == _userTeamModel && _currentMatch.Result == MatchResult.Lose)){
            if (OnUserWon != null){
                OnUserWon();
            }
        }
        else{
            if (OnUserLose != null){
                OnUserLose();
            }
        }
    }

    private void GeneratePlayOff(TeamModel[] teams)
    {
        // The first stage goes into the current slot, which InitializePlayOffStages set to 0.
        // Later stages go one slot ahead.
        _playOffStages[_currentPlayOffStage] = new PlayOffStage<TeamModel>(teams, true);
    }

    private void GenerateNextPlayOffStage(TeamModel[] teams)
    {
        _playOffStages[_currentPlayOffStage + 1] = new PlayOffStage<TeamModel>(teams, false);
    }

    private TeamModel[] GetTeamsForPlayOff()
    {
        var result = new TeamModel[_cupFeatures.GroupsCount * _cupFeatures.TeamsInGroupToPlayOffCount];
        int index = 0;

        for (int x = 0; x < _groups.Length; x++){
            for (int y = 0; y < _cupFeatures.TeamsInGroupToPlayOffCount; y++){
                result[index++] = _groups[x].Teams[y];
            }
        }

        return result;
    }

    private static TeamModel[] GetPlayOffStageWinners(IList<Match<TeamModel>> matches)
    {
        var winners = new TeamModel[matches.Count];

        for (int x = 0; x < matches.Count; x++){
            // Any result other than Won sends the guest team through.
            if (matches[x].Result == MatchResult.Won){
                winners[x] = matches[x].HomeTeam;
            }else{
                winners[x] = matches[x].GuestTeam;
            }
        }

        return winners;
    }

    /// <summary>
    /// Draws GroupsCount groups by pairing weak-band teams with strong-band teams, so every group
    /// mixes levels. The strong band's top is lifted to the user's level: with MaxTeamLevel 3 and a
    /// level-5 user team, the strong band covers levels 2 to 5.
    /// </summary>
    private void GenerateGroups()
    {
        var index = 0;
        var strongMaxLevel =
            _cupFeatures.MaxTeamLevel < _userTeamModel.Level ? _userTeamModel.Level : _cupFeatures.MaxTeamLevel;
        
        // Teams are split into a weak band (0 to MaxTeamLevel/2) and a strong band (the rest).
        // With MaxTeamLevel 3 that is levels 0–1 and levels 2 up to strongMaxLevel. Both pools are
        // shuffled, so the draw differs each cup.
        var weakPoolTeams   = RandomExtensions.Shuffle<TeamModel>(new System.Random(), GetTeamsByLevelRange(0, _cupFeatures.MaxTeamLevel / 2));
        var strongPoolTeams = RandomExtensions.Shuffle<TeamModel>(new System.Random(), GetTeamsByLevelRange(_cupFeatures.MaxTeamLevel / 2 + 1, strongMaxLevel));

        
        // Moves one strong team down when the weak pool is smaller. For example, pools of 7 and 9
        // become 8 and 8.
        if (weakPoolTeams.Length < strongPoolTeams.Length){
            BalanceArrays(ref weakPoolTeams, ref strongPoolTeams);
        }

        // The user's team leads its pool, so a cup with fewer places than teams still draws it.
        weakPoolTeams = weakPoolTeams.OrderBy(v => v != _userTeamModel).ToArray();
        strongPoolTeams = strongPoolTeams.OrderBy(v => v != _userTeamModel).ToArray();

        // The index is shared across groups, so group x takes entries 2x and 2x+1 of each pool
        // when a group has 4 teams. Each pool therefore needs at least GroupsCount *
        // TeamsInGroupCount / 2 teams.
        for (int x = 0; x < _cupFeatures.GroupsCount; x++){
            var teamsInGroup = new TeamModel[_cupFeatures.TeamsInGroupCount];
            
            // Weak teams fill the group from the front and strong teams from the back. With 4
            // teams, y = 0 fills slots 0 and 3, and y = 1 fills slots 1 and 2.
            for (int y = 0; y < _cupFeatures.TeamsInGroupCount / 2; y++){
                teamsInGroup[y] = weakPoolTeams[index];
                teamsInGroup[_cupFeatures.TeamsInGroupCount - 1 - y] = strongPoolTeams[index];
                index++;
            }
            
            _groups[x] = new Group<TeamModel>(teamsInGroup, CupParameters.TeamsInGroup);
        }
    }

    private void BalanceArrays(ref TeamModel[] weakPool, ref TeamModel[] strongPool)
    {
        // The moved team is the first strong-pool team whose level is not above the user's, or the
        // weakest strong-pool team when the user is weaker than all of them. The user's own team
        // is never moved: it stays in the strong pool that strongMaxLevel widened for it.
        var others = strongPool.Where(v => v != _userTeamModel).ToList();
        var teamToChange = others.Find(v => v.Level <= _userTeamModel.Level) ?? others.OrderBy(v => v.Level).First();
        var index = strongPool.ToList().FindIndex(v => v.TeamType == teamToChange.TeamType);

        var weakPoolList = weakPool.ToList();
        var strongPoolList = strongPool.ToList();

        weakPoolList.Add(teamToChange);
        weakPool = weakPoolList.ToArray();
        
        strongPoolList.RemoveAt(index);
        strongPool = strongPoolList.ToArray();
    }

    /// <summary>
    /// Both bounds are inclusive. Teams come level by level in ascending order, and within a level
    /// in pool order. A minimum above the maximum yields an empty array.
    /// </summary>
    private TeamModel[] GetTeamsByLevelRange(int minLevel, int maxLevel)
    {
        var teams = new List<TeamModel>();

        for (int x = minLevel; x < (maxLevel + 1); x++){
            teams.AddRange(GetTeamsByLevel(x));
        }

        return teams.ToArray();
    }

    private TeamModel[] GetTeamsByLevel(int level)
    {
        return _requiredTeamModels.ToList().FindAll(v => v.Level == level).ToArray();
    }

    /// <summary>
    /// The result is stored as its integer value. Clearing passes MatchResult.None with zero
    /// scores.
    /// </summary>
    public void SaveCurrentMatchResult(MatchResult matchResult, int homeScore, int guestScore)
    {
        PlayerPrefs.SetInt(CupParameters.LastMatchResultSaveKey, (int) matchResult);
        PlayerPrefs.SetInt(CupParameters.LastMatchHomeScoreSaveKey, homeScore);
        PlayerPrefs.SetInt(CupParameters.LastMatchGuestScoreSaveKey, guestScore);
    }

    private MatchResult LoadLastMatchResult()
    {
        // An unset key means no result is waiting (0 would read as Won).
        return PlayerPrefs.HasKey(CupParameters.LastMatchResultSaveKey) ? (MatchResult) PlayerPrefs.GetInt(CupParameters.LastMatchResultSaveKey) : MatchResult.None;
    }

    private int LoadLastMatchHomeScore()
    {
        // PlayerPrefs.GetInt returns 0 for a key that was never set.
        return PlayerPrefs.GetInt(CupParameters.LastMatchHomeScoreSaveKey);
    }

    private int LoadLastMatchGuestScore()
    {
        return PlayerPrefs.GetInt(CupParameters.LastMatchGuestScoreSaveKey);
    }

    /// <summary>
    /// After a successful write the marker is set to 1, so CupMarker reports a saved cup.
    /// </summary>
    private void SaveCupData()
    {
        PackCupData();
        DataManagingUtility<CupData>.SaveDataWithBinarryFormatter(_cupData, "/Cup_save.binary");
        SetCupStateMarker();
    }

    private void LoadCupData()
    {
        // With no save file, the fields keep whatever they already hold.
        if (!DataManagingUtility<CupData>.DataExists("/Cup_save.binary")){
            return;
        }

        _cupData = DataManagingUtility<CupData>.LoadDataWithBinarryFormatter("/Cup_save.binary");
        UnPackCupData();
    }

    private void PackCupData()
    {
        _cupData.AllTeams = _requiredTeamModels;
        _cupData.CurrentMatch = _currentMatch;
        _cupData.CurrentPlayOffStage = _currentPlayOffStage;
        _cupData.Groups = _groups;
        _cupData.IsActive = _isActive;
        _cupData.PlayOffStages = _playOffStages;
        _cupData.CurrentGroupMatchNumber = _currentGroupMatchNumber;
        _cupData.UserTeam = _userTeamModel;
        _cupData.UserTeamGroup = _userTeamGroup;
        _cupData.CupFeatures = _cupFeatures;
        _cupData.CupStatistics = _cupStatistics;
        // Kept for readers of the save. UnPackCupData does not restore it, because the property
        // recomputes it from the user's group.
        _cupData.GroupStageIsCompleted = GroupStageIsCompleted;
    }

    private void UnPackCupData()
    {
        _requiredTeamModels     = _cupData.AllTeams;
        _currentMatch           = _cupData.CurrentMatch;
        _currentPlayOffStage    = _cupData.CurrentPlayOffStage;
        _groups                 = _cupData.Groups;
        _isActive               = _cupData.IsActive;
        _playOffStages          = _cupData.PlayOffStages;
        _currentGroupMatchNumber = _cupData.CurrentGroupMatchNumber;
        _userTeamModel          = _cupData.UserTeam;
        _userTeamGroup          = _cupData.UserTeamGroup;
        _cupFeatures            = _cupData.CupFeatures;
        _cupStatistics          = _cupData.CupStatistics;
    }

    /// <summary>
    /// Adds one match's figures to the running totals.
    /// </summary>
    public void UpdateCompetitionStatistics(UncommonMatchStatistics uncommonMatchStatistics)
    {
        UpdateCupStatistics(uncommonMatchStatistics);
        // Saved at once: ContinueCup reloads the cup, statistics included, from the save.
        SaveCupData();
    }

    private void UpdateCupStatistics(UncommonMatchStatistics uncommonMatchStatistics)
    {
        _cupStatistics.Shots += uncommonMatchStatistics.Shots;
        _cupStatistics.Goals += uncommonMatchStatistics.Goals;
        _cupStatistics.Missed += uncommonMatchStatistics.Missed;
        // Counts one match per call, whatever figures it carries.
        _cupStatistics.Matches++;
    }

    /// <summary>
    /// Removes the save, resets the started marker to 0, starts fresh statistics and clears the
    /// stored user result.
    /// </summary>
    private void ClearCup()
    {
        DataManagingUtility<CupData>.ClearData("/Cup_save.binary");
        PlayerPrefs.SetInt("isCupStarted", 0);
        DataManagingUtility<CupStatistics>.ClearData("/Cup_save.binary");
        _cupStatistics = new CupStatistics();
        SaveCurrentMatchResult(MatchResult.None, 0, 0);
    }

    private void SetCupStateMarker()
    {
        PlayerPrefs.SetInt("isCupStarted", 1);
    }

    private int GetCupMarker()
    {
        // Returns 0 when no cup has ever been saved.
        return PlayerPrefs.GetInt("isCupStarted");
    }

    private void SaveCurrentCupTournamentInfo()
    {
        PlayerStatisticsHandler.SetCurrentCupTournament(_cupFeatures.TournamentType);
    }

    private void UpdateCurrentUserMatchView()
    {
    }

    private void UpdateCurrentUserMatchView(Match<TeamModel> match)
    {
    }

    private void UpdateGroupView()
    {
    }

    private void UpdateChangeTeamFunctionAvailability()
    {
    }

    private static void UpdateTeamInGroupView(TeamInLeageTableView teamView, TeamModel teamModel, int position)
    {
    }

    private void UpdatePlayOffStageView(IList<MatchView> matchViews, IList<Match<TeamModel>> matchModels)
    {
    }

    private void UpdateMatchInPlayOffView(MatchView matchView, Match<TeamModel> matchModel, bool isFinal)
    {
    }

    private void HighlightUserTeamInMatch(MatchView matchView, Match<TeamModel> match)
    {
    }

    /// <summary>
    /// Same test as NextMatchIsFinal: true while the current stage is the last index.
    /// </summary>
    public bool FinalMatch()
    {
        return _currentPlayOffStage == _cupFeatures.PlayOffStagesCount - 1;
    }

    /// <summary>
    /// Hands the current features, including any result set by SetCompetitionResult, to the shared
    /// tournament storage.
    /// </summary>
    public void SaveCompetitionFeatures()
    {
        TournamentsStorage.Instance.SetCupFeature(_cupFeatures);
    }

    public void SetCompetitionResult(TournamentResult tournamentResult)
    {
        _cupFeatures.LasTournamentResult = tournamentResult;
    }

    private static Sprite GetTeamUiIconByCountry(TeamInstance teamType)
    {
        return Singleton<ApplicationController>.Instance.ContentProvider.GetTeamIcon(teamType);
    }
}

/// <summary>
/// Everything the binary save holds, mirroring Cup's fields. Each type it references must also be
/// serializable for the file to be written.
/// </summary>
[Serializable]
public class CupData
{
    public TeamModel[] AllTeams;
    public TeamModel UserTeam;

    public Match<TeamModel> CurrentMatch;
    public Group<TeamModel> UserTeamGroup;
    public Group<TeamModel>[] Groups;
    public PlayOffStage<TeamModel>[] PlayOffStages;

    public int CurrentPlayOffStage;
    public int CurrentGroupMatchNumber;

    public bool IsActive;
    public bool GroupStageIsCompleted;
    public CupFeatures CupFeatures;
    public CupStatistics CupStatistics;
}

[Serializable]
public class CupFeatures : CompetitionFeatures
{
    public int MaxTeamLevel;
    public int TeamsInGroupCount;
    public int GroupsCount;
    public int TeamsInGroupToPlayOffCount;
    public int PlayOffStagesCount;
    /// <summary>
    /// Set by Cup.SetCompetitionResult and stored with the features.
    /// </summary>
    public TournamentResult LasTournamentResult;
    public bool IsUnlocked;
    public int PriceToUnlock;

    public CupFeatures()
    {
    }

    /// <summary>
    /// Copies each field of the given features one by one into a new object, so Cup can change its
    /// own features without touching the caller's.
    /// </summary>
    public CupFeatures(CupFeatures competitionFeatures)
    : base(competitionFeatures)
    {
        TournamentType = competitionFeatures.TournamentType;
        MaxTeamLevel = competitionFeatures.MaxTeamLevel;
        TeamsInGroupCount = competitionFeatures.TeamsInGroupCount;
        GroupsCount = competitionFeatures.GroupsCount;
        TeamsInGroupToPlayOffCount = competitionFeatures.TeamsInGroupToPlayOffCount;
        PlayOffStagesCount = competitionFeatures.PlayOffStagesCount;
        LasTournamentResult = competitionFeatures.LasTournamentResult;
        IsUnlocked = competitionFeatures.IsUnlocked;
        PriceToUnlock = competitionFeatures.PriceToUnlock;
        Reward = competitionFeatures.Reward;
    }
}


/*  CUP PARAMETERS  */
public static class CupParameters
{
    public static readonly int MaxTeamLevel = 3;

    public static readonly int TeamsInMatchCount = 2;
    public static readonly int TeamsInGroup = 4;

    public static readonly int WinPoints = 3;
    public static readonly int DrawPoints = 1;

    /// <summary>
    /// Used only as the initial capacity of the play-off view list. The real stage count comes from
    /// CupFeatures.PlayOffStagesCount.
    /// </summary>
    public static readonly int PlayOffStages = 4;

    /// <summary>
    /// PlayerPrefs keys for the user's pending match result and its two scores, written by
    /// SaveCurrentMatchResult and read when play resumes.
    /// </summary>
    public static readonly string LastMatchResultSaveKey = "lastMatchResult";
    public static readonly string LastMatchHomeScoreSaveKey = "lastMatchHomeScore";
    public static readonly string LastMatchGuestScoreSaveKey = "lastMatchGuestScore";
}

[Serializable]
public class CupStatistics : CompetitionStatistics
{

}

/// <summary>
/// Serializable, so a containing component can show and assign these Text references in the Unity
/// inspector.
/// </summary>
[Serializable]
public class CupStatisticsView
{
    [SerializeField] private Text _matchesValue;
    [SerializeField] private Text _shotsValue;
    [SerializeField] private Text _missesValue;
    [SerializeField] private Text _goalsValue;

    public Text MatchesValue
    {
        get { return _matchesValue; }
    }

    public Text ShotsValue
    {
        get { return _shotsValue; }
    }

    public Text MissesValue
    {
        get { return _missesValue; }
    }

    public Text GoalsValue
    {
        get { return _goalsValue; }
    }
}
