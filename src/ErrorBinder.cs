sealed class ErrorBinder : BaseConverter
{
    public override object ConvertFromString(string text, Context position, MemberMap diagnostics)
    {
        // This converter never converts. Both directions always throw a ResolveException.
        string str = StringTable.Lookup(1354041480);
        throw new ResolveException(this, diagnostics, text, position.GetContext(), str);
    }

    public override string ConvertToString(object value, Target type, MemberMap diagnostics)
    {
        string str = StringTable.Lookup(1354041480);
        throw new ResolveException(this, diagnostics, value, type.GetContext(), str);
    }
}
