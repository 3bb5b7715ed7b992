/*
 * Exposes the WinUSB pipe policies of one pipe, identified by an interface index and a pipe ID, as
 * typed get and set methods. Each accessor asks the owning DeviceHost for its WinUsbSession on
 * every call and passes the interface index, the pipe ID and a PipePolicyType to it, so no policy
 * value is cached in this class. Policies that apply to one direction first go through
 * EnsureInPipe or EnsureOutPipe, which test bit 7 (value 128) of the pipe ID and throw
 * NotSupportedException when the pipe has the wrong direction.
 */
using System;

public sealed class ChannelHandle
{
	/// <summary>
	/// Pipe ID in USB endpoint address form: bit 7 set (for example 0x81) marks an IN pipe, clear
	/// (for example 0x01) an OUT pipe.
	/// </summary>
	private readonly byte pipeId;

	private readonly int interfaceIndex;

	private DeviceHost host;

	/// <summary>
	/// Internal, so only code in the same assembly can create a handle; the host given here
	/// supplies the session for every later accessor.
	/// </summary>
	internal ChannelHandle(DeviceHost host, int interfaceIndex, byte pipeId)
	{
		this.pipeId = pipeId;
		this.interfaceIndex = interfaceIndex;
		this.host = host;
	}

	private void EnsureOutPipe()
	{
		if ((this.pipeId & 128) != 0)
		{
			throw new NotSupportedException(StringTable.Lookup(1354058017));
		}
	}

	private void EnsureInPipe()
	{
		if ((this.pipeId & 128) == 0)
		{
			throw new NotSupportedException(StringTable.Lookup(1354069728));
		}
	}

	public bool GetFlagFive()
	{
		// Partial reads, auto-flush and ignoring short packets are IN-pipe policies, so these
		// accessors reject OUT pipes before reaching the session.
		this.EnsureInPipe();
		return this.host.WinUsbSession().GetPipePolicyFlag(this.interfaceIndex, this.pipeId, PipePolicyType.AllowPartialReads);
	}

	public void SetFlagFive(bool value)
	{
		this.EnsureInPipe();
		this.host.WinUsbSession().SetPipePolicyFlag(this.interfaceIndex, this.pipeId, PipePolicyType.AllowPartialReads, value);
	}

	public bool GetFlagTwo()
	{
		// AutoClearStall has no direction check and works on IN and OUT pipes alike.
		return this.host.WinUsbSession().GetPipePolicyFlag(this.interfaceIndex, this.pipeId, PipePolicyType.AutoClearStall);
	}

	public void SetFlagTwo(bool value)
	{
		this.host.WinUsbSession().SetPipePolicyFlag(this.interfaceIndex, this.pipeId, PipePolicyType.AutoClearStall, value);
	}

	public bool GetFlagSix()
	{
		this.EnsureInPipe();
		return this.host.WinUsbSession().GetPipePolicyFlag(this.interfaceIndex, this.pipeId, PipePolicyType.AutoFlush);
	}

	public void SetFlagSix(bool value)
	{
		this.EnsureInPipe();
		this.host.WinUsbSession().SetPipePolicyFlag(this.interfaceIndex, this.pipeId, PipePolicyType.AutoFlush, value);
	}

	public bool GetFlagFour()
	{
		this.EnsureInPipe();
		return this.host.WinUsbSession().GetPipePolicyFlag(this.interfaceIndex, this.pipeId, PipePolicyType.IgnoreShortPackets);
	}

	public void SetFlagFour(bool value)
	{
		this.EnsureInPipe();
		this.host.WinUsbSession().SetPipePolicyFlag(this.interfaceIndex, this.pipeId, PipePolicyType.IgnoreShortPackets, value);
	}

	public int GetNumberThree()
	{
		return (int)this.host.WinUsbSession().GetPipePolicyValue(this.interfaceIndex, this.pipeId, PipePolicyType.PipeTransferTimeout);
	}

	public void SetNumberThree(int value)
	{
		// Negatives are rejected before the uint cast, since -1 would otherwise become 4294967295.
		if (value < 0)
		{
			throw new ArgumentOutOfRangeException(StringTable.Lookup(1354069670), StringTable.Lookup(1354069657));
		}
		this.host.WinUsbSession().SetPipePolicyValue(this.interfaceIndex, this.pipeId, PipePolicyType.PipeTransferTimeout, (uint)value);
	}

	public bool GetFlagSeven()
	{
		return this.host.WinUsbSession().GetPipePolicyFlag(this.interfaceIndex, this.pipeId, PipePolicyType.RawIo);
	}

	public void SetFlagSeven(bool value)
	{
		this.host.WinUsbSession().SetPipePolicyFlag(this.interfaceIndex, this.pipeId, PipePolicyType.RawIo, value);
	}

	public bool GetFlagOne()
	{
		// ShortPacketTerminate is the one OUT-only policy here, so IN pipes such as 0x81 throw.
		this.EnsureOutPipe();
		return this.host.WinUsbSession().GetPipePolicyFlag(this.interfaceIndex, this.pipeId, PipePolicyType.ShortPacketTerminate);
	}

	public void SetFlagOne(bool value)
	{
		this.EnsureOutPipe();
		this.host.WinUsbSession().SetPipePolicyFlag(this.interfaceIndex, this.pipeId, PipePolicyType.ShortPacketTerminate, value);
	}

	public int GetNumberEight()
	{
		// Read-only here; the session returns a uint, which is cast to int.
		return (int)this.host.WinUsbSession().GetPipePolicyValue(this.interfaceIndex, this.pipeId, PipePolicyType.MaximumTransferSize);
	}
}
