/// <summary>
/// Line cap style of PDF strokes, by its number in the file format.
/// </summary>
internal enum LineCap
{
    Butt,
    Round,
    Square
}
