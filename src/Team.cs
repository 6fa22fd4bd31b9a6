/*
 * Wraps a TeamModel in a scene component, and both ordering and equality go through the model, so
 * two Team components holding the same model are equal and share a hash code. ResetData zeroes the
 * model's match statistics and its group.
 */
using System;
using UnityEngine;

public class Team : MonoBehaviour, IComparable<Team>
{
    [SerializeField] private TeamModel _model;

    public static readonly int MaxLevel = 3;

    public TeamModel Model
    {
        get { return _model; }
    }

    /// <summary>
    /// other must not be null, since its Model is read without a check.
    /// </summary>
    public int CompareTo(Team other)
    {
        return Model.CompareTo(other.Model);
    }

    public override bool Equals(object o)
    {
        if (o == null)
        {
            return false;
        }

        var other = o as Team;

        if (other == null)
        {
            return false;
        }
        return _model == other.Model;
    }

    public override int GetHashCode()
    {
        // From the model alone, as Equals compares, so two equal teams give the same hash.
        return _model != null ? _model.GetHashCode() : 0;
    }

    public void ResetData()
    {
        Model.Matches = 0;
        Model.Points = 0;
        Model.Won = 0;
        Model.Lose = 0;
        Model.Draw = 0;
        Model.Group = 0;
    }
}
