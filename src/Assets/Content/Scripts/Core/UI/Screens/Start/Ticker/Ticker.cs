/*
 * Recycles a fixed set of scrolling text panels. Once started, a coroutine checks every 0.3
 * seconds whether any panel's anchored x is left of _leftContentViewUpdatePoint. If so, it raises
 * OnUpdateTickerContentView once for that check, and the subscriber answers through
 * UpdateContentInfoWithStep. That method refills the panels in turn, round robin, starting with
 * panel 0. Deactivate stops the polling.
 */
using System;
using System.Collections;
using UnityEngine;


namespace Assets.Content.Scripts.Core.UI.Screens.Start.Ticker
{
    public class Ticker : MonoBehaviour
    {
        [SerializeField]
        private TickerContentView[] _tickerContentViews;

        /// <summary>
        /// Anchored x below which a panel counts as having scrolled out of view.
        /// </summary>
        [SerializeField]
        private float _leftContentViewUpdatePoint = -1200f;

        /// <summary>
        /// Next panel to refill; it wraps, so with 4 panels the order runs 0, 1, 2, 3, 0.
        /// </summary>
        private int _currentStep;

        private Coroutine _contentViewStatusChecker;


        public event Action OnUpdateTickerContentView;

        public int TickerDataCount
        {
            get
            {
                return _tickerContentViews.Length;
            }
        }


        public void Initialize()
        {
            RunContentViewStatusChecker();
        }

        public void Deactivate()
        {
            StopContentViewStatusChecker();
        }

        public void UpdateContentInfoWithStep(TickerContent tickerContent)
        {
            // Nothing here resets _currentStep when UpdateContentInfo refills all panels, so
            // stepping continues where it left off.
            _tickerContentViews[_currentStep].Initialize(tickerContent);
            _currentStep++;

            if (_currentStep > _tickerContentViews.Length - 1)
            {
                _currentStep = 0;
            }
        }

        public void UpdateContentInfo(TickerContent[] tickerContents)
        {
            // Fills panels from index 0 in order. More contents than panels would index past the
            // array.
            for (int i = 0; i < tickerContents.Length; i++)
            {
                _tickerContentViews[i].Initialize(tickerContents[i]);
            }
        }


        private void RunContentViewStatusChecker()
        {
            // Unity can't start a coroutine on an inactive object, so an inactive ticker never
            // polls.
            if (!gameObject.activeSelf)
            {
                return;
            }

            _contentViewStatusChecker = StartCoroutine(CheckContentViewStatusCoroutine());
        }

        private IEnumerator CheckContentViewStatusCoroutine()
        {
            while (true)
            {
                for (int i = 0; i < _tickerContentViews.Length; i++)
                {
                    // The break limits each check to one event, even when several panels are past
                    // the point at once.
                    if (_tickerContentViews[i].TickerContentViewTransform.anchoredPosition.x < _leftContentViewUpdatePoint && OnUpdateTickerContentView != null)
                    {
                        OnUpdateTickerContentView();
                        break;
                    }
                }

                yield return new WaitForSeconds(0.30f);
            }
        }

        private void StopContentViewStatusChecker()
        {
            if (_contentViewStatusChecker != null)
            {
                StopCoroutine(_contentViewStatusChecker);
                // Clearing the handle makes a repeated Deactivate do nothing.
                _contentViewStatusChecker = null;
            }
        }
    }
}
