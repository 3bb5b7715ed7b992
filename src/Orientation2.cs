/// <summary>
/// How the text of a line annotation is turned: level, upright, or along the line.
/// </summary>
internal enum Orientation2
{
    Horizontal,
    Vertical,
    FollowPath
}
