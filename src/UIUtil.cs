/// <summary>
/// Highlights a view's field by index; views with a single field ignore the index.
/// </summary>
public static class UIUtil
{
    public static void HighlightTarget(IHighlightable target, int index = 0)
    {
        target.Highlight(index);
    }

    public static void UnHighlightTarget(IHighlightable target, int index = 0)
    {
        target.UnHighlight(index);
    }
}
