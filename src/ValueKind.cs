/// <summary>
/// The kind codes of the value wrappers (ObjectWrapper.GetKind): each wrapper passes its code to the
/// base constructor, and Merge switches on the code of the other wrapper to pick the cast.
/// </summary>
internal static class ValueKind
{
    public const int Double = 0;
    public const int Int32 = 1;
    public const int Object = 2;
    public const int Int64 = 3;
    public const int IntPtr = 4;
    public const int SByte = 5;
    public const int Int16 = 6;
    public const int UInt32 = 9;
    public const int Boolean = 13;
    public const int Byte = 14;
    public const int UIntPtr = 15;
    public const int UInt64 = 19;
    public const int Char = 20;
    public const int Single = 24;
    public const int Enum = 25;
}
