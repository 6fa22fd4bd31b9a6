namespace Assets.Content.Scripts.System.ServerProvider
{
    /// <summary>
    /// The server provider's start-up side: (re)starts the version check and login chain.
    /// </summary>
    public interface IServerProviderSystemLogick
    {
        void Initialize();
    }
}
