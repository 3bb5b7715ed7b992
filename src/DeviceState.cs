/// <summary>
/// The output mode of a waveform-family device (DeviceDriver). A device starts Idle and runs one
/// mode at a time; its identity reply says whether it was already running continuous or a sweep.
/// A Disabled device is no longer polled for its readings.
/// </summary>
public enum DeviceState
{
    Idle,
    Continuous,
    Sweep,
    Burst,
    Disabled,
}
