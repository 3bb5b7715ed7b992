/// <summary>
/// The CSV writing state's view of its configuration (HostProvider.GetReadableHost).
/// </summary>
internal interface ReadableHost
{
}
