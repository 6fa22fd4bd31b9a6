/*
 * Friendly-match CompetitionFeatures; the second constructor hands existing features to the base
 * constructor.
 */
using System;

[Serializable]
public class FriendlyMatchFeatures : CompetitionFeatures
{
    public FriendlyMatchFeatures()
    {
        
    }

    public FriendlyMatchFeatures(CompetitionFeatures competitionFeatures) : base(competitionFeatures)
    {
        
    }
}
