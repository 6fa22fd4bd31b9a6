/*
 * A single row of a player rating list. It exposes its position, icon, name and points widgets
 * through read-only properties so callers can fill in content through IRatingElement. Its methods
 * change the highlight, the text color, the position frame and the row's visibility.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.Rating
{
    public class PlayerInRatingView : MonoBehaviour, IRatingElement
    {
        //It is the same, but it is just for using it with an interface.. strange.. sorry for that
        [SerializeField]
        private Text _positionHolder;
        public Text PositionHolder
        {
            get
            {
                return _positionHolder;
            }
        }

        [SerializeField]
        private Image _positionFrameHolder;

        [SerializeField]
        private Image _iconHolder;
        public Image IconHolder
        {
            get
            {
                return _iconHolder;
            }
        }

        [SerializeField]
        private Text _nameHolder;
        public Text NameHolder
        {
            get
            {
                return _nameHolder;
            }
        }

        [SerializeField]
        private Text _pointsHolder;
        public Text PointsHolder
        {
            get
            {
                return _pointsHolder;
            }
        }

        [SerializeField]
        private GameObject _highlightedBackground;

        /// <summary>
        /// Turning the highlight on forces white text, but turning it off leaves the color
        /// unchanged, so callers must call SetTextColor themselves to restore a different color.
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
        /// Setting a color also shows the frame, and nothing in this class hides it again, so a
        /// reused row keeps its frame visible.
        /// </summary>
        public void SetPositionFrame(Color color)
        {
            _positionFrameHolder.color = color;
            _positionFrameHolder.gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows or hides the whole row's GameObject, not just the highlight.
        /// </summary>
        public void SetActiveState(bool state)
        {
            gameObject.SetActive(state);
        }
    }
}
