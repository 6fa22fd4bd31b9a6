/*
 * Holds the league screen's inspector references and fills the standings table. The row objects
 * are created on the first UpdateTable call, sized to that call's team count, and are reused
 * afterwards. Each later call rewrites every row from the given array, whose order becomes the
 * displayed positions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class LeageView
{
    [SerializeField]
    private TeamInLeageTableView _teamViewTemplate;
    [SerializeField]
    private Transform _contentParent;
    [SerializeField]
    private Text _matchDayNumberHolder;
    [SerializeField]
    private MatchView _currentMatchView;
    [HideInInspector]
    [SerializeField]
    private MatchView _matchResultView;

    private TeamInLeageTableView[] _teamInGroupViews;

    private bool _tableIsInitialized;

    public MatchView CurrentMatchView { get { return _currentMatchView; } }
    public MatchView MatchResultView { get { return _matchResultView; } }
    public Text MatchDayNumberHolder { get { return _matchDayNumberHolder; } }

    /// <summary>
    /// teamModels needs at least as many entries as the rows created on the first call, since the
    /// loop indexes it by row.
    /// </summary>
    public void UpdateTable(TeamModel[] teamModels, TeamModel userTeamModel)
    {
        if (!_tableIsInitialized)
            InitializeTable(teamModels.Length);

        InitializeTeamViews(teamModels, userTeamModel);
    }
    public void UpdateMatchResultView(Match<TeamModel> match)
    {
        _matchResultView.Initialize(match, true);
    }

    private void InitializeTable(int numberOfTeams)
    {
        InitializeTeamViewsArray(numberOfTeams);
        InstantiateTeamViews(numberOfTeams);

        _tableIsInitialized = true;

    }


    private void InitializeTeamViews(TeamModel[] teamModels, TeamModel userTeamModel)
    {
        for (int i = 0; i < _teamInGroupViews.Length; i++)
        {
            _teamInGroupViews[i].SetDraws(teamModels[i].Draw);
            _teamInGroupViews[i].SetIcon(OldUIController.Instance.GetTeamUiIconByCountry(teamModels[i].TeamType));
            _teamInGroupViews[i].SetLoses(teamModels[i].Lose);
            _teamInGroupViews[i].SetMatches(teamModels[i].Matches);
            _teamInGroupViews[i].SetName(teamModels[i].Name);
            _teamInGroupViews[i].SetPoints(teamModels[i].Points);
            _teamInGroupViews[i].SetPosition(i + 1);
            _teamInGroupViews[i].SetWins(teamModels[i].Won);

            // Only the user's row is highlighted. A row that held the user team before the table
            // reordered is unhighlighted, and the IsHighlighted check keeps UnHighlight off rows
            // that were never highlighted.
            if (teamModels[i].TeamType == userTeamModel.TeamType)
                UIUtil.HighlightTarget(_teamInGroupViews[i]);
            else if (_teamInGroupViews[i].IsHighlighted)
                UIUtil.UnHighlightTarget(_teamInGroupViews[i]);
        }
    }
    private void InstantiateTeamViews(int numberOfViews)
    {
        for (int i = 0; i < numberOfViews; i++)
            _teamInGroupViews[i] = ObjectCreator<TeamInLeageTableView>.CreateObjectWithComponent(_teamViewTemplate, _contentParent);
    }

    private void InitializeTeamViewsArray(int numberOfTeams)
    {
        _teamInGroupViews = new TeamInLeageTableView[numberOfTeams];
    }

    public void SetMatchDayNumber(int number)
    {
        _matchDayNumberHolder.text = number.ToString();
    }
}
