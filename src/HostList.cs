/// <summary>
/// The CSV writing state's second view of its configuration (HostProvider.GetHostList).
/// </summary>
internal interface HostList
{
}
