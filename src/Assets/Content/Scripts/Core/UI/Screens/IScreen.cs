namespace Assets.Content.Scripts.Core.UI.Screens
{
    /// <summary>
    /// A screen's root component. UIController calls Initialize each time the screen is shown.
    /// </summary>
    public interface IScreen
    {
        void Initialize();
    }
}
