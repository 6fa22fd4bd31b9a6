/*
 * Pairs play-off teams into matches at construction: consecutive teams meet, so with 16 teams [0]
 * plays [1], [2] plays [3], and so on for 8 matches. In random mode, Shuffle on a new
 * System.Random orders the teams first.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayOffStage<T> where T : TeamModel
{
    private readonly T[] _teams;
    private readonly bool _generateRandomMatches;

    public PlayOffStage(T[] teams, bool useRandomMode)
    {
        _teams = teams;
        _generateRandomMatches = useRandomMode;
        Matches = GetGeneratedMatches();
    }

    public Match<T>[] Matches { get; set; }

    private Match<T>[] GetGeneratedMatches()
    {
        return CreateMatches(_generateRandomMatches ? GetShuffledTeams() : _teams);
    }

    private static Match<T>[] CreateMatches(IList<T> teams)
    {
        // With an odd team count the last team gets no match, because integer division drops it.
        var matches = new Match<T>[teams.Count / 2];

        for (var i = 0; i < teams.Count / 2; i++)
        {
            matches[i] = new Match<T>(teams[i * 2], teams[i * 2 + 1]);
        }

        return matches;
    }

    private T[] GetShuffledTeams()
    {
        return new Random().Shuffle(_teams);
    }
}
