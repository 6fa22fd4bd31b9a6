/// <summary>
/// A view that can mark one of its fields; index 0 is the home or user side, 1 the other.
/// </summary>
public interface IHighlightable
{
    void Highlight(int index);
    void UnHighlight(int index);
}
