/// <summary>
/// The converter of Type members: a type is written by its name and is never read from text.
/// </summary>
internal sealed class TypeNameConverter : BaseConverter
{
}
