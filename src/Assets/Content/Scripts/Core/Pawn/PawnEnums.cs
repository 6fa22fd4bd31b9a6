namespace Assets.Content.Scripts.Core.Pawn
{
    public enum PawnRole
    {
        Forward,
        Goalkeeper,
        WallDefender
    }

    public enum PawnStatus
    {
        Idle,
        Ready,
        BallReaction,
        FinalReaction
    }

    public enum PawnFinalStatus
    {
        Default,
        Win,
        Lose
    }

    public enum PawnPosingType
    {
        Happy,
        Sad,
        WarmUp
    }

    /// <summary>
    /// The goalkeeper's dive, named as seen from the kicker, like the shot's aim.
    /// </summary>
    public enum PawnMoveDirection
    {
        Left,
        Center,
        Right
    }
}
