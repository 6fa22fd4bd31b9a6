/*
 * Screen for choosing the user's team. On its first Initialize it fills the icon slots, wires each
 * button to a team id and logs if the counts of buttons, icon slots and teams differ. A click
 * saves the id to PlayerPrefs under CURRENT_TEAM and closes the screen through UIController.
 */
using Assets.Content.Scripts.System;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Screens.TeamSelection
{
    public class TeamSelection : MonoBehaviour, IScreen
    {
        [SerializeField]
        private UIController _uiController;

        [Space]
        [SerializeField]
        private Button[] _teamButtons;
        [SerializeField]
        private Image[] _teamIconHolders;

        private const string CurrentTeamNumberSaveKey = "CURRENT_TEAM";
        private int TeamsNumber
        {
            get
            {
                return Singleton<ApplicationController>.Instance.DataBaseHolder.TeamsList.Count;
            }
        }    
        private bool _isInitialized;

        public void Initialize()
        {
            // UIController calls Initialize on every activation, so this guard keeps each button
            // from getting a second listener.
            if (_isInitialized)
            {
                return;
            }
            else
            {
                InitializeTeamIcons();
                InitializeTeamButtons();
                CheckForErrors();

                _isInitialized = true;
            }
        }

        public void OnSelectTeamButtonClicked(int id)
        {
            SaveCurrentTeamNumber(id);
            Close();
        }

        private void CheckForErrors()
        {
            // Only logs; it neither stops nor undoes the setup that already ran.
            if (_teamButtons.Length != _teamIconHolders.Length || _teamButtons.Length != TeamsNumber || _teamIconHolders.Length != TeamsNumber)
            {
                Debug.LogError(string.Format("[{0}][CheckErrors]ERROR: Team number is not equal to Team UI Holders number!", GetType().Name));
            }
        }

        private void SaveCurrentTeamNumber(int value)
        {
            PlayerPrefs.SetInt(CurrentTeamNumberSaveKey, value);
        }

        private void InitializeTeamButtons()
        {
            // Ids are taken as consecutive from the smallest. With team ids 1 to 8, button 0
            // selects 1 and button 3 selects 4. Min throws on an empty team list.
            int lowestId = Singleton<ApplicationController>.Instance.DataBaseHolder.TeamsList.Min(v => v.TeamId);

            for (int i = 0; i < _teamButtons.Length; i++)
            {
                // Copied per iteration so each lambda keeps its own id instead of the loop's final
                // i.
                int tempId = lowestId + i;
                _teamButtons[i].onClick.AddListener(() =>
                {
                    OnSelectTeamButtonClicked(tempId);
                });
            }
        }

        private void InitializeTeamIcons()
        {
            for (int i = 0; i < _teamIconHolders.Length; i++)
            {
                // Slot i shows TeamInstance value i + 1, so slot 0 gets value 1.
                _teamIconHolders[i].sprite = Singleton<ApplicationController>.Instance.ContentProvider.GetTeamIcon((TeamInstance)(i +1));
            }
        }

        public void Close()
        {
            _uiController.CloseScreen();
        }
    }
}
