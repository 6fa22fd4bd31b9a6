/*
 * A serializable pair that ties a ScreenType to the root GameObject of that screen. It is set in
 * the Inspector and read only through the getters.
 */
using System;
using UnityEngine;

namespace Assets.Content.Scripts.Core.UI.Screens
{
    [Serializable]
    public class ScreenIdentifier
    {
        #region Inspector Variables
        [SerializeField] private ScreenType _screenType;

        [SerializeField] private GameObject _screenRootGameObject;
        #endregion

        #region Properties
        public ScreenType ScreenType
        {
            get { return _screenType; }
        }

        public GameObject ScreenRootGameObject
        {
            get { return _screenRootGameObject; }
        }

        #endregion
    }
}
