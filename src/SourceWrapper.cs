/// <summary>
/// A record of a scatter series' items source that gives its own data point.
/// </summary>
internal interface SourceWrapper
{
    IDataPoint GetValue();
}
