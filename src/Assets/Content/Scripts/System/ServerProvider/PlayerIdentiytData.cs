namespace Assets.Content.Scripts.System.ServerProvider
{
    /// <summary>
    /// The ids linked to the player (identity file): authorization prefers Facebook, then mobile.
    /// </summary>
    public class PlayerIdentiytData
    {
        public string FacebookId { get; set; }
        public string MobileId { get; set; }

        public PlayerIdentiytData()
        {
        }

        public PlayerIdentiytData(string mobileId, string facebookId)
        {
            MobileId = mobileId;
            FacebookId = facebookId;
        }
    }
}
