/*
 * Turns a team's difficulty into integer AI levels for the goalkeeper, the shot curve and the
 * shot. All three go through CalculateFactor and differ only in the random cap. The goalkeeper cap
 * uses a maximum read once when the class is first used, while the curve and shot caps read
 * MatchLogic.Instance on every call.
 */
using UnityEngine;

public static class MatchDifficulty
{
    private static int _numberOfMultipliers = 4;

    private static int _maxGoalKeeperLevel = GoalKeeperLevel.share.getMaxLevel();

    private static int _maxTeamLevel = Team.MaxLevel;

    private static int AiGoalKeeperLevelFactorMaxValue
    {
        // This is integer division, so a maximum of 50 over a team maximum of 10 times 4 gives 1.
        get { return _maxGoalKeeperLevel / (_maxTeamLevel * _numberOfMultipliers); }
    }

    private static int AiCurveLevelFactorMaxValue
    {
        get { return MatchLogic.Instance.MaxAICurveLevel / (_maxTeamLevel * _numberOfMultipliers);  }
    }

    private static int AiShotLevelFactorMaxValue
    {
        get { return MatchLogic.Instance.MaxAIShotLevel / (_maxTeamLevel * _numberOfMultipliers); }
    }

    public static int GetGoalkeeperAIDifficultyLevel(int teamDifficulty, float teamDifficultyFactor,float halfLevelMaximum)
    {
        return CalculateFactor(AiGoalKeeperLevelFactorMaxValue, teamDifficulty, teamDifficultyFactor, halfLevelMaximum);
    }
    
    public static int GetAIShotCurveDifficultyLevel(int teamDifficulty, float teamDifficultyFactor, float halfLevelMaximum)
    {
        return CalculateFactor(AiCurveLevelFactorMaxValue, teamDifficulty, teamDifficultyFactor, halfLevelMaximum);
    }

    public static int GetAIShotDifficultyLevel(int teamDifficulty, float teamDifficultyFactor, float halfLevelMaximum)
    {
        return CalculateFactor(AiShotLevelFactorMaxValue, teamDifficulty, teamDifficultyFactor, halfLevelMaximum);
    }

    private static int CalculateFactor(int factorMaxValue, int teamDifficulty, float teamDifficultyFactor, float halfLevelMaximum)
    {
        // Random.Range(1, 4) yields 1, 2 or 3, so a factor below 2.5 grows by 1 one time in three;
        // for example, 2.2 may become 3.2.
        float teamDifficultyFactorLocal = teamDifficultyFactor < 2.5f ? RandomizeValue(teamDifficultyFactor , 1f) : teamDifficultyFactor;
        // Values above 0.4 drop by 0.4 one time in three, so 0.5 may become 0.1.
        float halfLevelMaximumLocal = halfLevelMaximum > 0.4f ? RandomizeValue(halfLevelMaximum, -0.4f) : halfLevelMaximum;

        // A difficulty of 0 or less uses the half-level value as it is; otherwise the difficulty
        // is divided by the factor, so 6 with a factor of 3 gives 2.
        float localTeamDifficult = teamDifficulty > 0 ? teamDifficulty / teamDifficultyFactorLocal : halfLevelMaximumLocal;

        // With value L and cap M, the total lies between 4L and 4L(1 + M) before the cast
        // truncates it; L = 2 and M = 0 give exactly 8.
        float resultDifficulty = _numberOfMultipliers * localTeamDifficult + localTeamDifficult * Random.Range(0.0f, factorMaxValue) +
                localTeamDifficult * Random.Range(0.0f, factorMaxValue) + localTeamDifficult * Random.Range(0.0f, factorMaxValue) +
                localTeamDifficult * Random.Range(0.0f, factorMaxValue);

        return (int)resultDifficulty;
    }

    private static float RandomizeValue(float value, float delta)
    {
        int randomNumber = Random.Range(1, 4); //[1; 3]
        if (randomNumber == 2)
        {
            value += delta;
        }

        return value;
    }
}
