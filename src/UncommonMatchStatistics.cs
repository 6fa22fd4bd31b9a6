/// <summary>
/// Per-match counts of shots, misses, shots on target, goals and saves.
/// </summary>
public class UncommonMatchStatistics
{
    public int Shots { get; set; }
    public int Missed { get; set; }
    public int OnTarget { get; set; }
    public int Goals { get; set; }
    public int Saves { get; set; }
}
