/*
 * Marks one indicator image as current from the scroll rect's horizontal position by setting that
 * image's alpha to 1 and the alpha of every other image to 0. It does nothing until
 * UpdateIndicators is called from outside.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollBarIndicator : MonoBehaviour
{
    [SerializeField]
    private ScrollRect _scrollRect;

    [SerializeField]
    private Image[] _indicatorStepHolders;

    private float ScrollValue
    {
        get
        {
            return _scrollRect.horizontalNormalizedPosition;
        }
    }

    private int CurrentIndicator
    {
        get
        {
            // The formula reduces to position times the image count and is then truncated; with 4
            // images, position 0.6 gives 2.4, which selects index 2.
            var result = (int)(10f * ScrollValue / (10f / _indicatorStepHolders.Length));

            // At position 1.0 the product equals the image count, one past the last index, so it
            // is stepped back; with 4 images the result becomes 3.
            if(ScrollValue >= 1)
                result--;

            return result;
        }
    }

    public void UpdateIndicators()
    {
        for (int i = 0; i < _indicatorStepHolders.Length; i++)
        {
            if (i == CurrentIndicator)
            {
                SetIndicatorState(CurrentIndicator, true);
            }
            else
            {
                SetIndicatorState(i, false);
            }
        }
    }

    private void SetIndicatorState(int stepNumber, bool state)
    {
        var color = _indicatorStepHolders[stepNumber].color;

        // Only the alpha changes, so each image keeps the tint set on it.
        _indicatorStepHolders[stepNumber].color = new Color(color.r, color.g, color.b, (state) ? 1.0f : 0.0f);
    }
}
