/*
 * Drives the post-match result screen: Initialize picks a title and a conclusion line from the
 * serialized strings according to the user's result and the stage, then shows the screen, and
 * Deactivate hides it again. The other members expose the team, score, statistics and reward
 * widgets for other code to fill. Highlighting marks one team name by colour and font size taken
 * from OldUIController.Instance, so that instance must exist whenever Highlight or UnHighlight
 * runs.
 */
using System;
using Assets.Content.Scripts.Core.UI.Common;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class InMatchResultView : IHighlightable
{
 [Header("ResultScreen")] 
    [SerializeField] private GameObject _resultScreen;
    [SerializeField] private Text _resultTitle;
    [SerializeField] private Text _resultConclusion;
 
    [Header("Teams Stats")] 
    [SerializeField] private Image _userTeamIcon;
    [SerializeField] private Image _aiTeamIcon;
 
    [SerializeField] private Text _userTeamName;
    [SerializeField] private Text _aiTeamName;
  
    [SerializeField] private Text _userTeamScore;
    [SerializeField] private Text _aiTeamScore; 

    [Header("Match Statistics")]
    [SerializeField] private Text _homeShotsHolder;
    [SerializeField] private Text _guestShotsHolder;
    [SerializeField] private Text _homeMissesHolder;
    [SerializeField] private Text _guestMissesHolder;
    [SerializeField] private Text _homeAccuracyHolder;
    [SerializeField] private Text _guestAccuracyHolder;

    [Header("Reward")]
    [SerializeField] private Text _rewardValueHolder;
    [SerializeField] private RatingBarView _ratingBarView;
    
    /// <summary>
    /// The title and conclusion strings below are only initializer defaults; values saved in the
    /// Inspector replace them.
    /// </summary>
    [Header("Result Title")] 
    [SerializeField] private string _winTitle = "YOU WON";
    [SerializeField] private string _loseTitle = "YOU LOSE";
    [SerializeField] private string _drawTitle = "DRAW";
    
    [Header("Result conclusion")] 
    [SerializeField] private string _groupStageWinConclusion = "+3 POINTS";
    [SerializeField] private string _groupStageLoseConclusion = "0 POINTS";
    [SerializeField] private string _groupStageDrawConclusion = "1 POINT";
    [SerializeField] private string _playOffStageWinConclusion = "YOU GO TO THE NEXT STAGE";
    [SerializeField] private string _playOffStageLoseConclusion = "YOU ARE KICKED OF";

    public Image UserTeamIcon
    {
        get { return _userTeamIcon; }
    }

    public Image AITeamIcon
    {
        get { return _aiTeamIcon; }
    }

    public Text UserTeamName
    {
        get { return _userTeamName; }
    }

    public Text AITeamName
    {
        get { return _aiTeamName; }
    }

    public Text UserGoalsCount
    {
        get { return _userTeamScore; }
    }

    public Text AIGoalsCount
    {
        get { return _aiTeamScore; }
    }

    public Text HomeShotsHolder
    {
        get { return _homeShotsHolder; }
    }

    public Text GuestShotsHolder
    {
        get { return _guestShotsHolder; }
    }

    public Text HomeMissesHolder
    {
        get { return _homeMissesHolder; }
    }

    public Text GuestMissesHolder
    {
        get { return _guestMissesHolder; }
    }

    public Text HomeAccuracyHolder
    {
        get { return _homeAccuracyHolder; }
    }

    public Text GuestAccuracyHolder
    {
        get { return _guestAccuracyHolder; }
    }

    public Text RewardValueHolder
    {
        get { return _rewardValueHolder; }
    }

    public RatingBarView RatingBarView
    {
        get { return _ratingBarView; }
    }

    /// <summary>
    /// The title is set before the conclusion and the screen is activated last, so it appears with
    /// both texts in place; an undefined result value throws before the screen is shown.
    /// </summary>
    public void Initialize(MatchResult matchResult, bool inPlayOff)
    {
        SetResultTitle(matchResult);
        SetResultConclusion(matchResult, inPlayOff);
        Activate();
    }

    private void Activate()
    {
        _resultScreen.SetActive(true);
    }

    /// <summary>
    /// Only hides the screen; the texts stay as they were, so the next Initialize overwrites them
    /// except where a case leaves a text unchanged.
    /// </summary>
    public void Deactivate()
    {
        _resultScreen.SetActive(false);
    }

    private void SetResultTitle(MatchResult matchResult)
    {
        switch (matchResult)
        {
            case MatchResult.Won:
                _resultTitle.text = _winTitle;
                break;
            case MatchResult.Lose:
                _resultTitle.text = _loseTitle;
                break;
            case MatchResult.Draw:
                _resultTitle.text = _drawTitle;
                break;
            // None leaves the title holding whatever text it had from the previous result.
            case MatchResult.None:
                break;
            default:
                throw new ArgumentOutOfRangeException("matchResult", matchResult, null);
        }
    }

    private void SetResultConclusion(MatchResult matchResult, bool inPlayOff)
    {
        // Group and play-off rounds word the same result differently, so inPlayOff only picks
        // which set of strings is used.
        if (!inPlayOff)
        {
            SetGroupStageConclusion(matchResult);
        }
        else
        {
            SetPlayOffConclusion(matchResult);
        }
    }

    private void SetGroupStageConclusion(MatchResult matchResult)
    {
        switch (matchResult)
        {
            case MatchResult.Won:
                _resultConclusion.text = _groupStageWinConclusion;
                break;
            case MatchResult.Lose:
                _resultConclusion.text = _groupStageLoseConclusion;
                break;
            case MatchResult.Draw:
                _resultConclusion.text = _groupStageDrawConclusion;
                break;
            case MatchResult.None:
                break;
            default:
                throw new ArgumentOutOfRangeException("matchResult", matchResult, null);
        }
    }

    private void SetPlayOffConclusion(MatchResult matchResult)
    {
        switch (matchResult)
        {
            case MatchResult.Won:
                _resultConclusion.text = _playOffStageWinConclusion;
                break;
            case MatchResult.Lose:
                _resultConclusion.text = _playOffStageLoseConclusion;
                break;
            // A play-off round has no draw line, so Draw, like None, keeps the previous conclusion
            // text.
            case MatchResult.Draw:
                break;
            case MatchResult.None:
                break;
            default:
                throw new ArgumentOutOfRangeException("matchResult", matchResult, null);
        }
    }

    /// <summary>
    /// The font grows by HighlightFontSizeDelta here and shrinks by the same amount in
    /// UnHighlightField, so each highlight must be paired with one un-highlight; for size 30 and
    /// delta 4 the text goes to 34 and back to 30, while two highlights in a row would leave it at
    /// 38.
    /// </summary>
    private void HighlightField(Text field)
    {
        field.color = OldUIController.Instance.HighlightColor;
        field.fontSize += OldUIController.Instance.HighlightFontSizeDelta;
    }

    private void UnHighlightField(Text field)
    {
        field.color = OldUIController.Instance.DefaultColor;
        field.fontSize -= OldUIController.Instance.HighlightFontSizeDelta;
    }

    /// <summary>
    /// Index 0 selects the user team's name; any other index, not just 1, selects the AI team's
    /// name.
    /// </summary>
    public void Highlight(int index)
    {
        if (index == 0)
            HighlightField(_userTeamName);
        else
            HighlightField(_aiTeamName);
    }

    public void UnHighlight(int index)
    {
        if (index == 0)
            UnHighlightField(_userTeamName);
        else
            UnHighlightField(_aiTeamName);
    }
}
