/// <summary>
/// A value that can write itself as the code that constructs it.
/// </summary>
internal interface IColorText
{
    string ToCode();
}
