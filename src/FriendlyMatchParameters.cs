/// <summary>
/// Three-entry difficulty tables that FriendlyMatch indexes by its difficulty's integer value.
/// </summary>
public static class FriendlyMatchParameters
{
    public static float[] TeamDifficultyFactors = {3f, 2.2f, 1.8f };

    public static float[] HalfLevelMaximums = { 0.1f, 0.3f, 0.5f };
}
