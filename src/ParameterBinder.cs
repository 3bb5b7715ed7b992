/// <summary>
/// Converts one field of a CSV record into a member's value and a value back into a field; the CSV
/// copy's converters derive from BaseConverter. Both halves share one name: the record writer finds
/// the writing half by reflection and the record creators call the reading half by name.
/// </summary>
internal abstract class ParameterBinder
{
    public abstract object ConvertFromString(string text, Context row, MemberMap map);

    public abstract string ConvertToString(object value, Target row, MemberMap map);
}
