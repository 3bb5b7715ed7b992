using UnitsNet;

/// <summary>
/// A pulse device as its sweep settings, its sweep scanner and the channel heat map see it
/// (PulseController, PulseGenerator): the step the sweep is at, the firmware and sweep state, which
/// axes it sweeps, the layout and scale of its samples, and the ranges of its settings.
/// </summary>
public interface IPulseDevice
{
    int CurrentSweepIndex();

    /// <summary>
    /// Firmware that takes several configurations at once; its data makes no single result table.
    /// </summary>
    bool HasBuildTimestamp();

    /// <summary>
    /// The four axes the device sweeps: frequency, duty cycle, current and edge.
    /// </summary>
    bool SupportsEnable();

    bool SupportsReset();

    bool SupportsDeviceInfo();

    bool SupportsParallel();

    /// <summary>
    /// A sweep runs: its settings are locked.
    /// </summary>
    bool IsSweeping();

    bool IsActive();

    float ClockFrequency();

    int SweepPulseCount();

    /// <summary>
    /// The samples of one channel in a snapshot.
    /// </summary>
    int MaxCode();

    double TimeBase();

    byte[] OutDigits();

    byte[] InDigits();

    Frequency MaxFrequency();

    Frequency StandardFrequency();

    Ratio MaxDutyRatio();

    Ratio StandardDutyRatio();

    Duration MaxPulseDuration();

    Duration StandardPulseDuration();

    ElectricCurrent MinCurrent();

    ElectricCurrent MaxCurrent();

    /// <summary>
    /// The smallest increment of a current sweep.
    /// </summary>
    ElectricCurrent StandardCurrent();
}
