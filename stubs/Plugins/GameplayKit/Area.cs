// Stands in for the outside gameplay kit's Area: the part of the goal a shot ends in.
public enum Area
{
    Out,
    Left,
    Center,
    Right,
    LeftPole,
    RightPole,
    CrossBar
}
