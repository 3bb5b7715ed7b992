/*
 * Talks to a device through DeviceBase by sending framed commands and turning incoming replies
 * into text for subscribers. Configure stores the sample rate, which later picks the label in
 * reply text, and SendText switches replies to a fixed notice.
 */
using System;
using System.Threading;

public sealed class DeviceLink : DeviceBase
{
	internal enum Command : byte
	{
		NONE = 0,
		CONFIGURE_DEVICE = 1,
		CHANGE_HWREV = 2
	}

	private int rate;

	private bool revisionChangeRequested;

	private EventHandler<string> messageReceived;

	public DeviceLink(DeviceHost host) : base(host)
	{
	}

	public void AddMessageHandler(EventHandler<string> handler)
	{
		// Lock-free add: combine the handler with the current list and publish only if no other
		// thread replaced the list meanwhile, otherwise retry with the newer list.
		EventHandler<string> eventHandler = messageReceived;
		EventHandler<string> previous;
		do
		{
			previous = eventHandler;
			EventHandler<string> value = (EventHandler<string>)Delegate.Combine(previous, handler);
			eventHandler = Interlocked.CompareExchange(ref messageReceived, value, previous);
		}
		while (eventHandler != previous);
	}

	public void RemoveMessageHandler(EventHandler<string> handler)
	{
		EventHandler<string> eventHandler = messageReceived;
		EventHandler<string> previous;
		do
		{
			previous = eventHandler;
			EventHandler<string> value = (EventHandler<string>)Delegate.Remove(previous, handler);
			eventHandler = Interlocked.CompareExchange(ref messageReceived, value, previous);
		}
		while (eventHandler != previous);
	}

	internal override void OnMessageReceived(object sender, ContextEventArgs e)
	{
		BinaryStreamReader reader = e.GetContext();
		// Only replies whose first byte is 1 are handled; all others are dropped silently.
		if (reader.ReadByte() != 1)
		{
			return;
		}
		// The reply then carries 8 raw characters and 16 bytes, and the bytes become a
		// 24-character Base64 string.
		string text = reader.ReadRawString(8);
		string text2 = Convert.ToBase64String(reader.ReadBytes(16));
		int num = rate;
		string text3;
		switch (num)
		{
		case 1:
			text3 = StringTable.Lookup(1354049681);
			break;
		case 5:
			text3 = StringTable.Lookup(1354049667);
			break;
		case 25:
			text3 = StringTable.Lookup(1354049645);
			break;
		case 1000:
			text3 = StringTable.Lookup(1354049631);
			break;
		default:
			text3 = StringTable.Lookup(1354049573);
			break;
		}
		string formattedScriptype = text3;
		// Nothing in this class clears the flag, so after one SendText call every reply yields the
		// fixed message.
		if (!revisionChangeRequested)
		{
			messageReceived?.Invoke(this, StringTable.Lookup(1354049566) + formattedScriptype + StringTable.Lookup(1354042301) + text + StringTable.Lookup(1354049992) + text2 + StringTable.Lookup(1354049987));
		}
		else
		{
			messageReceived?.Invoke(this, StringTable.Lookup(1354049953));
		}
	}

	internal override void OnUpdate()
	{
	}

	internal CommandBuffer CreateCommand(Command command)
	{
		return new CommandBuffer(command, 0);
	}

	public void SendText(string revision)
	{
		revisionChangeRequested = true;
		using (CommandBuffer command = CreateCommand(Command.CHANGE_HWREV))
		{
			command.WriteFixedString(revision, 4);
			SendCommand(command);
		}
	}

	public void Configure(int sampleRate, string name, float value)
	{
		// The rate is stored before validation, so an unsupported rate still replaces it before
		// the ArgumentException is thrown.
		rate = sampleRate;
		float bandwidth;
		float coefficient;
		// Only 1, 5, 25 and 1000 are accepted; bandwidth is half the rate for the first three (25
		// gives 12.5) and 100 for 1000.
		switch (sampleRate)
		{
		case 1000:
			bandwidth = 100f;
			coefficient = 0.015f;
			break;
		case 1:
			bandwidth = 0.5f;
			coefficient = 2.008f;
			break;
		case 5:
			bandwidth = 2.5f;
			coefficient = 0.478f;
			break;
		case 25:
			bandwidth = 12.5f;
			coefficient = 0.108f;
			break;
		default:
			throw new ArgumentException(StringTable.Lookup(1354049912), StringTable.Lookup(1354049875));
		}
		using (CommandBuffer command = CreateCommand(Command.CONFIGURE_DEVICE))
		{
			// Payload order is rate, 4-character name, value, coefficient, bandwidth; the using
			// block disposes the buffer after sending.
			command.WriteInt32(sampleRate);
			command.WriteFixedString(name, 4);
			command.WriteSingle(value);
			command.WriteSingle(coefficient);
			command.WriteSingle(bandwidth);
			SendCommand(command);
		}
	}
}
