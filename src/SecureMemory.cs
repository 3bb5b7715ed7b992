using System.Runtime.CompilerServices;

/// <summary>
/// Overwrites a plain copy of a secret once it has been used.
/// </summary>
internal static class SecureMemory
{
    /// <summary>
    /// Not inlined, so the write to the caller's local is not dropped as dead.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Wipe(ref char value)
    {
        value = '\0';
    }
}
