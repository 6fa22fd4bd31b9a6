namespace Assets.Content.Scripts.System.ServerProvider
{
    /// <summary>
    /// One download progress step: the stage and the step reached in it.
    /// </summary>
    public class DownloadStatus
    {
        public ServerProvideDownloadIndicator Indicator { get; private set; }
        public int Index { get; private set; }

        public DownloadStatus(ServerProvideDownloadIndicator indicator, int index)
        {
            Indicator = indicator;
            Index = index;
        }
    }
}
