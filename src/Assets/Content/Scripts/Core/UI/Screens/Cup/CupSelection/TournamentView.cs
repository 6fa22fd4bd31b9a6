/*
 * Holds one cup card's scene references and gives each element its own setter. Each setter writes
 * straight to its one reference and keeps no state, so the calls can come in any order and be
 * repeated.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.Cup.CupSelection
{
    /// <summary>
    /// One cup on the cup selection screen: title, price, reward, last result and lock state.
    /// </summary>
    public class TournamentView : MonoBehaviour
    {
        [SerializeField]
        private Text _titleHolder;
        [SerializeField]
        private Text _priceHolder;
        [SerializeField]
        private Text _rewardHolder;
        [SerializeField]
        private Image _resultIconHolder;
        [SerializeField]
        private GameObject _lockedPanel;
        [SerializeField]
        private Button _playButton;
        [SerializeField]
        private Button _unlockButton;

        public void SetTitle(string title)
        {
            _titleHolder.text = title;
        }

        public void SetPrice(int price)
        {
            // The price shows as plain digits, with no currency sign or grouping, so 1200 shows as
            // "1200".
            _priceHolder.text = price.ToString();
        }

        public void SetReward(int reward)
        {
            _rewardHolder.text = reward.ToString();
        }

        public void SetResultIcon(Sprite icon)
        {
            _resultIconHolder.sprite = icon;
        }

        /// <summary>
        /// This shows or hides the whole panel object. SetPlayButtonState differs: it leaves the
        /// button visible and only stops it taking clicks.
        /// </summary>
        public void SetLockedPanelActive(bool state)
        {
            _lockedPanel.SetActive(state);
        }

        public void SetPlayButtonState(bool state)
        {
            _playButton.interactable = state;
        }

        /// <summary>
        /// The unlock button is hidden outright rather than greyed out.
        /// </summary>
        public void SetUnlockButtonState(bool state)
        {
            _unlockButton.gameObject.SetActive(state);
        }
    }
}
