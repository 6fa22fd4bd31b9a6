/*
 * A screen with no setup of its own: Initialize is empty.
 */
using UnityEngine;

namespace Assets.Content.Scripts.Core.UI.Screens.NeedUpdate
{
    public class NeedUpdateScreen : MonoBehaviour,IScreen
    {
        public void Initialize()
        {
        }
    }
}
