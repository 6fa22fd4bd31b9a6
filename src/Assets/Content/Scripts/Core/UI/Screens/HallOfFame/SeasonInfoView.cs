/*
 * Holds the widgets of one season card: name, date and days-left texts plus rating element views,
 * all assigned in the inspector. SetCompletedState switches between the completed-content root and
 * the uncompleted mask. It also records the state that HallOfFameScreen later reads through
 * IsCompleted to decide between filling the days-left text and filling the rating rows.
 */
using Assets.Content.Scripts.Core.UI.Common;
using Assets.Content.Scripts.System.ServerProvider.SQLite;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.HallOfFame
{
    public class SeasonInfoView : MonoBehaviour
    {
        [SerializeField] private GameObject _completedElementsRootGameObject;
        [SerializeField] private GameObject _unCompletedMaskRootGameObject;
        [Space]
        [SerializeField] private Text _daysLeftHolder;
        [Space]
        [SerializeField] private Text _nameHolder;
        [SerializeField] private Text _startDateHolder;
        [SerializeField] private Text _endDateHolder;
        [Space]
        [SerializeField] private ElementInRatingView[] _elementsInRatingViews;

        /// <summary>
        /// False until SetCompletedState is first called.
        /// </summary>
        private bool _isCompleted;

        public Text DaysLeftHolder {
            get { return _daysLeftHolder; }
        }

        public Text NameHolder {
            get { return _nameHolder; }
        }

        public Text StartDateHolder {
            get { return _startDateHolder; }
        }

        public Text EndDateHolder {
            get { return _endDateHolder; }
        }

        public bool IsCompleted {
            get { return _isCompleted; }
        }

        public ElementInRatingView[] ElementInRatingViews {
            get { return _elementsInRatingViews; }
        }

        /// <summary>
        /// Exactly one of the two roots is active after each call, whatever the previous state was.
        /// </summary>
        public void SetCompletedState(bool state)
        {
            if (state)
            {
                _completedElementsRootGameObject.SetActive(true);
                _unCompletedMaskRootGameObject.SetActive(false);
                _isCompleted = true;
                return;
            }

            _completedElementsRootGameObject.SetActive(false);
            _unCompletedMaskRootGameObject.SetActive(true);
            _isCompleted = false;
        }
    }
}
