/*
 * A serializable group of inspector-set references for showing a user's avatar, name, country flag
 * and country name. It is exposed read-only for the code that fills them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Common
{
    [Serializable]
    public class UserInfoView
    {
        public Image AvatarHolder
        {
            get { return _avatarHolder; }
        }

        public Image CountryFlagHolder
        {
            get { return _countryFlagHolder; }
        }

        public Text NameHolder
        {
            get { return _nameHolder; }
        }

        public Text CountryNameHolder
        {
            get { return _countryNameHolder; }
        }

        [SerializeField] private Image _avatarHolder;
        [SerializeField] private Image _countryFlagHolder;
        [SerializeField] private Text _nameHolder;
        [SerializeField] private Text _countryNameHolder;
    }
}
