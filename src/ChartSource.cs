using System;

/// <summary>
/// Runs the device through the state in ebr. Initialize and Pause act only from Idle, and Shutdown
/// acts from any other state. Each Apply method range-checks its value, stores it and sends one
/// command.
/// </summary>
public sealed class ChartSource : CommandNames
{
    internal byte phaseIndex;
    internal bool isConfigured;

    /// <inheritdoc/>
    public override short ScaledCdacValue()
    {
        // The cast truncates, so 200 gives 300 and 1 gives 1, not 1.5.
        return (short)(ebs * 1.5);
    }

    /// <inheritdoc/>
    public override void Initialize()
    {
        if (ebr != DeviceState.Idle)
        {
            return;
        }
        // The state becomes Running before Start is sent. If a stored value read below is out of
        // range, the Apply call throws after Start has already gone out.
        ebr = DeviceState.Running;
        __n7438306635f65ae9f86e3d79(CommandCode.Start);
        ApplyDutyCycle((int)__ndd28d40f6bf3747d5682501f());
        ApplyFrequencyAdjust((int)__nc3b464f2939eeff98ce92a1f());
        ApplyCdac((int)__nf729e8cb2784e126e9856c0a());
        ApplySlewAdjustment((int)__n846dd83ef069b0aec6e25232());
    }

    /// <inheritdoc/>
    public override void Pause()
    {
        if (ebr != DeviceState.Idle)
        {
            return;
        }
        ebr = DeviceState.Paused;
        __n7438306635f65ae9f86e3d79(CommandCode.Pause);
    }

    /// <inheritdoc/>
    public override void Shutdown()
    {
        if (ebr == DeviceState.Idle)
        {
            return;
        }
        // Stop is sent before the state is reset, so if the send throws, the state stays as it
        // was.
        __n7438306635f65ae9f86e3d79(CommandCode.Stop);
        ebr = DeviceState.Idle;
    }

    #region Set Values
    /// <inheritdoc/>
    public override short ApplyCdac(int value)
    {
        int lowerBound = 1;
        int upperBound = 255;
        // Validations
        if (value < lowerBound || value > upperBound)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050432), string.Format(StringTable.Lookup(1354050832), lowerBound, upperBound));
        }
        // The value is stored before the command is sent, so a failed send still leaves the new
        // value stored.
        ebs = (short)value;
        using (CommandBuffer buffer = eca(CommandCode.AdjustCDAC))
        {
            buffer.WriteInt64AsInt32((long)value);
            SendCommand(buffer);
        }
        return ScaledCdacValue();
    }

    /// <inheritdoc/>
    public override void ApplyDutyCycle(int value)
    {
        int lowerBound = 0;
        int upperBound = 255;
        // Validations
        if (value < lowerBound || value > upperBound)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050432), string.Format(StringTable.Lookup(1354050832), lowerBound, upperBound));
        }
        ebt = (short)value;
        using (CommandBuffer buffer = eca(CommandCode.SetDutyCycle))
        {
            buffer.WriteInt64AsInt32((long)value);
            SendCommand(buffer);
        }
    }

    /// <inheritdoc/>
    public override void ApplyFrequencyAdjust(int value)
    {
        int lowerBound = 100;
        // 25500 still fits in a short, and the wire value is the value divided by 100.
        int upperBound = 25500;
        // Validations
        if (value < lowerBound || value > upperBound)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050432), string.Format(StringTable.Lookup(1354050832), lowerBound, upperBound));
        }
        ebu = (short)value;
        using (CommandBuffer buffer = eca(CommandCode.FrequencyAdjust))
        {
            // Integer division drops the remainder: 12345 is sent as 123, and the full range
            // becomes 1 to 255 on the wire.
            buffer.WriteInt64AsInt32((long)(ebu / 100));
            SendCommand(buffer);
        }
    }

    /// <inheritdoc/>
    public override void ApplySlewAdjustment(int value)
    {
        int lowerBound = 0;
        int upperBound = 255;
        // Validations
        if (value < lowerBound || value > upperBound)
        {
            throw new ArgumentOutOfRangeException(StringTable.Lookup(1354050432), string.Format(StringTable.Lookup(1354050832), lowerBound, upperBound));
        }
        ebv = (short)value;
        using (CommandBuffer buffer = eca(CommandCode.SlewAdjustment))
        {
            buffer.WriteInt64AsInt32((long)value);
            SendCommand(buffer);
        }
    }
    #endregion

    /// <inheritdoc/>
    internal override void OnMessageReceived(object sender, ContextEventArgs e)
    {
        BinaryStreamReader reader = e.GetContext();
        // The first byte is skipped, and the second byte selects the message. Codes not listed are
        // ignored.
        reader.ReadByte();
        MessageCode code = (MessageCode)reader.ReadByte();
        switch (code)
        {
            case MessageCode.Current:
                {
                    double current;
                    // The field is five characters, parsed with the current culture. If it fails
                    // to parse, the last reading is kept.
                    if (double.TryParse(reader.ReadRawString(5), out current))
                    {
                        ebw = current;
                    }
                    break;
                }
            case MessageCode.Temperature:
                {
                    double temperature;
                    if (double.TryParse(reader.ReadRawString(5), out temperature))
                    {
                        ebx = temperature;
                    }
                    break;
                }
            case MessageCode.Voltage:
                {
                    double first;
                    double second;
                    // Both fields must parse before either value changes. If the first fails, the
                    // second is not read.
                    if (double.TryParse(reader.ReadRawString(5), out first) && double.TryParse(reader.ReadRawString(5), out second))
                    {
                        eby = first;
                        ebz = second;
                    }
                    break;
                }
            case MessageCode.Status:
                {
                    // Both flags must be set before OnUpdate starts polling.
                    isConfigured = true;
                    bzx = true;
                    string mode = reader.ReadRawString(1);
                    // After the one-character mode, the fields of 2, 2, 2 and 3 characters are
                    // skipped.
                    reader.ReadRawString(2);
                    reader.ReadRawString(2);
                    reader.ReadRawString(2);
                    reader.ReadRawString(3);
                    // Every Status message resends these defaults. Frequency 100 goes on the wire
                    // as 1.
                    ApplyDutyCycle(1);
                    ApplyFrequencyAdjust(100);
                    ApplySlewAdjustment(5);
                    ApplyCdac(1);
                    // A mode matching neither value leaves the state unchanged.
                    if (mode == StringTable.Lookup(1354050378))
                    {
                        ebr = DeviceState.Running;
                    }
                    else if (mode == StringTable.Lookup(1354050370))
                    {
                        ebr = DeviceState.Paused;
                    }
                    break;
                }
        }
    }

    /// <inheritdoc/>
    internal override void OnUpdate()
    {
        if (!isConfigured || !bzx)
        {
            return;
        }
        // One query is sent per call, in the order current, temperature, voltage. Polling stays
        // off until a Status message sets both flags.
        switch (phaseIndex++)
        {
            case 0:
                __n7438306635f65ae9f86e3d79(CommandCode.QueryCurrent);
                break;
            case 1:
                __n7438306635f65ae9f86e3d79(CommandCode.QueryTemperature);
                break;
            case 2:
                __n7438306635f65ae9f86e3d79(CommandCode.QueryVoltage);
                break;
        }
        // After 0, 1 and 2 the index reaches 3 and wraps to 0. An index of 3 or more on entry
        // sends nothing and resets it.
        if (phaseIndex >= 3)
        {
            phaseIndex = 0;
        }
    }
}
