/// <summary>
/// The program's log facade: its members forward to FormRegistry.
/// </summary>
internal static class Log
{
    /// <summary>
    /// A boot-loader device that discovery found: its address and device path.
    /// </summary>
    public static void Write(ServerSelection selection)
    {
        FormRegistry.LogInfo(selection.GetAddress() + " " + selection.GetDeviceId());
    }
}
