using System;

/// <summary>
/// One sample set of a recorded frame: when it was taken, and the samples of each channel.
/// </summary>
public sealed class SampleRecord
{
    public DateTime Time;
    public ushort[][] SensorReadings;
}
