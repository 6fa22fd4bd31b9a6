/*
 * Holds the UI elements of one ticker panel and fills them from a TickerContent. The Ticker reads
 * the panel's RectTransform position to decide when it has scrolled out and needs refilling.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Content.Scripts.Core.UI.Screens.Start.Ticker
{
    [Serializable]
    public class TickerContentView
    {
        [SerializeField]
        private RectTransform _tickerContentViewTransform;

        [SerializeField]
        private Image _avatarHolder;

        [SerializeField]
        private Text _nameHolder;

        [SerializeField]
        private Text _pointsHolder;


        public RectTransform TickerContentViewTransform
        {
            get
            {
                return _tickerContentViewTransform;
            }
        }

        public void Initialize(TickerContent tickerContent)
        {
            // The avatar image is optional. An unassigned or destroyed Image counts as false, so
            // its sprite is skipped.
            if(_avatarHolder)
            {
                _avatarHolder.sprite = tickerContent.Avatar;
            }
            _nameHolder.text = tickerContent.Name;
            // Points are shown as their plain integer text.
            _pointsHolder.text = tickerContent.Points.ToString();
        }
    }
}
