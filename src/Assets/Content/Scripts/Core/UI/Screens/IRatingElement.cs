namespace Assets.Content.Scripts.Core.UI.Screens
{
    /// <summary>
    /// Marks a row of a rating table (player or team).
    /// </summary>
    public interface IRatingElement
    {
    }
}
