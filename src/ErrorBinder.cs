sealed class ErrorBinder : BaseConverter
{
    public override object Resolve(string text, Context position, MemberMap diagnostics)
    {
        // This converter never converts. Both directions always throw a ResolveException.
        string str = StringTable.Lookup(1354041480);
        throw new ResolveException(this, diagnostics, text, position.GetLocation(), str);
    }

    public override string Resolve(object value, Target type, MemberMap diagnostics)
    {
        string str = StringTable.Lookup(1354041480);
        throw new ResolveException(this, diagnostics, value, type.GetName(), str);
    }
}
