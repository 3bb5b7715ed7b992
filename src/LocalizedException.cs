using System;

internal sealed partial class LocalizedException : Exception
{
    private LocalizedException(string message) : base(message)
    {
    }
}
