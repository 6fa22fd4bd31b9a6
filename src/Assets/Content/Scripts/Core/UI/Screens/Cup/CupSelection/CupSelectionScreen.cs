/*
 * Fills a fixed set of tournament cards from the cup feature list in the tournament storage,
 * pairing card i with entry i, and picks each card's result icon from three serialized sprites.
 * Lock state drives three parts of every card at once: the locked panel and unlock button show
 * when the cup is locked, and the play button shows when it is open. A separate unlock window and
 * its button are toggled only through public methods, and Close returns control to the UI
 * controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.Cup.CupSelection
{
    public class CupSelectionScreen : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;

        [Space]
        [SerializeField]
        private TournamentView[] _tournamentViews;

        [Header("CupResultIcons")]
        [SerializeField]
        private Sprite _goldResultIcon;
        [SerializeField]
        private Sprite _silverResultIcon;
        [SerializeField]
        private Sprite _noneResultIcon;

        [Header("UnlockWindow")]
        [SerializeField]
        private GameObject _unlockWindow;
        [SerializeField]
        private Button _unlockButton;

        public void Initialize()
        {
            InitializeTournamentViews(TournamentsStorage.CupFeaturesList);
        }

        public void Close()
        {
            _uiController.CloseScreen();
        }

        private void InitializeTournamentViews(IList<CupFeatures> cupFeatureses)
        {
            // A length mismatch logs an error and leaves every card as it was, so the storage list
            // and the inspector array must stay the same size.
            if (cupFeatureses.Count != _tournamentViews.Length)
            {
                Debug.LogError("Invalid arrays!");
                return;
            }

            for (var i = 0; i < _tournamentViews.Length; i++)
            {
                InitializeTournamentView(_tournamentViews[i], cupFeatureses[i]);
            }
        }

        private void InitializeTournamentView(TournamentView tournamentView, CupFeatures cupFeatures)
        {
            // The title is the tournament enum name in upper case, so renaming an enum member
            // changes the on-screen text.
            tournamentView.SetTitle(cupFeatures.TournamentType.ToString().ToUpper());
            tournamentView.SetPrice(cupFeatures.PriceToUnlock);
            tournamentView.SetReward(cupFeatures.Reward);
            tournamentView.SetResultIcon(GetResultIcon(cupFeatures.LasTournamentResult));
            tournamentView.SetLockedPanelActive(!cupFeatures.IsUnlocked);
            tournamentView.SetPlayButtonState(cupFeatures.IsUnlocked);
            tournamentView.SetUnlockButtonState(!cupFeatures.IsUnlocked);
        }

        #region ResultIccons

        private Sprite GetResultIcon(global::TournamentResult tournamentResult)
        {
            switch (tournamentResult)
            {
                case global::TournamentResult.Gold:
                    return _goldResultIcon;

                case global::TournamentResult.Silver:
                    return _silverResultIcon;

                case global::TournamentResult.None:
                    return _noneResultIcon;

                // Any result other than Gold, Silver or None throws, so a new enum value needs its
                // own case and sprite here.
                default:
                    throw new ArgumentOutOfRangeException("tournamentResult", tournamentResult, null);
            }
        }

        #endregion

        #region UnlockWindow

        public void SetUnlockButtonActiveState(bool state)
        {
            _unlockButton.interactable = state;
        }

        public void ShowUnlockWindow()
        {
            _unlockWindow.SetActive(true);
        }

        public void CloseUnlockWindow()
        {
            _unlockWindow.SetActive(false);
        }

        #endregion
    }
}
