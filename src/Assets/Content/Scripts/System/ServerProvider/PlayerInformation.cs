namespace Assets.Content.Scripts.System.ServerProvider
{
    /// <summary>
    /// The player shown by the menus. The name is the login id (or the linked Facebook or mobile
    /// id); screens show a numeric one as "player" + id.
    /// </summary>
    public class PlayerInformation
    {
        public int CountryId { get; set; }
        public int Ranking { get; set; }
        public string Name { get; private set; }

        public PlayerInformation(int countryId, int ranking, string loginId)
        {
            CountryId = countryId;
            Ranking = ranking;
            Name = loginId;
        }
    }
}
