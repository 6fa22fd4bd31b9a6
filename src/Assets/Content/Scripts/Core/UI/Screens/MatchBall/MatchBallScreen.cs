/*
 * Shows a match-ball marker for either the home or the guest team, with that team's icon and an
 * animator trigger for the chosen side. InitializeMatchBall activates the screen object itself.
 * DeactivateMatchBall hides it and both markers, so the next call starts with only the chosen side
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.MatchBall
{
    public class MatchBallScreen : MonoBehaviour,IScreen
    {
        [SerializeField] private GameObject _homeTeamMatchBall;
        [SerializeField] private GameObject _guestTeamMatchBall;
        [SerializeField] private Image _homeTeamIconHolder;
        [SerializeField] private Image _guestTeamIconHolder;
        [SerializeField] private Animator _animator;

        public void Initialize()
        {
        }

        public void InitializeMatchBall(Sprite teamIcon, bool isHomeTeam)
        {
            gameObject.SetActive(true);

            if (isHomeTeam)
            {
                SetHomeMatchBall(teamIcon);
                return;
            }

            SetGuestMatchBall(teamIcon);
        }

        public void DeactivateMatchBall()
        {
            gameObject.SetActive(false);

            _homeTeamMatchBall.SetActive(false);
            _guestTeamMatchBall.SetActive(false);
        }

        private void SetHomeMatchBall(Sprite teamIcon)
        {
            _homeTeamMatchBall.SetActive(true);
            // The trigger names here must match parameters in the animator controller.
            _animator.SetTrigger("homeTrigger");

            _homeTeamIconHolder.sprite = teamIcon;
        }

        private void SetGuestMatchBall(Sprite teamIcon)
        {
            _guestTeamMatchBall.SetActive(true);
            _animator.SetTrigger("guestTrigger");

            _guestTeamIconHolder.sprite = teamIcon;
        }

    }
}
