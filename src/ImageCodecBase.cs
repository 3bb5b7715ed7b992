/// <summary>
/// Abstract base for codecs that also take part in hit testing. It stores display settings (a pixel
/// color, transparency, a compression flag and three text fields) behind get/set pairs and turns a
/// point query into a FormatMatch. Subclasses supply writing, the read lifecycle steps and, by
/// overriding FindCandidate, the actual lookup.
/// </summary>
internal abstract class ImageCodecBase : FormatterBase
{
	private ArgbColor pixel;

	private bool isTransparent;

	private string label;

	private bool isCompressed;

	private string title;

	private string description;

	protected ImageCodecBase()
	{
		SetIsTransparent(true);
		SetPixel(NamedColors.Transparent);
		SetIsCompressed(true);
	}

	public ArgbColor GetPixel() => this.pixel;
    public void SetPixel(ArgbColor value) => this.pixel = value;

    public bool GetIsTransparent() => this.isTransparent;
	public void SetIsTransparent(bool value) => this.isTransparent = value;
    
	public string GetLabel() => this.label;
	public void SetLabel(string value) => this.label = value;

    public bool GetIsCompressed() => this.isCompressed;
	public void SetIsCompressed(bool value) => this.isCompressed = value;

    public string GetTitle() => this.title;
	public void SetTitle(string value) => this.title = value;

    public string GetDescription() => this.description;
	public void SetDescription(string value) => this.description = value;

    public abstract void Write(RenderContext context);

	public abstract void WriteWith(RenderContext context, Bounds bounds);

	public virtual HitResult FindCandidate(Point2D point, bool exact)
	{
		// This default finds nothing, so ResolveItemCore returns null unless a subclass overrides
		// this method.
		return null;
	}

	protected override FormatMatch ResolveItemCore(HitTestArgs args)
	{
		// The exact lookup runs first, and the loose one runs only when the exact lookup returns
		// null.
		HitResult result = FindCandidate(args.Item(), true) ?? FindCandidate(args.Item(), false);
		if (result != null)
		{
			// A candidate farther from the query point than Weight is rejected; for example, a
			// distance of 5 with a weight of 3 gives null.
			if (result.GetPosition().DistanceTo(args.Item()) > args.Weight())
			{
				return null;
			}
			return new FormatMatch(this, result.GetPosition(), result.GetItem(), result.GetIndex());
		}
		return null;
	}

	protected internal abstract bool CanRead();

	protected internal abstract void Reset2();

	protected internal abstract bool TryReadChunk(Element3 element);

	protected internal abstract void ReadHeader();

	protected internal abstract void ReadData();

	protected internal abstract void Finish();

	protected internal abstract void Flush();

	protected internal abstract void Close();
}
