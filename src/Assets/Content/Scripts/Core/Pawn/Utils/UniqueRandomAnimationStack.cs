/*
 * Returns animation indexes in random order without repeating, until each index from 0 to
 * animationsCount-1 has been used once; then it starts a new cycle. It works by removing each
 * drawn index from a list and refilling the list once it is empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Content.Scripts.Core.Pawn.Utils
{
    public class UniqueRandomAnimationStack
    {
        private readonly int _animationsCount;

        private readonly List<int> _animationIndexes;
        private int _randomAnimationIndex;
        private int _uniqueRandomAnimationIndex;

        public UniqueRandomAnimationStack(int animationsCount)
        {
            _animationsCount = animationsCount;
            _animationIndexes = new List<int>();

            FillAnimationIndexesList();
        }

        /// <summary>
        /// With a count of 3, the list starts as [0,1,2]. Drawing position 1 returns 1 and leaves
        /// [0,2]. After three calls all three indexes have come out, and the fourth call refills
        /// the list. The last index of one cycle can match the first of the next.
        /// </summary>
        public int GetAnimationIndex()
        {
            CalculateAnimationIndex();

            RemoveCurrentAnimationIndex();

            return _uniqueRandomAnimationIndex;
        }

        private void CalculateAnimationIndex()
        {
            // The refill happens before drawing, so animationsCount must be at least 1, or the
            // list stays empty and the lookup has nothing to return.
            if (_animationIndexes.Count == 0)
            {
                FillAnimationIndexesList();
            }

            _randomAnimationIndex = GetRandomNumberInRange();

            _uniqueRandomAnimationIndex = _animationIndexes[_randomAnimationIndex];
        }

        private void RemoveCurrentAnimationIndex()
        {
            _animationIndexes.RemoveAt(_randomAnimationIndex);
        }

        private void FillAnimationIndexesList()
        {
            for (var i = 0; i < _animationsCount; i++)
            {
                _animationIndexes.Add(i);
            }
        }

        /// <summary>
        /// Unity's integer Random.Range excludes its maximum, so the result is always a valid
        /// position in the list.
        /// </summary>
        private int GetRandomNumberInRange()
        {
            return Random.Range(0, _animationIndexes.Count);
        }
    }
}
