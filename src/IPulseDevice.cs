/// <summary>
/// A pulse device whose results the sweep and the channel heat map read (PulseController,
/// PulseGenerator). Here only the members the heat map window calls: the pulses of a sweep step,
/// the voltage scale of the samples, and the channel order of the primary and secondary waveforms.
/// </summary>
public interface IPulseDevice
{
    int SweepPulseCount();

    double TimeBase();

    byte[] OutDigits();

    byte[] InDigits();
}
