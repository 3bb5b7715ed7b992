/// <summary>
/// An object that can give the text that rebuilds it.
/// </summary>
internal interface IColorText
{
    string __na3dadc70231eb9ad64910926();
}
