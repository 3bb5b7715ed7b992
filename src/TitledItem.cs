/// <summary>
/// Stores a title string and, when processed, passes itself to context.WriteTitledItem.
/// </summary>
internal sealed class TitledItem : LabeledItem
{
	private string title;

	public string Title() => title;

	public void Title(string value)
	{
		title = value;
	}

	public override void ProcessSelf(Context3 context)
	{
		context.WriteTitledItem(this);
	}
}
