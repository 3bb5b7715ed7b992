internal static class NumericChecks
{
    /// <summary>
    /// True for the whole-number types, which compare exactly as decimals; floating values are left
    /// to the approximate comparison.
    /// </summary>
    public static bool IsNumeric(object value)
    {
        switch (System.Convert.GetTypeCode(value))
        {
            case System.TypeCode.SByte:
            case System.TypeCode.Byte:
            case System.TypeCode.Int16:
            case System.TypeCode.UInt16:
            case System.TypeCode.Int32:
            case System.TypeCode.UInt32:
            case System.TypeCode.Int64:
            case System.TypeCode.UInt64:
                return true;
            default:
                return false;
        }
    }
}
