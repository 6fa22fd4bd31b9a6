/*
 * Keeps a history of shown screens as a fixed-size array plus a top index, and turns each screen's
 * root object on or off through the ScreenIdentifier list. ShowScreen hides the top screen and
 * pushes the new one, ShowScreenOnTopOfCurrentScreen pushes without hiding, SimulateShowScreen
 * pushes without activating, and CloseScreen hides and pops the top and reactivates the one below.
 * A null array means nothing has been shown yet. The first ShowScreen creates the array and points
 * the Canvas at the main camera, so the other push methods need a ShowScreen first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.Content.Scripts.Core.UI.Screens;
using System;

namespace Assets.Content.Scripts.Core.UI
{
    public class UIController : MonoBehaviour
    {
        [SerializeField]
        private List<ScreenIdentifier> _screenIdentifiers;

        private ScreenType[] _screenPool;
        [SerializeField]
        private int _screenPoolSize = 50;
        /// <summary>
        /// Starts at -1 so the first push lands in slot 0.
        /// </summary>
        private int _currentScreenPoolIndex = -1;

        public void Initialize()
        {
            Debug.Log(string.Format("[{0}][Initialize]Enter method", GetType()));

            DontDestroyOnLoad(gameObject);
        }

        public void ShowScreen(ScreenType screenType)
        {
            if (!PoolIsEmpty())
            {
                DeactivateCurrentScreen();
            }
            else
            {
                SetMainCamera();
                InitializeScreenPool();
            }

            ActivateScreen(screenType);
            AddScreenToPool(screenType);
        }

        public void ShowScreenOnTopOfCurrentScreen(ScreenType screenType)
        {
            ActivateScreen(screenType);
            AddScreenToPool(screenType);
        }

        public void SimulateShowScreen(ScreenType screenType)
        {   
            if(!PoolIsEmpty())
            {
                DeactivateCurrentScreen();
            }
            AddScreenToPool(screenType);
        }

        public void CloseScreen()
        {
            DeactivateCurrentScreen();
            DeleteCurrentScreenFromPool();
            ShowLastScreen();
        }

        private void SetMainCamera()
        {
            Camera mainCamera = Camera.main;

            if (mainCamera != null)
            {
                Canvas uiCanvas = gameObject.GetComponent<Canvas>();
                uiCanvas.worldCamera = mainCamera;
            }
            else
            {
                Debug.LogError(string.Format("[{0}][Initialize]mainCamera is null", GetType()));
            }
        }

        private ScreenIdentifier GetScreenIdentifierByScreenType(ScreenType screenType)
        {
            return _screenIdentifiers.Find(v => v.ScreenType == screenType);
        }

        private void InitializeScreenPool()
        {
            _screenPool = new ScreenType[_screenPoolSize];
        }

        private void AddScreenToPool(ScreenType screenType)
        {
            IncrementPoolIndex();
            _screenPool[_currentScreenPoolIndex] = screenType;
        }

        private bool PoolContains(ScreenType screenType)
        {
            return _screenPool.Contains(screenType);
        }

        private bool PoolIsEmpty()
        {
            return _screenPool == null;
        }

        private void DeleteCurrentScreenFromPool()
        {
            // The bottom screen is never popped: closing it leaves it in slot 0, and
            // ShowLastScreen reactivates it.
            if (_currentScreenPoolIndex == 0) return;

            _screenPool[_currentScreenPoolIndex] = ScreenType.Empty;
            DecrementPoolIndex();
        }

        private void IncrementPoolIndex()
        {
            _currentScreenPoolIndex++;

            // Pushing past the last slot wipes the history. With a size of 50, the 51st push
            // replaces the array and lands in slot 0, so later closes cannot return to older
            // screens.
            if (_currentScreenPoolIndex <= _screenPoolSize -1) return;

            ClearPool();
            _currentScreenPoolIndex = 0;
        }

        private void DecrementPoolIndex()
        {
            _currentScreenPoolIndex--;
        }

        private void ClearPool()
        {
            InitializeScreenPool();
        }

        private void ShowLastScreen()
        {
            ActivateScreen(_screenPool[_currentScreenPoolIndex]);
        }

        private void ActivateScreen(ScreenType screenType)
        {
            // Find returns null for a type missing from _screenIdentifiers, and that throws here.
            GameObject screenRoot = GetScreenIdentifierByScreenType(screenType).ScreenRootGameObject;
            screenRoot.SetActive(true);

            // Localised texts are initialized, inactive children included, before the screen's own
            // Initialize. Every activation, including a reactivation after a close, runs both
            // again and logs the screen name to analytics.
            foreach (LocalisationController text in screenRoot.GetComponentsInChildren<LocalisationController>(true)) text.Initialize();
            screenRoot.GetComponent<IScreen>().Initialize();
            GoogleAnalyticsBridge.LogScreen(screenType.ToString());
        }

        private void DeactivateCurrentScreen()
        {
            // Hides only the screen the index points at. After ShowScreenOnTopOfCurrentScreen, the
            // screen beneath stays active.
            ScreenType screenType = _screenPool[_currentScreenPoolIndex];
            GetScreenIdentifierByScreenType(screenType).ScreenRootGameObject.SetActive(false);
        }      
    }
}
