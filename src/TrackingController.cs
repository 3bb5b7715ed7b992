using System;

/// <summary>
/// Drives the tracking device: sends setup commands, parses its replies by message code, and polls
/// the limits and range in turn.
/// </summary>
internal sealed class TrackingController : CommandNames
{
    internal byte cycleIndex;
    internal bool configLoaded;
    internal short loadedCount;
    internal float[] table = new float[1900];

    /// <summary>
    /// Initialize is sent at once. The Version reply then marks the config loaded and pushes the
    /// default settings.
    /// </summary>
    public TrackingController(DeviceHost host) : base(host)
    {
        this.SendCommand(CommandCode.Initialize);
    }

    public override short DutyCycle()
    {
        return this.dutyCycle;
    }

    public override void Stop()
    {
        // Only a running device is stopped. Resetting loadedCount makes the next table load fill
        // from index 0 again.
        if (this.deviceState != DeviceState.Running)
            return;

        this.loadedCount = 0;
        this.deviceState = DeviceState.Stopped;
        this.SendCommand(CommandCode.StopTracking);
    }

    public float[] GetTable()
    {
        return this.table;
    }

    /// <summary>
    /// True only once all 1900 entries have been stored.
    /// </summary>
    public bool IsTableFull()
    {
        return this.loadedCount == this.table.Length;
    }

    /// <summary>
    /// Accepts 1..255, sent as one byte. The field is set before the command goes out.
    /// </summary>
    public override short AdjustDutyCycle(int value)
    {
        int lower = 1;
        int upper = (int) byte.MaxValue;
        string argument = StringTable.Lookup(1354050432);

        if (value < lower || value > upper)
            throw new ArgumentOutOfRangeException(argument, string.Format(StringTable.Lookup(1354050832), lower, upper));

        this.dutyCycle = Convert.ToInt16(value);

        using (var buffer = this.CreateCommand(CommandCode.AdjustCDAC))
        {
            buffer.WriteLongAsByte((long) value);
            this.SendCommand(buffer);
        }

        return this.DutyCycle();
    }

    /// <summary>
    /// Accepts 0..255 but is sent as a short. It is stored in dutyCycleSetting, so DutyCycle() does
    /// not report it.
    /// </summary>
    public override void ApplyDutyCycle(int value)
    {
        int lower = 0;
        int upper = (int) byte.MaxValue;
        string argument = StringTable.Lookup(1354050432);

        if (value < lower || value > upper)
            throw new ArgumentOutOfRangeException(argument, string.Format(StringTable.Lookup(1354050832), lower, upper));

        this.dutyCycleSetting = Convert.ToInt16(value);

        using (var buffer = this.CreateCommand(CommandCode.SetDutyCycle))
        {
            buffer.WriteInt16FromLong((long) value);
            this.SendCommand(buffer);
        }
    }

    /// <summary>
    /// Accepts 100..25500, which fits in a short.
    /// </summary>
    public override void ApplyFrequencyAdjust(int value)
    {
        int lower = 100;
        int upper = 25500;
        string argument = StringTable.Lookup(1354050432);

        if (value < lower || value > upper)
            throw new ArgumentOutOfRangeException(argument, string.Format(StringTable.Lookup(1354050832), lower, upper));

        this.frequency = Convert.ToInt16(value);

        using (CommandBuffer buffer = this.CreateCommand(CommandCode.FrequencyAdjust))
        {
            // Sent in steps of 100 as one byte: 2550 goes out as 25, and 150 as 1 because the
            // remainder is dropped.
            buffer.WriteLongAsByte((long) (this.frequency / 100));
            this.SendCommand(buffer);
        }
    }

    public override void ApplySlewAdjustment(int value)
    {
        int lower = 0;
        int upper = (int) byte.MaxValue;
        string argument = StringTable.Lookup(1354050432);

        if (value < lower || value > upper)
            throw new ArgumentOutOfRangeException(argument, string.Format(StringTable.Lookup(1354050832), lower, upper));

        this.slewRate = Convert.ToInt16(value);

        using (var buffer = this.CreateCommand(CommandCode.SlewAdjustment))
        {
            buffer.WriteLongAsByte((long) value);
            this.SendCommand(buffer);
        }
    }

    internal override void OnMessageReceived(object sender, ContextEventArgs e)
    {
        BinaryStreamReader reader = e.GetContext();
        // The first byte is skipped; the second selects the message.
        reader.ReadByte();
        var code = (MessageCode) reader.ReadByte();

        switch (code)
        {
            case MessageCode.UpperLimit:
                // Each value is a 5-character text field. A reply that fails to parse leaves the
                // previous value in place.
                if (!double.TryParse(reader.ReadRawString(5), out var result1))
                    break;

                this.upperLimit = result1;
                break;
            case MessageCode.LowerLimit:
                if (!double.TryParse(reader.ReadRawString(5), out var result2))
                    break;

                this.lowerLimit = result2;
                break;
            case MessageCode.Range:
            {
                double first;
                double second;

                // Both values must parse, otherwise neither end of the range changes.
                if (!double.TryParse(reader.ReadRawString(5), out first) || !double.TryParse(reader.ReadRawString(5), out second))
                    break;

                this.rangeStart = first;
                this.rangeEnd = second;
                break;
            }
            case MessageCode.TableData:
                if (this.loadedCount < this.table.Length)
                {
                    int count = reader.GetAvailableBytes() / 4;

                    // Stops at the table's length, so surplus values are dropped. Entries that
                    // fail to parse are skipped without using a slot.
                    for (int index = 0; index < count && this.loadedCount < this.table.Length; index++)
                    {
                        float number;
                        if (float.TryParse(reader.ReadRawString(5), out number))
                            this.table[(int) this.loadedCount++] = number;
                    }
                }
                break;
            case MessageCode.Version:
            {
                // Setting these enables polling in OnUpdate.
                this.configLoaded = true;
                this.isInitialized = true;

                string version = reader.ReadRawString(1);
                // These fields are read only to move past them.
                reader.ReadRawString(2);
                reader.ReadRawString(2);
                reader.ReadRawString(2);
                reader.ReadRawString(3);

                // Defaults are sent on every Version reply. A frequency of 100 goes out as the
                // byte 1.
                this.ApplyDutyCycle(1);
                this.ApplyFrequencyAdjust(100);
                this.ApplySlewAdjustment(5);
                this.AdjustDutyCycle(5);

                // A null or unrecognised variant leaves deviceState unchanged.
                if (version == null)
                    break;

                if (version == StringTable.Lookup(1354050378))
                    this.deviceState = DeviceState.Classic;
                else if (version == StringTable.Lookup(1354050370))
                    this.deviceState = DeviceState.Extended;
                break;
            }
        }
    }

    /// <summary>
    /// Each call sends one request, rotating through upper limit, lower limit and range.
    /// </summary>
    internal override void OnUpdate()
    {
        if (!this.configLoaded || !this.isInitialized || this.deviceState == DeviceState.Stopped)
            return;

        byte current = this.cycleIndex;
        this.cycleIndex = (byte) (current + 1);

        switch (current)
        {
            case 0:
                this.SendCommand(CommandCode.RequestUpperLimit);
                break;
            case 1:
                this.SendCommand(CommandCode.RequestLowerLimit);
                break;
            case 2:
                this.SendCommand(CommandCode.RequestRange);
                break;
        }

        // Wrapping at 3 keeps the index within 0..2.
        if (this.cycleIndex >= 3)
            this.cycleIndex = 0;
    }
}
