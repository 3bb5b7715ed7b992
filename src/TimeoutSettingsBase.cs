using System;

/// <summary>
/// Timeouts and a label read by TimedLoop.Configure and FormRegistry.Start.
/// </summary>
internal class TimeoutSettingsBase
{
    public string defaultLabel;

    public TimeSpan readTimeout;

    public TimeSpan connectTimeout;

    public bool isEnabled;
}
