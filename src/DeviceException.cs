/*
 * Exception for device failures that can wrap a Win32Exception built from a given error code or
 * from the last Win32 error.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

internal sealed partial class DeviceException : Exception
{
    public DeviceException(string message) : base(message)
    {
    }

    public DeviceException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Call this immediately after the failing native call, before another call can replace the
    /// last error.
    /// </summary>
    public static DeviceException FromLastError(string message)
    {
        return FromErrorCode(message, Marshal.GetLastWin32Error());
    }

    public static DeviceException FromErrorCode(string message, int errorCode)
    {
        return new DeviceException(message, new Win32Exception(errorCode));
    }
}
