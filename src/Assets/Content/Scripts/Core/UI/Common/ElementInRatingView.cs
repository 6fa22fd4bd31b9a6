/*
 * Holds one row of a rating list, with position, icon, name and points, and offers helpers to
 * highlight the row, recolour its text, show a coloured position frame and toggle the row's
 * visibility.
 */
using Assets.Content.Scripts.System.ServerProvider.SQLite;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Common
{
    public class ElementInRatingView : MonoBehaviour
    {
        public Text PositionHolder
        {
            get { return _positionHolder; }
        }

        public Image IconHolder
        {
            get { return _iconHolder; }
        }

        public Text NameHolder
        {
            get { return _nameHolder; }
        }

        public Text PointsHolder
        {
            get { return _pointsHolder; }
        }

        [SerializeField] private Text _positionHolder;
        [SerializeField] private Image _positionFrameHolder;
        [SerializeField] private Image _iconHolder;
        [SerializeField] private Text _nameHolder;
        [SerializeField] private Text _pointsHolder;

        [SerializeField] private GameObject _highlightedBackground;

        /// <summary>
        /// Turning the highlight on forces white text. Turning it off leaves the text colour as it
        /// was, so the caller must restore it with SetTextColor.
        /// </summary>
        public void SetHighlightedBackgroundState(bool state)
        {
            _highlightedBackground.SetActive(state);
            if (state)
                SetTextColor(Color.white);
        }

        public void SetTextColor(Color color)
        {
            _positionHolder.color = color;
            _nameHolder.color = color;
            _pointsHolder.color = color;
        }

        /// <summary>
        /// Sets the frame's colour and shows it. Nothing in this class hides the frame again.
        /// </summary>
        public void SetPositionFrame(Color color)
        {
            _positionFrameHolder.color = color;
            _positionFrameHolder.gameObject.SetActive(true);
        }

        public void SetActiveState(bool state)
        {
            gameObject.SetActive(state);
        }
    }
}
