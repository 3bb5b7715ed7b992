// Stand-in for the program's hidden-string table, whose data is not in the repository.
// Lookup returns a placeholder made from the id alone: 32 hex digits (it parses as a Guid and
// holds no format braces). There is no table and no decoder.
internal static class StringTable
{
    public static string Lookup(int id)
    {
        return id.ToString("x32");
    }
}
