sealed class ErrorBinder : BaseConverter
{
    public override object __n7c63e75336e51cf9e6cd47b6(string text, Context position, MemberMap diagnostics)
    {
        // This converter never converts. Both directions always throw a ResolveException.
        string str = StringTable.Lookup(1354041480);
        throw new ResolveException(this, diagnostics, text, position.GetContext(), str);
    }

    public override string __n7c63e75336e51cf9e6cd47b6(object value, Target type, MemberMap diagnostics)
    {
        string str = StringTable.Lookup(1354041480);
        throw new ResolveException(this, diagnostics, value, type.GetContext(), str);
    }
}
