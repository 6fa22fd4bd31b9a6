/*
 * Shows which page of a horizontal ScrollRect is in view by filling one of several step markers.
 * Initialize creates the markers once, fills the right one, and listens to the scroll position.
 * Each scroll change recomputes the current step, refreshes all markers and raises OnStepChanged.
 * Deactivate removes every listener from the ScrollRect's change event, including any added by
 * other code.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Common.ScrollBarIndicator
{
    public class ScrollBarIndicator : MonoBehaviour
    {
        private float ScrollValue
        {
            get { return _scrollRect.horizontalNormalizedPosition; }
        }

        /// <summary>
        /// This works out to position × step count, rounded down. With 4 steps, a position of 0.6
        /// gives 2.4, which becomes step 2. A position of exactly 1 would give 4, which is past the
        /// end, so it is reduced to 3.
        /// </summary>
        private int CurrentIndicator
        {
            get
            {
                var tempIndicator = (int)(10f * ScrollValue / (10f / _scrollBarSteps.Length));

                if (ScrollValue >= 1)
                    tempIndicator -= 1;

                return tempIndicator;
            }
        }

        [Header("ScrollRect component of a scroll")]
        [SerializeField] private ScrollRect _scrollRect;

        [Space]
        [SerializeField] private Transform _scrollBarStepsParrent;
        [Space]
        [SerializeField] private ScrollBarStep _scrollBarStepPrefab;

        private ScrollBarStep[] _scrollBarSteps;
        private bool _isInitialized;

        public event Action<int> OnStepChanged;

        /// <summary>
        /// Markers are created only on the first call, so a different stepsCount on a later call is
        /// ignored. Every call adds another scroll listener, so pair each call with Deactivate.
        /// </summary>
        public void Initialize(int stepsCount)
        {
            if (!_isInitialized)
            {
                InitializeScrollBarStepsArray(stepsCount);
                InstantiateScrollBarSteps(stepsCount);

                _isInitialized = true;
            }

            UpdateIndicators();

            SignScrollEvents();
        }

        public void Deactivate()
        {
            _scrollRect.onValueChanged.RemoveAllListeners();
        }

        private void SignScrollEvents()
        {
            _scrollRect.onValueChanged.AddListener((a) => { UpdateIndicators(); });
        }

        /// <summary>
        /// OnStepChanged fires on every scroll change, even when the current step has not changed.
        /// </summary>
        private void UpdateIndicators()
        {
            for (int i = 0; i < _scrollBarSteps.Length; i++)
            {
                if (i == CurrentIndicator)
                {
                    SetIndicatorState(CurrentIndicator, true);
                    if (OnStepChanged != null)
                    {
                        OnStepChanged(CurrentIndicator);
                    }
                }
                else
                {
                    SetIndicatorState(i, false);
                }
            }
        }

        private void SetIndicatorState(int stepNumber, bool state)
        {
            _scrollBarSteps[stepNumber].SetFillState(state);
        }

        private void InstantiateScrollBarSteps(int count)
        {
            for (int i = 0; i < count; i++)
            {
                _scrollBarSteps[i] =
                    ObjectCreator<ScrollBarStep>.
                    CreateObjectWithComponent(_scrollBarStepPrefab, _scrollBarStepsParrent);
            }
            // A single marker is hidden, since one page needs no indicator.
            if (_scrollBarSteps.Length == 1)
            {
                _scrollBarSteps[0].gameObject.SetActive(false);
            }
        }

        private void InitializeScrollBarStepsArray(int length)
        {
            _scrollBarSteps = new ScrollBarStep[length];
        }
    }
}
