/*
 * Groups display widgets for personal statistics. Each field view holds an icon, a title and a
 * value Text. Only the value is ever written, through Initialize; the icon and title stay
 * serialized but hidden in the inspector. The MonoBehaviour holds nine such field views and
 * exposes each through a read-only property for outside code to fill.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.Rating
{
    [Serializable]
    public class PersonalStatisticsFieldView
    {
        /// <summary>
        /// Hidden in the inspector but still serialized, so references already saved in a scene or
        /// prefab are kept; nothing here reads them.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private Image _iconHolder;
        [HideInInspector]
        [SerializeField]
        private Text _titleHolder;
        [SerializeField]
        private Text _valueHolder;

        /// <summary>
        /// The caller supplies the full text already formatted; no conversion or fallback is
        /// applied, and a null value reaches the Text as is.
        /// </summary>
        public void Initialize(string value)
        {
            _valueHolder.text = value;
        }
    }

    public class PersonalStatisticsView : MonoBehaviour
    {
        [SerializeField]
        private PersonalStatisticsFieldView _tournamentParticipationsView;
        [SerializeField]
        private PersonalStatisticsFieldView _tournamentVictoriesView;
        [SerializeField]
        private PersonalStatisticsFieldView _secondPlaceTournamentView;
        [SerializeField]
        private PersonalStatisticsFieldView _matchVictoriesView;
        [SerializeField]
        private PersonalStatisticsFieldView _shotsView;
        [SerializeField]
        private PersonalStatisticsFieldView _goalsView;
        [SerializeField]
        private PersonalStatisticsFieldView _missesView;
        [SerializeField]
        private PersonalStatisticsFieldView _accuracyView;
        [SerializeField]
        private PersonalStatisticsFieldView _pointsView;

        /// <summary>
        /// The field view is a class, so each getter returns the shared instance and calling
        /// Initialize on it updates the displayed text directly.
        /// </summary>
        public PersonalStatisticsFieldView TournamentParticipationsView
        {
            get { return _tournamentParticipationsView; }
        }
        public PersonalStatisticsFieldView TournamentVictoriesView
        {
            get
            {
                return _tournamentVictoriesView;
            }
        }
        public PersonalStatisticsFieldView SecondPlaceTournamentView
        {
            get
            {
                return _secondPlaceTournamentView;
            }
        }
        public PersonalStatisticsFieldView MatchVictoriesView
        {
            get
            {
                return _matchVictoriesView;
            }
        }
        public PersonalStatisticsFieldView ShotsView
        {
            get
            {
                return _shotsView;
            }
        }
        public PersonalStatisticsFieldView GoalsView
        {
            get
            {
                return _goalsView;
            }
        }
        public PersonalStatisticsFieldView MissesView
        {
            get
            {
                return _missesView;
            }
        }
        public PersonalStatisticsFieldView AccuracyView
        {
            get
            {
                return _accuracyView;
            }
        }
        public PersonalStatisticsFieldView PointsView
        {
            get
            {
                return _pointsView;
            }
        }
    }
}
