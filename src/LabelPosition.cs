/// <summary>
/// Where a bar's value label sits: past its end, inside its end, in its middle or at its base
/// (horizontal bars); above, below or in the centre (columns).
/// </summary>
internal enum LabelPosition
{
    Outside,
    Inside,
    Middle,
    Base,
    Above,
    Below,
    Center
}
