/*
 * Shows server download progress while the server provider initializes. Initialize subscribes to
 * the download-status and initialize-complete events and starts a looping fill animation on a
 * circle icon. Each status event sets the progress bar fraction and a "current/total" text, where
 * the total comes from a fixed table indexed by the status indicator. The completion event calls
 * Close, which stops the animation and unsubscribes both handlers without calling the UI
 * controller.
 */
using System.Collections;
using System.Text;
using Assets.Content.Scripts.System;
using Assets.Content.Scripts.System.ServerProvider;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.Loading
{
    public class LoadingScreen : MonoBehaviour,IScreen
    {
        [SerializeField] private UIController _uiController;
        [Space]
        [SerializeField] private Image _progressBarHolder;
        [SerializeField] private Text _progressLineHolder;
        
        [Header("BallBar Options")]
        [SerializeField] private Image _circleBarIcon;
        [SerializeField] private float _fillingStep = 0.05f;
        [SerializeField] private float _fillingDelay = 0.1f;

        /// <summary>
        /// Reused for every progress text: each update clears and refills this one buffer.
        /// </summary>
        private readonly StringBuilder progressLineContent = new StringBuilder();

        /// <summary>
        /// Totals per indicator, looked up by the indicator's integer value; an indicator value of
        /// 5 or above has no entry and throws IndexOutOfRangeException.
        /// </summary>
        private readonly int[] _downloadStatusArgumentMaxValues = {2,1,2,2,2};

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
        }

        private void SignEvents()
        {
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
            int currentValue = downloadStatus.Index;
            int totalValue = _downloadStatusArgumentMaxValues[(int)downloadStatus.Indicator];

            UpdateProgressBar(currentValue, totalValue);
            UpdateProgressLine(currentValue, totalValue);
        }

        private void UpdateProgressBar(int currentValue, int totalValue)
        {
            // Multiplying by 1f forces float division: a current value of 1 with a total of 2
            // gives 0.5 rather than the integer result 0.
            _progressBarHolder.fillAmount = currentValue/(totalValue*1f);
        }

        private void UpdateProgressLine(int currentValue, int totalValue)
        {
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
            // The null check makes Close harmless when the coroutine was never started or was
            // already stopped.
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
                // Adds one step per tick until the fill reaches 1, then the next tick resets it to
                // 0. With the defaults (step 0.05, delay 0.1 s), a cycle from 0 takes about 20
                // ticks, roughly two seconds.
                _circleBarIcon.fillAmount =
                    (_circleBarIcon.fillAmount < 1) ? _circleBarIcon.fillAmount + _fillingStep : 0;

                yield return new WaitForSeconds(_fillingDelay);
            }
        }
    }
}
