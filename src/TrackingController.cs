/*
 * Setters check each value's range, store it in base-class fields, then send it as a command
 * buffer. Replies arrive as a skipped lead byte and a response code, followed by fixed
 * five-character text fields. The identity reply sets the flags that gate OnUpdate and sends the
 * default settings. Samples replies fill a fixed 1900-entry table. Stop resets that fill count, so
 * later samples overwrite the table from index 0.
 */
using System;

/// <summary>
/// Drives the tracking device: sends setup commands, parses its replies by message code, and polls
/// the current, temperature and voltage in turn.
/// </summary>
internal sealed class TrackingController : DeviceDriver
{
    /// <summary>
    /// Selects the next poll request and stays within 0 to 2 between calls.
    /// </summary>
    internal byte cycleIndex;
    internal bool configLoaded;
    /// <summary>
    /// Number of table slots filled. Its upper bound is table.Length.
    /// </summary>
    internal short loadedCount;
    /// <summary>
    /// Fixed capacity. Samples that arrive after it is full are dropped.
    /// </summary>
    internal float[] table = new float[1900];

    /// <summary>
    /// RequestModel is sent at once. The identity reply then marks the config loaded and pushes the
    /// default settings.
    /// </summary>
    public TrackingController(DeviceHost host) : base(host)
    {
        this.SendCommand(CommandId.RequestModel);
    }

    public override short Frequency()
    {
        return this.phaseSetting;
    }

    public override void Stop()
    {
        // Only continuous mode is stopped. In any other state the call does nothing and keeps the
        // sample count.
        if (this.deviceState != DeviceState.Continuous)
            return;

        // Resetting the count makes IsTableFull false and lets new samples refill the table from
        // the start.
        this.loadedCount = 0;
        this.deviceState = DeviceState.Idle;
        this.SendCommand(CommandId.Stop);
    }

    public float[] GetTable()
    {
        return this.table;
    }

    public bool IsTableFull()
    {
        return this.loadedCount == this.table.Length;
    }

    /// <summary>
    /// Accepts 1 to 255 and sends it as one byte. Frequency() reads phaseSetting, so the return
    /// value equals the argument: PhaseAngle(5) returns 5.
    /// </summary>
    public override short PhaseAngle(int value)
    {
        int lower = 1;
        int upper = byte.MaxValue;
        string argument = StringTable.Lookup(1354050432);

        if (value < lower || value > upper)
            throw new ArgumentOutOfRangeException(argument, string.Format(StringTable.Lookup(1354050832), lower, upper));

        this.phaseSetting = Convert.ToInt16(value);

        using (var buffer = this.CreateCommand(CommandId.AdjustCDAC))
        {
            buffer.WriteLongAsByte(value);
            this.SendCommand(buffer);
        }

        return this.Frequency();
    }

    /// <summary>
    /// Accepts 0..255 but is sent as a short. It is stored in dutyCycleSetting, so Frequency() does
    /// not report it.
    /// </summary>
    public override void DutyCycle(int value)
    {
        int lower = 0;
        int upper = byte.MaxValue;
        string argument = StringTable.Lookup(1354050432);

        if (value < lower || value > upper)
            throw new ArgumentOutOfRangeException(argument, string.Format(StringTable.Lookup(1354050832), lower, upper));

        this.dutyCycleSetting = Convert.ToInt16(value);

        using (var buffer = this.CreateCommand(CommandId.SetDutyCycle))
        {
            buffer.WriteInt16FromLong(value);
            this.SendCommand(buffer);
        }
    }

    public override void Frequency(int value)
    {
        // The checked range is 100 to 25500. Both limits fit in a short, and divided by 100 they
        // give 1 and 255, the range of one byte.
        int lower = 100;
        int upper = 25500;
        string argument = StringTable.Lookup(1354050432);

        if (value < lower || value > upper)
            throw new ArgumentOutOfRangeException(argument, string.Format(StringTable.Lookup(1354050832), lower, upper));

        this.frequencySetting = Convert.ToInt16(value);

        using (CommandBuffer buffer = this.CreateCommand(CommandId.FrequencyAdjust))
        {
            // Integer division truncates, so 2550 is sent as 25 and 150 as 1.
            buffer.WriteLongAsByte(this.frequencySetting / 100);
            this.SendCommand(buffer);
        }
    }

    public override void SlewRate(int value)
    {
        // Accepts 0 to 255 and sends it as one byte.
        int lower = 0;
        int upper = byte.MaxValue;
        string argument = StringTable.Lookup(1354050432);

        if (value < lower || value > upper)
            throw new ArgumentOutOfRangeException(argument, string.Format(StringTable.Lookup(1354050832), lower, upper));

        this.slewRateSetting = Convert.ToInt16(value);

        using (var buffer = this.CreateCommand(CommandId.SlewAdjustment))
        {
            buffer.WriteLongAsByte(value);
            this.SendCommand(buffer);
        }
    }

    internal override void OnMessageReceived(object sender, ContextEventArgs e)
    {
        BinaryStreamReader reader = e.GetContext();
        // The first byte is discarded. The second selects how the rest of the message is parsed.
        reader.ReadByte();
        var code = (ResponseType) reader.ReadByte();

        switch (code)
        {
            case ResponseType.Current:
                // Each reading is five characters parsed with the current culture. If the text
                // fails to parse, the earlier value is kept.
                if (!double.TryParse(reader.ReadRawString(5), out var result1))
                    break;

                this.current = result1;
                break;
            case ResponseType.Temperature:
                if (!double.TryParse(reader.ReadRawString(5), out var result2))
                    break;

                this.temperature = result2;
                break;
            case ResponseType.Voltage:
            {
                double first;
                double second;

                // The voltage reply holds two five-character fields, input first, then output.
                // Neither value is updated unless both fields parse.
                if (!double.TryParse(reader.ReadRawString(5), out first) || !double.TryParse(reader.ReadRawString(5), out second))
                    break;

                this.inputVoltage = first;
                this.outputVoltage = second;
                break;
            }
            case ResponseType.Samples:
                // Once the table is full, further sample replies are ignored without being read.
                if (this.loadedCount < this.table.Length)
                {
                    // Only whole five-character fields are counted. For example, 23 available
                    // bytes give 4 fields, and the last 3 bytes stay unread.
                    int count = reader.GetAvailableBytes() / 5;

                    for (int index = 0; index < count && this.loadedCount < this.table.Length; index++)
                    {
                        float number;
                        // A field that fails to parse is skipped without using a slot, so the
                        // table holds only parsed values in arrival order.
                        if (float.TryParse(reader.ReadRawString(5), out number))
                            this.table[this.loadedCount++] = number;
                    }
                }
                break;
            case ResponseType.TextIdentity:
            {
                // Setting these enables polling in OnUpdate.
                this.configLoaded = true;
                this.isTextProtocol = true;

                // The first character is the mode flag. The four reads that follow consume and
                // discard nine more characters.
                string version = reader.ReadRawString(1);
                reader.ReadRawString(2);
                reader.ReadRawString(2);
                reader.ReadRawString(2);
                reader.ReadRawString(3);

                // Defaults are sent on every identity reply. A frequency of 100 goes out as the
                // byte 1.
                this.DutyCycle(1);
                this.Frequency(100);
                this.SlewRate(5);
                // Each default goes through its own range check and command. PhaseAngle(5) also
                // sets the value that Frequency() returns.
                this.PhaseAngle(5);

                // A null flag, or one matching neither table string, leaves deviceState as it was.
                if (version == null)
                    break;

                if (version == StringTable.Lookup(1354050378))
                    this.deviceState = DeviceState.Continuous;
                else if (version == StringTable.Lookup(1354050370))
                    this.deviceState = DeviceState.Sweep;
                break;
            }
        }
    }

    /// <summary>
    /// Each call sends one request, rotating through current, temperature and voltage.
    /// </summary>
    internal override void OnUpdate()
    {
        // Polling waits for the identity reply and stops while the device is idle, for example
        // after Stop.
        if (!this.configLoaded || !this.isTextProtocol || this.deviceState == DeviceState.Idle)
            return;

        // The old index chooses the request, and the incremented value is kept for the next call.
        byte current = this.cycleIndex;
        this.cycleIndex = (byte) (current + 1);

        switch (current)
        {
            case 0:
                this.SendCommand(CommandId.RequestCurrent);
                break;
            case 1:
                this.SendCommand(CommandId.RequestTemperature);
                break;
            case 2:
                this.SendCommand(CommandId.RequestVoltage);
                break;
        }

        // After the voltage request the index reaches 3 and returns to 0, so requests cycle
        // current, temperature, voltage.
        if (this.cycleIndex >= 3)
            this.cycleIndex = 0;
    }
}
