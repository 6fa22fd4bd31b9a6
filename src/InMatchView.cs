/*
 * Shows the in-match scoreboard: two rows of shot images, one for the user's team and one for the
 * AI's, plus completed-shot markers that appear as each turn is played. ResetMatchStatistics
 * blanks both rows, and after that each SetUserStatistics or SetAIStatistics call fills one slot
 * with an in-goal or missed sprite. Team names, icons, goal counters and the two canvases are
 * exposed for other code to set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class InMatchView 
{
    [SerializeField] private GameObject _controlCanvas;
    [SerializeField] private GameObject _menuCanvas;

    [SerializeField] private Image _userTeamIcon;
    [SerializeField] private Image _aiTeamIcon;
 
    [SerializeField] private Text _userTeamName;
    [SerializeField] private Text _aiTeamName;
  
    [SerializeField] private Image[] _userTeamShots; 
    [SerializeField] private Image[] _aiTeamShots;

    [SerializeField] private Image[] _userCompletedShots;
    [SerializeField] private Image[] _aiCompletedShots;
    
    [SerializeField] private Text _userGoalsCount;
    [SerializeField] private Text _aiGoalsCount;

   [SerializeField] private Sprite _shotInGoal;
   [SerializeField] private Sprite _shotMissed; 
   [SerializeField] private Sprite _shotAbsend; 

   public GameObject ControlCanvas
   {
       get { return _controlCanvas; }
   }

   public GameObject MenuCanvas
   {
       get { return _menuCanvas; }
   }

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
       get { return _userGoalsCount; }
   }

   public Text AIGoalsCount
   {
       get { return _aiGoalsCount; }
   }

   /// <summary>
   /// Needed before a new row starts, because SetShot only ever writes its own slot and never
   /// clears the others.
   /// </summary>
   public void ResetMatchStatistics()
    {
        ResetShots(_userTeamShots);
        ResetShots(_aiTeamShots);
        ResetCompletedShots(_userCompletedShots);
        ResetCompletedShots(_aiCompletedShots);
    }

    /// <summary>
    /// shotInfos holds one entry per slot of the row (turn modulo TurnsPerMatch), and true means the
    /// shot went in.
    /// </summary>
    public void SetUserStatistics(bool[] shotInfos, int turn)
    {
        SetShot(_userTeamShots, shotInfos, _userCompletedShots, turn);  
    }

    public void SetAIStatistics(bool[] shotInfos, int turn)
    {
        SetShot(_aiTeamShots, shotInfos, _aiCompletedShots, turn); 
    }

    /// <summary>
    /// Past the first row, turn - TurnsPerMatch * (turn / TurnsPerMatch) wraps the turn back onto
    /// the row; for example, with TurnsPerMatch of 5, turn 7 gives 7 - 5*1 = 2. All three lists
    /// need at least TurnsPerMatch entries, and a negative turn indexes out of range.
    /// </summary>
    private void SetShot(IList<Image> shotViews, IList<bool> shotInfos, IList<Image> completedShots,  int turn)
    {
        if (turn > MatchLogic.TurnsPerMatch - 1)
        {
            completedShots[turn - MatchLogic.TurnsPerMatch * (turn / MatchLogic.TurnsPerMatch)].gameObject.SetActive(true);
            shotViews[turn - MatchLogic.TurnsPerMatch * (turn / MatchLogic.TurnsPerMatch)].sprite = shotInfos[turn - MatchLogic.TurnsPerMatch *(turn / MatchLogic.TurnsPerMatch)] ? _shotInGoal : _shotMissed;
        }
        else
        {
            completedShots[turn].gameObject.SetActive(true);
            shotViews[turn].sprite = shotInfos[turn] ? _shotInGoal : _shotMissed;
        }
    }

    private void ResetShots(IList<Image> shotViews)
    {
        for (var i = 0; i < shotViews.Count; i++)
        {
            shotViews[i].sprite = _shotAbsend;
        }
    }
    
    private void ResetCompletedShots(IList<Image> shotViews)
    {
        for (var i = 0; i < shotViews.Count; i++)
        {
            shotViews[i].gameObject.SetActive(false);
        }
    }
}
