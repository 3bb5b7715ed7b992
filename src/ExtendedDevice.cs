using System;

/// <summary>
/// A waveform driver with a 12-bit CDAC (product id 3): its level takes every value from 1 to 4095,
/// as its windows' sliders offer. A binary identity reply leaves its settings as they are.
/// ServerSelection.CreateClient opens it.
/// </summary>
public class ExtendedDevice : WaveformDriver
{
    public ExtendedDevice(DeviceHost host) : base(host)
    {
    }

    public override short PhaseAngle(int value)
    {
        if (value < 1 || value > 4095)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050432), string.Format(StringTable.Lookup(1354050832), 1, 4095));
        }

        phaseSetting = (short)value;
        using (var command = CreateCommand(CommandId.AdjustCDAC))
        {
            command.WriteInt32(value);
            SendCommand(command);
        }

        return Frequency();
    }
}
