/*
 * Prepares the screen shown before the user's next cup match, reading the global Cup singleton on
 * every Initialize. It fills the match view with the current user match, puts both player models
 * into the warm-up pose, and gives each model the texture for its team type. If the next match is
 * the final, the title switches to the final text and the cup icon is shown. Otherwise the common
 * title is set, the cup icon is hidden and the rating bar is set from the player's ranking.
 */
using Assets.Content.Scripts.Core.Pawn;
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.Matches.NextMatch
{
    public class NextMatchScreen : MonoBehaviour,IScreen
    {        
        [SerializeField] private UIController _uiController;
        [Space]
        [SerializeField] private MatchView _currentMatchView;
        [SerializeField,Header("Player Models")] private Renderer _homePlayerModelRenderer;
        [SerializeField] private Renderer _guestPlayerModelRenderer;
        [SerializeField] private PawnAnimatorControllerManager _homePawnAnimatorControllerManager;
        [SerializeField] private PawnAnimatorControllerManager _guestPawnAnimatorControllerManager;
        [SerializeField,Header("Changable Objects")] private Image _cupIconHolder;
        [SerializeField] private Text _screenTitleHolder;
        [SerializeField] private RatingBarView _ratingBarView;
        /// <summary>
        /// Values set in the inspector override these default titles.
        /// </summary>
        [SerializeField] private string _commonMatchTitle = "NEXT MATCH";
        [SerializeField] private string _finalMatchTitle = "FINAL";

        private global::Cup _cup;

        public void Initialize()
        {
            // Must be assigned first, because every step below reads _cup.
            _cup = global::Cup.Instance;

            UpdateCurrentUserMatchView();

            InitializePlayerModelAnimations();

            UpdatePlayerModels();

            if (_cup.NextMatchIsFinal)
            {
                UpdateFinalMatchObjects();
            }
            else
            {
                UpdateCommonMatchObjects();
                // The rating bar is updated only for non-final matches; before a final it keeps
                // whatever value it last had.
                _ratingBarView.SetRatingValue(ApplicationController.Instance.DataBaseHolder.PlayerInformation.Ranking);
            }
        }

        public void Close()
        {
            _uiController.CloseScreen();
        }

        private void UpdateCurrentUserMatchView()
        {
            UpdateCurrentUserMatchView(_cup.CurrentUserMatch);
        }

        private void UpdateCurrentUserMatchView(Match<TeamModel> match)
        {
            _currentMatchView.Initialize(match,true);
        }

        private void UpdatePlayerModels()
        {
            UpdateHomePlayerModelTexture();
            UpdateGuestPlayerModelTexture();
        }

        private void InitializePlayerModelAnimations()
        {
            // Each manager is initialized before SetPosingAction is called on it.
            _homePawnAnimatorControllerManager.Initialize();
            _guestPawnAnimatorControllerManager.Initialize();

            _homePawnAnimatorControllerManager.SetPosingAction(PawnPosingType.WarmUp);
            _guestPawnAnimatorControllerManager.SetPosingAction(PawnPosingType.WarmUp);
        }

        private void UpdateHomePlayerModelTexture()
        {
            // Renderer.materials returns this renderer's own material instances, so the texture
            // lands only on this model, and only material slot 0 is changed.
            _homePlayerModelRenderer.materials[0].mainTexture = 
                ApplicationController.Instance.ContentProvider.GetPlayerModelTexture(_cup.CurrentUserMatch.HomeTeam.TeamType);
        }

        private void UpdateGuestPlayerModelTexture()
        {
            _guestPlayerModelRenderer.materials[0].mainTexture =
                ApplicationController.Instance.ContentProvider.GetPlayerModelTexture(_cup.CurrentUserMatch.GuestTeam.TeamType);
        }

        private void UpdateCommonMatchObjects()
        {
            SetCommonMatchTitle();
            ChangeFinalMatchIconActiveState(false);
        }

        private void UpdateFinalMatchObjects()
        {
            SetFinalMatchTitle();
            ChangeFinalMatchIconActiveState(true);
        }

        private void ChangeFinalMatchIconActiveState(bool state)
        {
            _cupIconHolder.gameObject.SetActive(state);
        }

        private void SetCommonMatchTitle()
        {
            _screenTitleHolder.text = _commonMatchTitle;
        }

        private void SetFinalMatchTitle()
        {
            _screenTitleHolder.text = _finalMatchTitle;
        }
    }
}
