/// <summary>
/// Mutable holder for three integers (width, height, depth) and two doubles (scale, offset), each
/// with its own getter and setter. No value is checked, derived or tied to another, so any number,
/// including zero or a negative, is stored exactly as given.
/// </summary>
internal sealed class ReadingSet
{
	private int width;

	private int height;

	private int depth;

	private double scale;

	private double offset;

	public int GetWidth()
	{
		ReadingSet readingSet = this;
		int result = readingSet.width;
		return result;
	}

	public void SetWidth(int value)
	{
		this.width = value;
	}

	public int GetHeight()
	{
		ReadingSet readingSet = this;
		int result = readingSet.height;
		return result;
	}

	public void SetHeight(int value)
	{
		this.height = value;
	}

	public int GetDepth()
	{
		ReadingSet readingSet = this;
		int result = readingSet.depth;
		return result;
	}

	public void SetDepth(int value)
	{
		this.depth = value;
	}

	public double GetScale()
	{
		ReadingSet readingSet = this;
		double result = readingSet.scale;
		return result;
	}

	public void SetScale(double value)
	{
		this.scale = value;
	}

	public double GetOffset()
	{
		ReadingSet readingSet = this;
		double result = readingSet.offset;
		return result;
	}

	public void SetOffset(double value)
	{
		this.offset = value;
	}
}
