/*
 * Device wrapper that sends configuration and text commands and turns each incoming reply into a
 * status string raised through statusChanged. SendConfiguration stores the range, limits and other
 * settings it sends, and OnMessageReceived reads those stored values to build the status. A reply
 * before any configuration therefore reports zeros and the default range text. Once SendText sets
 * textMode, it stays set for the life of the object, and replies report only a fixed string.
 */
using System;
using System.Threading;

public sealed class StatusReporter : DeviceBase
{
	public StatusReporter(DeviceHost host) : base(host)
	{
	}

	/// <summary>
	/// Lock-free add: the handler is combined with the current delegate and installed only if no
	/// other thread changed the field meanwhile. Otherwise the loop retries with the newer value.
	/// </summary>
	public void AddStatusChangedHandler(EventHandler<string> value)
	{
		EventHandler<string> eventHandler = statusChanged;
		EventHandler<string> e;
		do
		{
			e = eventHandler;
			EventHandler<string> value2 = (EventHandler<string>)Delegate.Combine(e, value);
			eventHandler = Interlocked.CompareExchange(ref statusChanged, value2, e);
		}
		while (eventHandler != e);
	}

	public void RemoveStatusChangedHandler(EventHandler<string> value)
	{
		EventHandler<string> eventHandler = statusChanged;
		EventHandler<string> e;
		do
		{
			e = eventHandler;
			EventHandler<string> value2 = (EventHandler<string>)Delegate.Remove(e, value);
			eventHandler = Interlocked.CompareExchange(ref statusChanged, value2, e);
		}
		while (eventHandler != e);
	}

	internal override void OnMessageReceived(object sender, ContextEventArgs e)
	{
		BinaryStreamReader reader = e.GetContext();
		// A reply is ignored unless its first byte is 1. Otherwise 8 characters and 16 bytes
		// follow, and the bytes are shown as 24 Base64 characters.
		if (reader.ReadByte() != 1)
		{
			return;
		}
		string text = reader.ReadRawString(8);
		string text2 = Convert.ToBase64String(reader.ReadBytes(16));
		string arg;
		switch (maxRange)
		{
		case 2:
			arg = StringTable.Lookup(1354049674);
			break;
		case 20:
			arg = StringTable.Lookup(1354049652);
			break;
		case 200:
			arg = StringTable.Lookup(1354049638);
			break;
		case 1000:
			arg = StringTable.Lookup(1354049631);
			break;
		default:
			arg = StringTable.Lookup(1354049573);
			break;
		}
		string text3 = arg;
		if (textMode)
		{
			statusChanged?.Invoke(this, StringTable.Lookup(1354049953));
		}
		else
		{
			statusChanged?.Invoke(this, string.Format(StringTable.Lookup(1354060963), text3, text, text2, currentAlarm, rangeOffset, warningLimit, rotationRate, noise));
		}
	}

	internal override void OnUpdate()
	{
	}

	internal CommandBuffer CreateMessage(CommandKind cmd)
	{
		return new CommandBuffer(cmd, 0);
	}

	public void SendText(string barcode)
	{
		textMode = true;
		using (CommandBuffer buffer = CreateMessage(CommandKind.CHANGE_HWREV))
		{
			buffer.WriteFixedString(barcode, 4);
			SendCommand(buffer);
		}
	}

	public void SendConfiguration(int maxRange, string chipType, float currentAlarm, float warningLimit, int rotationRate, float noise)
	{
		// The range is stored before it is checked, so a rejected range still changes the text
		// that later replies report.
		this.maxRange = maxRange;
		float num;
		switch (maxRange)
		{
		case 2:
			num = 0f;
			break;
		case 20:
			num = 0f;
			break;
		case 200:
			num = 0f;
			break;
		case 1000:
			num = 250f;
			break;
		default:
			throw new ArgumentException(StringTable.Lookup(1354061265), StringTable.Lookup(1354061222));
		}
		float num2 = num;
		using (CommandBuffer buffer = CreateMessage(CommandKind.CONFIGURE_DEVICE))
		{
			buffer.WriteInt32(maxRange);
			buffer.WriteFixedString(chipType, 4);
			rangeOffset = num2;
			buffer.WriteSingle(rangeOffset);
			this.warningLimit = warningLimit;
			buffer.WriteSingle(this.warningLimit);
			this.rotationRate = rotationRate;
			buffer.WriteInt32(this.rotationRate);
			this.noise = noise;
			buffer.WriteSingle(this.noise);
			// currentAlarm is kept only for the status text and is not written to the buffer.
			this.currentAlarm = currentAlarm;
			SendCommand(buffer);
		}
	}

	private int maxRange;

	private bool textMode;

	private EventHandler<string> statusChanged;

	private float currentAlarm;

	private float rangeOffset;

	private float warningLimit;

	private int rotationRate;

	private float noise;

	internal enum CommandKind : byte
	{
		NONE = 0,
		CONFIGURE_DEVICE = 1,
		CHANGE_HWREV = 2
	}
}
