/*
 * Builds a round-robin group where each team meets each other team once, in the order the teams
 * array holds them, and labels the group with a randomly picked letter from A to H. Sorting
 * reorders the shared teams array in place, while the matches keep their own team references and
 * are unaffected.
 */
using System;
using UnityEngine;

[Serializable]
public class Group<T> where T : TeamModel
{
    private readonly char[] _groupChars = new[] { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H' };

    private readonly Match<T>[] _matches;
    private readonly T[] _teams;

    public Group(T[] teams, int teamsInGroup)
    {
        // Teams must be stored before matches are generated, because the generator reads _teams by
        // index.
        _teams = teams;
        _matches = GetGeneratedMatches(teamsInGroup);

        GroupChar = _groupChars[UnityEngine.Random.Range(0, _groupChars.Length)];
    }

    public T[] Teams
    {
        get { return _teams; }
    }

    public Match<T>[] Matches
    {
        get { return _matches; }
    }

    public char GroupChar { get; private set; }

    public Match<T>[] GetGeneratedMatches(int teamsInGroup)
    {
        var matches = new Match<T>[GetNumberOfMatchesInGroup(teamsInGroup)];
        var matchesCounter = 0;

        for (var i = 0; i < teamsInGroup; i++)
        {
            for (var j = i + 1; j < teamsInGroup; j++)
            {
                matches[matchesCounter++] = new Match<T>(_teams[i], _teams[j]);
            }
        }
        return matches;
    }

    public void Sort()
    {
        Array.Sort(Teams);
    }

    public Group<T> GetSortedInstance()
    {
        Sort();
        return this;
    }

    /// <summary>
    /// n!/(n-2)!/2! equals n(n-1)/2; for 4 teams, 24/2/2 gives 6 matches, which the nested pair
    /// loop fills exactly.
    /// </summary>
    private long GetNumberOfMatchesInGroup(int teamsInGroup)
    {
        return MathUtility.Factorial(teamsInGroup)
               / MathUtility.Factorial(teamsInGroup - 2) / MathUtility.Factorial(2);
    }
}
