/// <summary>
/// The zone an Iso8601Parser match ends with: none, 'Z', '-hh' or '+hh'.
/// </summary>
internal enum ZoneKind
{
    Unspecified,
    Utc,
    WestOfUtc,
    EastOfUtc
}
