/// <summary>
/// Carries a byte payload plus an int length and offset and a long timestamp; setters store values
/// as given, with nothing tying length or offset to the payload.
/// </summary>
internal sealed class DataChunk : ChunkSource
{
	private int length;

	private byte[] payload;

	private long timestamp;

	private int offset;

	public int GetLength()
	{
		return length;
	}

	public void SetLength(int value)
	{
		length = value;
	}

	public byte[] GetPayload()
	{
		return payload;
	}

	public void SetPayload(byte[] value)
	{
		payload = value;
	}

	public long GetTimestamp()
	{
		return timestamp;
	}

	public void SetTimestamp(long value)
	{
		timestamp = value;
	}

	public int GetOffset()
	{
		return offset;
	}

	public void SetOffset(int value)
	{
		offset = value;
	}
}
