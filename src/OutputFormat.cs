using System;

/// <summary>
/// Which member values are written and read: Ignore leaves out members that hold their default,
/// Visible fills missing members with their default on reading; All does both.
/// </summary>
[Flags]
internal enum OutputFormat
{
    Include = 0,
    Ignore = 1,
    Visible = 2,
    All = Ignore | Visible
}
