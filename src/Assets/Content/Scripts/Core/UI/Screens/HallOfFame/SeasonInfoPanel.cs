/*
 * Exposes the inspector-assigned Transform that HallOfFameScreen uses as parent for this panel's
 * season views.
 */
using UnityEngine;

namespace Assets.Content.Scripts.Core.UI.Screens.HallOfFame
{
    public class SeasonInfoPanel : MonoBehaviour
    {
        [SerializeField] private Transform _parentTransform;

        public Transform ParentTransform {
            get { return _parentTransform; }
        }
    }
}
