/*
 * Holds the play-off screen's stage label and one array of match rows per round, from the first
 * stage to the final, so round code picks the array for its stage and fills each MatchView in it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class PlayOffView : MonoBehaviour
{
    [SerializeField] private Text _currentStageHolder;

    [Space]
    [SerializeField] private MatchView[] _firstPlayOffStageMatchViews;

    [SerializeField] private MatchView[] _secondPlayOffStageMatchViews;
    [SerializeField] private MatchView[] _quaterFinalMatchViews;
    [SerializeField] private MatchView[] _finalMatchView;

    public MatchView[] FirstPlayOffStageMatchViews
    {
        get { return _firstPlayOffStageMatchViews; }
    }

    public MatchView[] SecondPlayOffStageMatchViews
    {
        get { return _secondPlayOffStageMatchViews; }
    }

    public MatchView[] QuaterFinalMatchViews
    {
        get { return _quaterFinalMatchViews; }
    }

    public MatchView[] FinalMatchView
    {
        get { return _finalMatchView; }
    }

    /// <summary>
    /// Sets the stage label to the given text without formatting.
    /// </summary>
    public void SetCurrentStageInfo(string currentStage)
    {
        _currentStageHolder.text = currentStage;
    }
}
