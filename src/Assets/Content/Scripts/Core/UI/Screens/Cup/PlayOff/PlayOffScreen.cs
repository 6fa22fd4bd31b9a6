/*
 * Draws the cup's play-off bracket from the cup singleton: it builds a list of match-view arrays,
 * one per bracket stage, resets every view, then fills only the stages played so far and labels
 * the current stage. Stage i of the cup is paired with entry i of that list, and the first bracket
 * column is included only for tournament types above ChampionsCup, so the columns used follow the
 * tournament type. Mirrored stage indicators and the ranking bar are refreshed last, and the back
 * button closes this screen and opens the start screen.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.System;
using UnityEngine;

namespace Assets.Content.Scripts.Core.UI.Screens.Cup.PlayOff
{
    public class PlayOffScreen : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;
        
        [Space]
        [SerializeField]
        private RatingBarView _ratingBarView;

        [Space]
        [SerializeField]
        private PlayOffView _playOffView;

        [Space]
        [SerializeField]
        private GameObject[] _stageIndicators;

        private global::Cup _cup;

        private List<MatchView[]> _playOffStageMatchViews = new List<MatchView[]>(CupParameters.PlayOffStages);

        #region UI

        public void Initialize()
        {
            _cup = global::Cup.Instance;

            // A fresh list must be made before the arrays are added, otherwise each Initialize
            // call would append another full set of stage arrays.
            FillPlayOffMatchesList();
            SetPlayOffStageViews();
            // Every view is reset before refilling, so views for stages not yet reached stay in
            // their reset state.
            ResetPlayOffStageViews();
            UpdateCurrentStage();
            UpdatePlayOffView();
            UpdateStageIndicators();
            UpdateRatingBar();
        }

        public void Close()
        {
            _uiController.CloseScreen();
        }

        public void OnBackButtonClicked()
        {
            Close();
            _uiController.ShowScreen(ScreenType.Start);
        }

        private void UpdateRatingBar()
        {
            _ratingBarView.SetRatingValue(ApplicationController.Instance.DataBaseHolder.PlayerInformation.Ranking);
        }

        #endregion

        #region PlayOffView

        private void UpdateCurrentStage()
        {
            if (_cup.NextMatchIsFinal)
            {
                _playOffView.SetCurrentStageInfo("FINAL");
                return;
            }

            // Stage label from the rounds left of the cup's own stage count, e.g. with four
            // stages, stage 0 gives "1 / 8", stage 1 "1 / 4", stage 2 "1 / 2"; with three, stage 0
            // gives "1 / 4".
            _playOffView.SetCurrentStageInfo("PLAY OFF 1 / " + Mathf.Pow(2, (_cup.CupFeatures.PlayOffStagesCount - 1 - _cup.CurrentPlayOffStage)));
        }

        /// <summary>
        /// Resets match views in play off view.
        /// </summary>
        private void ResetPlayOffStageViews()
        {
            for (var i = 0; i < _playOffStageMatchViews.Count; i++)
            {
                for (var j = 0; j < _playOffStageMatchViews[i].Length; j++)
                {
                    _playOffStageMatchViews[i][j].Reset();
                }
            }
        }

        /// <summary>
        /// Updates play off view with latest match models.
        /// </summary>
        private void UpdatePlayOffView()
        {
            // The bound is inclusive, so the current stage is filled along with all earlier ones;
            // e.g. at stage 1, stages 0 and 1 are drawn.
            for (var i = 0; i <= _cup.CurrentPlayOffStage; i++)
            {
                UpdatePlayOffStageView(_playOffStageMatchViews[i], _cup.PlayOffStages[i].Matches);
            }
        }

        private void UpdatePlayOffStageView(IList<MatchView> matchViews, IList<Match<TeamModel>> matchModels)
        {
            // Iteration follows the view count, so each stage's models need at least as many
            // matches as its view array; a one-match stage counts as the final.
            for (var i = 0; i < matchViews.Count; i++)
            {
                UpdateMatchInPlayOffView(matchViews[i], matchModels[i], matchModels.Count == 1);
            }
        }

        private void UpdateMatchInPlayOffView(MatchView matchView, Match<TeamModel> matchModel, bool isFinal)
        {
            if (isFinal)
            {
                // The final shows full team names without highlighting; other stages use short
                // names and highlight the user's team.
                matchView.SetHomeTeamName(matchModel.HomeTeam.Name);
                matchView.SetGuestTeamName(matchModel.GuestTeam.Name);
            }
            else
            {
                matchView.SetHomeTeamName(matchModel.HomeTeam.ShortName);
                matchView.SetGuestTeamName(matchModel.GuestTeam.ShortName);
                HighlightUserTeamInMatch(matchView, matchModel);
            }

            matchView.SetHomeTeamIcon(ApplicationController.Instance.ContentProvider.GetTeamIcon(matchModel.HomeTeam.TeamType));
            matchView.SetGuestTeamIcon(ApplicationController.Instance.ContentProvider.GetTeamIcon(matchModel.GuestTeam.TeamType));
            matchView.SetMatchResult(matchModel.Result);
            matchView.SetMask(matchModel.Result);

        }

        private void HighlightUserTeamInMatch(MatchView matchView, Match<TeamModel> match)
        {
            // Home maps to slot 0 and guest to slot 1; both checks run, so either side can be
            // highlighted.
            if (match.HomeTeam.TeamType == _cup.UserTeamModel.TeamType)
            {
                UIUtil.HighlightTarget(matchView, 0);
                matchView.HighlightBackground(0);
            }
            if (match.GuestTeam.TeamType == _cup.UserTeamModel.TeamType)
            {
                UIUtil.HighlightTarget(matchView, 1);
                matchView.HighlightBackground(1);
            }
        }

        /// <summary>
        /// Fills list with corresponding match view arrays.
        /// </summary>
        private void SetPlayOffStageViews()
        {
            // Skipping the first column shifts the list, so cup stage 0 then maps to the
            // second-stage views.
            if (_cup.CupFeatures.TournamentType > Tournament.ChampionsCup)
            {
                _playOffStageMatchViews.Add(_playOffView.FirstPlayOffStageMatchViews);
            }
            _playOffStageMatchViews.Add(_playOffView.SecondPlayOffStageMatchViews);
            _playOffStageMatchViews.Add(_playOffView.QuaterFinalMatchViews);
            _playOffStageMatchViews.Add(_playOffView.FinalMatchView);

            ActivatePlayOffMatchViews();
        }


        /// <summary>
        /// Sets all match views in active state.
        /// </summary>
        private void ActivatePlayOffMatchViews()
        {
            // Every view in every added stage array is switched on; ToList is only there to reach
            // List.ForEach.
            _playOffStageMatchViews.ForEach(v => v.ToList().ForEach(k => k.SetActive(true)));
        }

        /// <summary>
        /// Initializes match views list with a corresponding length.
        /// </summary>
        private void FillPlayOffMatchesList()
        {
            // Capacity is the cup's stage count; the list starts empty.
            _playOffStageMatchViews = new List<MatchView[]>(_cup.CupFeatures.PlayOffStagesCount);
        }

        #endregion

        #region StageIndicators

        private void UpdateStageIndicators()
        {
            ResetStageIndicators();

            var currentStegeIndicatorIndex = _cup.CurrentPlayOffStage;

            // A stage beyond the indicator array leaves every indicator off after the reset.
            if (currentStegeIndicatorIndex > _stageIndicators.Length - 1)
            {
                return;
            }

            _stageIndicators[currentStegeIndicatorIndex].SetActive(true);
            // Indicators are lit in mirrored pairs from both ends, e.g. with 7 indicators stage 1
            // lights indices 1 and 5, and stage 3 lights only index 3.
            _stageIndicators[_stageIndicators.Length - currentStegeIndicatorIndex - 1].SetActive(true);
        }

        private void ResetStageIndicators()
        {
            for (var i = 0; i < _stageIndicators.Length; i++)
            {
                _stageIndicators[i].SetActive(false);
            }
        }

        #endregion
    }
}
