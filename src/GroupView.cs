/*
 * Holds the group stage's label, current-match-number text and one league table row per team; the
 * row array defaults to CupParameters.TeamsInGroup empty slots until the Inspector fills it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GroupView : MonoBehaviour
{
    [SerializeField] private Text _groupLabel;
    [SerializeField] private Text _currentGroupMatchNumber;

    [SerializeField] private TeamInLeageTableView[] _teamsInGroup = new TeamInLeageTableView[CupParameters.TeamsInGroup];

    public TeamInLeageTableView[] TeamsInGroup
    {
        get { return _teamsInGroup; }
    }

    public Text CurrentGroupMatchNumber
    {
        get { return _currentGroupMatchNumber; }
    }

    public Text GroupLabel
    {
        get { return _groupLabel; }
    }
}
