/*
 * A serializable wrapper that writes an integer rating as plain text into an inspector-assigned
 * label.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Common
{
    [Serializable]
    public class RatingBarView
    {
        [SerializeField] private Text _ratingValueHolder;

        public void SetRatingValue(int value)
        {
            _ratingValueHolder.text = value.ToString();
        }
    }
}
