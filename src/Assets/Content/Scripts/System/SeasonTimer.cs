/*
 * Turns the season's end time into seconds, then counts them down each frame. Each frame it splits
 * the remaining time, rounded up to whole minutes, into the days, hours and minutes of
 * SeasonEndTime. At zero it stops and asks the server provider to reload.
 * ReloadSeasonFinalDataEvent then calls StartCount again with the new end time.
 */
using UnityEngine;

namespace Assets.Content.Scripts.System
{
    /// <summary>
    /// Counts the current season's remaining time down in DataBaseHolder.SeasonEndTime (days, hours,
    /// minutes); at zero the server provider reloads the season data, whose end time starts a new count.
    /// </summary>
    public class SeasonTimer : MonoBehaviour
    {
        private float _secondsLeft;
        private bool _isCounting;

        public void Initialize()
        {
            DontDestroyOnLoad(gameObject);
            // Unsubscribing first stops a second Initialize from hooking StartCount twice.
            EventsHolder.Instance.ReloadSeasonFinalDataEvent -= StartCount;
            EventsHolder.Instance.ReloadSeasonFinalDataEvent += StartCount;
            StartCount();
        }

        private void StartCount()
        {
            var seasonEndTime = ApplicationController.Instance.DataBaseHolder.SeasonEndTime;
            // For example, 1 day, 2 h and 30 min gives ((24 + 2) * 60 + 30) * 60 = 95400 s.
            _secondsLeft = ((seasonEndTime.Days * 24 + seasonEndTime.Hours) * 60 + seasonEndTime.Minutes) * 60f;
            // A zero or negative end time leaves the timer idle, so no reload is requested.
            _isCounting = _secondsLeft > 0;
            Debug.Log(string.Format("[{0}][StartCount]Season ends in {1} s", GetType().Name, _secondsLeft));
        }

        private void Update()
        {
            if (!_isCounting)
            {
                return;
            }
            _secondsLeft = global::System.Math.Max(0, _secondsLeft - Time.deltaTime);
            // Rounding up keeps a minute on show until it has fully passed: 59.5 s left shows as 1
            // minute.
            var minutesLeft = (int)global::System.Math.Ceiling(_secondsLeft / 60);
            var seasonEndTime = ApplicationController.Instance.DataBaseHolder.SeasonEndTime;
            // For example, 1590 minutes splits into 1 day (1590 / 1440), 2 h (26 % 24) and 30 min
            // (1590 % 60).
            seasonEndTime.Days = minutesLeft / (24 * 60);
            seasonEndTime.Hours = minutesLeft / 60 % 24;
            seasonEndTime.Minutes = minutesLeft % 60;
            if (_secondsLeft <= 0)
            {
                // Counting stops before the reload is requested, so later frames cannot request it
                // again.
                _isCounting = false;
                ApplicationController.Instance.ServerProvider.ReloadSeasonFinalData();
            }
        }
    }
}
