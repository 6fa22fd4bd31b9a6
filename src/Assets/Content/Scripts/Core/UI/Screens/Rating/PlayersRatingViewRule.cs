/*
 * Holds two integer counts for a players rating view, set either through the constructor or
 * serialized in the Unity inspector, and exposes both read-only. No check is made on them, so zero
 * or negative values are stored as given.
 */
using System;
using UnityEngine;

namespace Assets.Content.Scripts.Core.UI.Screens.Rating
{
    [Serializable]
    public class PlayersRatingViewRule
    {
        [SerializeField]
        private int _totalElementsNumber;
        [SerializeField]
        private int _highLowFromCurrentElementsNumber;

        /// <summary>
        /// Unity's serializer can also fill the fields without calling this constructor.
        /// </summary>
        public PlayersRatingViewRule(int totalElementsNumber, int highLowFromCurrentElementsNumber)
        {
            _totalElementsNumber = totalElementsNumber;
            _highLowFromCurrentElementsNumber = highLowFromCurrentElementsNumber;
        }

        public int TotalElementsNumber
        {
            get
            {
                return _totalElementsNumber;
            }
        }

        public int HighLowFromCurrentElementsNumber
        {
            get
            {
                return _highLowFromCurrentElementsNumber;
            }
        }
    }
}
