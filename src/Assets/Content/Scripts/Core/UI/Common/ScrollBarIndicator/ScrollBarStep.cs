/*
 * Shows a step as filled or empty by setting its image's alpha to 1 or 0 and keeping the RGB
 * colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Content.Scripts.Core.UI.Common.ScrollBarIndicator
{
    public class ScrollBarStep : MonoBehaviour
    {
        [SerializeField] private Image _fillImage;

        public void SetFillState(bool state)
        {
            _fillImage.color =
                new Color(_fillImage.color.r,
                    _fillImage.color.g,
                    _fillImage.color.b,
                    state ? 1f : 0f);
        }
    }
}
