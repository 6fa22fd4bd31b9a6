/*
 * Groups the cup screen's title text with its match, group and play-off views, so callers reach
 * every panel of the cup through one serialized object and set the title directly.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

[Serializable]
public class CupView
{
    [SerializeField] private Text _titleHolder;

    [SerializeField] private MatchView _currentMatchView;
    [SerializeField] private GroupView _groupView;
    [SerializeField] private PlayOffView _playOffView;

    public MatchView Match
    {
        get { return _currentMatchView; }
    }

    public GroupView Group
    {
        get { return _groupView; }
    }

    public PlayOffView PlayOff
    {
        get { return _playOffView; }
    }

    public void SetCupTitle(String title)
    {
        _titleHolder.text = title;
    }
}
