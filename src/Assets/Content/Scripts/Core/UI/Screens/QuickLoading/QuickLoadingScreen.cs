/*
 * Shows a looping radial fill bar while hiding the configured objects, and closes once the shared
 * events holder raises its server data update event. Initialize subscribes to the event, hides the
 * objects, starts the fill coroutine and marks the screen opened. Close undoes these steps: it
 * stops the coroutine, reactivates the objects and unsubscribes, then asks the UI controller to
 * close and clears the flag. An Initialize call made while the screen is open closes it instead of
 * opening it again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.QuickLoading
{
    public class QuickLoadingScreen : MonoBehaviour, IScreen
    {

        [SerializeField]
        private float _fillingStep = 0.2f;
        [SerializeField]
        private float _fillingDelay = 0.1f;
        [SerializeField]
        private UIController _uiController;
        [Header("BallBar Options")]
        [SerializeField]
        private Image _circleBarIcon;
        /// <summary>
        /// Close reactivates every entry, even ones that were inactive before loading began.
        /// </summary>
        [SerializeField]
        private GameObject[] _hiddenWhenLoadingGameObjects;

        /// <summary>
        /// Guards against a second subscription and a second coroutine when Initialize runs while
        /// open.
        /// </summary>
        private bool _isOpened;

        private Coroutine _fillingCoroutine;

        public void Initialize()
        {
            // A repeated Initialize acts as a toggle and closes the screen without reopening it.
            if (_isOpened)
            {
                Close();
                return;
            }

            SignEvents();

            HideGameObjects();

            StartFillingCircleBar();

            _isOpened = true;
        }

        public void Close()
        {
            // The coroutine stops first, so the bar no longer updates once the objects are shown
            // again.
            StopFillingCircleBar();

            ShowGameObjects();

            // Removing a handler that was never added is a no-op for C# events, so Close may run
            // before Initialize.
            UnSignEvents();

            _uiController.CloseScreen();

            _isOpened = false;
        }

        private void OnUpdateServerData(System.ServerProvider.ServerDataUpdateStatus updateStatus)
        {
            // The status is ignored, so any update result ends the loading screen.
            Close();
        }

        private void HideGameObjects()
        {
            for (int i = 0; i < _hiddenWhenLoadingGameObjects.Length; i++)
            {
                _hiddenWhenLoadingGameObjects[i].SetActive(false);
            }
        }

        private void ShowGameObjects()
        {
            for (int i = 0; i < _hiddenWhenLoadingGameObjects.Length; i++)
            {
                _hiddenWhenLoadingGameObjects[i].SetActive(true);
            }
        }

        private void SignEvents()
        {
            System.Singleton<System.EventsHolder>.Instance.UpdateServerDataEvent += OnUpdateServerData;
        }

        private void UnSignEvents()
        {
            System.Singleton<System.EventsHolder>.Instance.UpdateServerDataEvent -= OnUpdateServerData;
        }

        private void StartFillingCircleBar()
        {
            // The handle is kept so StopFillingCircleBar can cancel this specific coroutine.
            _fillingCoroutine = StartCoroutine(FillBarBallCoroutine());
        }

        private void StopFillingCircleBar()
        {
            if (_fillingCoroutine != null)
            {
                StopCoroutine(_fillingCoroutine);
                _fillingCoroutine = null;
            }
        }

        private IEnumerator FillBarBallCoroutine()
        {
            // Each start resets the bar to 0.1, so a reopened screen does not continue from the
            // last fill.
            _circleBarIcon.fillAmount = 0.1f;

            while (true)
            {
                // Each tick adds _fillingStep; with the defaults 0.2 and 0.1 s one loop takes about
                // half a second. At 1 it wraps to 0.
                _circleBarIcon.fillAmount = _circleBarIcon.fillAmount < 1.0f ? _circleBarIcon.fillAmount + _fillingStep : 0.0f;
                yield return new WaitForSeconds(_fillingDelay);
            }
        }
    }
}
