/// <summary>
/// Converts one field of a CSV record into a member's value and a value back into a field; the CSV
/// copy's converters derive from BaseConverter. Both halves share one name: the record writer finds
/// the writing half by reflection and the record creators call the reading half by name.
/// </summary>
internal abstract class ParameterBinder
{
    public abstract object __n7c63e75336e51cf9e6cd47b6(string text, Context row, MemberMap map);

    public abstract string __n7c63e75336e51cf9e6cd47b6(object value, Target row, MemberMap map);
}
