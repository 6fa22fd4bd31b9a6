/*
 * Shows server download progress and a looping fill animation until the server provider reports it
 * has finished initializing, then switches to the login screen. Initialize subscribes to two
 * EventsHolder events and starts the animation coroutine. Each download status event updates a
 * fill bar and an "n/m" text line. The completion event calls Close, which stops the coroutine,
 * unsubscribes both handlers and changes screens, so Initialize must run before any of these
 * events fire.
 */
using System.Collections;
using System.Text;
using Assets.Content.Scripts.System;
using Assets.Content.Scripts.System.ServerProvider;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.LoadingScreen
{
    public class LoadingScreen : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;


        [Space]
        [SerializeField]
        private Image _progressBarHolder;

        [SerializeField]
        private Text _progressLineHolder;

        [Header("BallBar Options")]
        [SerializeField]
        private Image _circleBarIcon;
        [SerializeField]
        private float _fillingStep = 0.05f;
        [SerializeField]
        private float _fillingDelay = 0.1f;

        private readonly StringBuilder progressLineContent = new StringBuilder();
        /// <summary>
        /// The maximum progress value for each DownloadStatus.Indicator, looked up by the enum's
        /// integer value, so an indicator whose value is five or more would throw
        /// IndexOutOfRangeException.
        /// </summary>
        private readonly int[] _downloadStatusArgumentMaxValues = { 2, 1, 2, 2, 2 };

        private Coroutine _fillingCoroutine;

        public void Initialize()
        {
            SignEvents();

            StartFillingCircleBar();
        }

        public void Close()
        {
            StopFillingCircleBar();
            UnSignEvents();

            _uiController.CloseScreen();
            _uiController.ShowScreen(ScreenType.LoginScreen);
        }

        private void SignEvents()
        {
            // Close is the handler itself, so the completion event both tears the screen down and
            // moves on to the login screen.
            Singleton<EventsHolder>.Instance.ServerProviderInitializeCompliteEvent += Close;
            Singleton<EventsHolder>.Instance.ServerDownloadStatusEvent += UpdateStatus;
        }

        private void UnSignEvents()
        {
            Singleton<EventsHolder>.Instance.ServerDownloadStatusEvent -= UpdateStatus;
            Singleton<EventsHolder>.Instance.ServerProviderInitializeCompliteEvent -= Close;
        }

        private void UpdateStatus(DownloadStatus downloadStatus)
        {
            var currentValue = downloadStatus.Index;
            // For example, Index 1 with an indicator whose value is 0 gives a total of 2, so the
            // bar fills to 0.5 and the text reads "1/2".
            var totalValue = _downloadStatusArgumentMaxValues[(int)downloadStatus.Indicator];

            UpdateProgressBar(currentValue, totalValue);
            UpdateProgressLine(currentValue, totalValue);
        }

        private void UpdateProgressBar(int currentValue, int totalValue)
        {
            // Multiplying by 1.0f forces float division; with integer division every partial value
            // such as 1/2 would show as an empty bar.
            _progressBarHolder.fillAmount = (currentValue / (totalValue * 1.0f));
        }

        private void UpdateProgressLine(int currentValue, int totalValue)
        {
            // The same builder is cleared and refilled on each update instead of allocating a new
            // one.
            progressLineContent.Remove(0, progressLineContent.Length);
            progressLineContent.Append(currentValue.ToString());
            progressLineContent.Append("/");
            progressLineContent.Append(totalValue.ToString());

            _progressLineHolder.text = progressLineContent.ToString();
        }

        private void StartFillingCircleBar()
        {
            _fillingCoroutine = StartCoroutine(FillBarBallCoroutine());
        }

        private void StopFillingCircleBar()
        {
            // The null check lets Close run even if the coroutine was never started or was already
            // stopped.
            if (_fillingCoroutine != null)
            {
                StopCoroutine(_fillingCoroutine);
                _fillingCoroutine = null;
            }
        }

        private IEnumerator FillBarBallCoroutine()
        {
            _circleBarIcon.fillAmount = 0.1f;
            while (true)
            {
                // The fill starts at 0.1 and grows by _fillingStep each tick; with a step of 0.05
                // it reaches at least 1 after about 18 ticks, then drops to 0 and fills again,
                // looping until StopCoroutine ends it.
                _circleBarIcon.fillAmount = (_circleBarIcon.fillAmount < 1.0f) ? _circleBarIcon.fillAmount + _fillingStep : 0f;

                yield return new WaitForSeconds(_fillingDelay);
            }
        }
    }
}
