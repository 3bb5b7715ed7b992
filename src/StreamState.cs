/// <summary>
/// The phases of BinaryStreamReader.WriteSegment: the header is taken first, then the payload,
/// and a Complete message is read until Reset starts the next one.
/// </summary>
internal enum StreamState
{
    Header,
    Payload,
    Complete
}
