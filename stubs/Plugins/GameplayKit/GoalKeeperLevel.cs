// Stands in for the outside gameplay kit's GoalKeeperLevel: the AI goalkeeper's skill level, from
// 0 up to the maximum; GoalKeeper guesses the shot's side more often the higher it is.
using UnityEngine;

public class GoalKeeperLevel : MonoBehaviour
{
    public static GoalKeeperLevel share;

    [SerializeField] private int _maxLevel = 24;

    private int _level;

    private void Awake()
    {
        share = this;
    }

    public int getMaxLevel()
    {
        return _maxLevel;
    }

    public int getLevel()
    {
        return _level;
    }

    public void setLevel(int level)
    {
        _level = Mathf.Clamp(level, 0, _maxLevel);
    }
}
