/*
 * Connects a set of inspector toggles to a matching array of actions. Whenever any toggle changes,
 * the group finds the first toggle that is on, colours its label with the highlight colour and the
 * others with the idle colour, and runs the action at the same index. Initialize applies the
 * current selection at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Common.Toggles
{
    [Serializable]
    public class TabTogglesGroup
    {
        [SerializeField] private Color _toggleHighlightColor;
        [SerializeField] private Color _toggleIdleColor;

        [SerializeField] private Toggle[] _contentToggles;
        [SerializeField] private Text[] _toggleLabels;

        private Action[] _toggleActions;

        /// <summary>
        /// The actions must be in the same order as _contentToggles, and the labels must use that
        /// order too.
        /// </summary>
        public void Initialize(Action[] toggleActions)
        {
            InitializeToggleActions(toggleActions);

            SignToggleEvents();

            OnToggleClicked();
        }

        public void Deactivate()
        {
            UnSignToggleEvents();
        }

        private void SignToggleEvents()
        {
            for (int i = 0; i < _contentToggles.Length; i++)
            {
                // The listener ignores the new value and re-reads which toggle is on, so turning
                // one toggle off and another on ends up showing the one that is on.
                _contentToggles[i].onValueChanged.AddListener((a) => OnToggleClicked());
            }
        }

        private void UnSignToggleEvents()
        {
            for (int i = 0; i < _contentToggles.Length; i++)
            {
                _contentToggles[i].onValueChanged.RemoveAllListeners();
            }
        }

        private void InitializeToggleActions(Action[] toggleActions)
        {
            // On a length mismatch, the error is logged and the previous actions are left in
            // place.
            if (toggleActions.Length != _contentToggles.Length)
            {
                Debug.LogError(string.Format("[{0}][CheckErrors]ERROR: Different lengths!", GetType().Name));
                return;
            }

            _toggleActions = toggleActions;
        }

        private void OnToggleClicked()
        {
            var activeToggleIndex = GetActiveToggle();

            HighlightToggleLabel(activeToggleIndex);

            _toggleActions[activeToggleIndex]();
        }


        /// <summary>
        /// Returns the first toggle that is on, or -1 if none is on.
        /// </summary>
        private int GetActiveToggle()
        {
            for (int i = 0; i < _contentToggles.Length; i++)
            {
                if (_contentToggles[i].isOn)
                {
                    return i;
                }
            }
            return -1;
        }

        private void HighlightToggleLabel(int toggleIndex)
        {
            for (int i = 0; i < _toggleLabels.Length; i++)
            {
                if (i == toggleIndex)
                {
                    _toggleLabels[toggleIndex].color = _toggleHighlightColor;
                    continue;
                }
                _toggleLabels[i].color = _toggleIdleColor;
            }
        }
    }
}
