/*
 * Gives read-only access to the four UI elements of the selected-team panel, which are set in the
 * inspector. StartScreen writes the team icon, the upper-case name, the current team id and the
 * highest team id into them.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Content.Scripts.Core.UI.Screens.Start
{
    public class TeamInStartScreenView : MonoBehaviour
    {
        [SerializeField]
        private Image _teamIconHolder;

        [SerializeField]
        private Text _teamNameHolder;

        [SerializeField]
        private Text _currentTeamNumberHolder;

        [SerializeField]
        private Text _totalTeamsNumberHolder;
        

        public Image TeamIconHolder
        {
            get
            {
                return _teamIconHolder;
            }
        }

        public Text TeamNameHolder
        {
            get
            {
                return _teamNameHolder;
            }
        }

        /// <summary>
        /// Shows the raw team id, not a position in the team list.
        /// </summary>
        public Text CurrentTeamNumberHolder
        {
            get
            {
                return _currentTeamNumberHolder;
            }
        }

        /// <summary>
        /// Receives the highest TeamId rather than a count of teams.
        /// </summary>
        public Text TotalTeamsNumberHolder
        {
            get
            {
                return _totalTeamsNumberHolder;
            }
        }
    }
}
