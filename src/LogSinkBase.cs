using System;
using System.Diagnostics;

/// <summary>
/// Takes the trace lines the JSON copy writes while it works; Level says how much is wanted.
/// </summary>
internal interface LogSinkBase
{
    TraceLevel Level();

    void Write(TraceLevel level, string message, Exception exception);
}
