using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// Registers a window for the arrival and removal messages (WM_DEVICECHANGE) of the devices of one
/// interface class, and reads the device path out of such a message. Only Windows sends these
/// messages: elsewhere registering does nothing and the notification handle stays zero.
/// </summary>
internal static class MessageReader
{
    private const int DeviceInterfaceType = 5;

    private const int WindowHandleRecipient = 0;

    [StructLayout(LayoutKind.Sequential)]
    private struct BroadcastHeader
    {
        public int Size;
        public int DeviceType;
        public int Reserved;
    }

    /// <summary>
    /// The device path starts at Name and runs to the end of the message's block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct BroadcastDeviceInterface
    {
        public int Size;
        public int DeviceType;
        public int Reserved;
        public Guid ClassGuid;
        public char Name;
    }

    private static bool HasDeviceMessages()
    {
        return Environment.OSVersion.Platform == PlatformID.Win32NT;
    }

    public static void RegisterNotifications(IntPtr windowHandle, Guid deviceClass, ref IntPtr notificationHandle)
    {
        if (!HasDeviceMessages())
        {
            return;
        }
        BroadcastDeviceInterface filter = new BroadcastDeviceInterface();
        filter.Size = Marshal.SizeOf(typeof(BroadcastDeviceInterface));
        filter.DeviceType = DeviceInterfaceType;
        filter.ClassGuid = deviceClass;
        IntPtr buffer = Marshal.AllocHGlobal(filter.Size);
        try
        {
            Marshal.StructureToPtr(filter, buffer, false);
            notificationHandle = RegisterDeviceNotification(windowHandle, buffer, WindowHandleRecipient);
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
        }
        if (notificationHandle == IntPtr.Zero)
        {
            throw DeviceException.FromLastError("Registering for device notifications failed.");
        }
    }

    public static void UnregisterNotifications(IntPtr notificationHandle)
    {
        if (!UnregisterDeviceNotification(notificationHandle))
        {
            throw DeviceException.FromLastError("Unregistering device notifications failed.");
        }
    }

    /// <summary>
    /// Returns null when the message is not about a device interface of deviceClass.
    /// </summary>
    public static string ReadName(Message message, Guid deviceClass)
    {
        BroadcastHeader header = (BroadcastHeader)Marshal.PtrToStructure(message.LParam, typeof(BroadcastHeader));
        if (header.DeviceType != DeviceInterfaceType)
        {
            return null;
        }
        BroadcastDeviceInterface device = (BroadcastDeviceInterface)Marshal.PtrToStructure(message.LParam, typeof(BroadcastDeviceInterface));
        if (device.ClassGuid != deviceClass)
        {
            return null;
        }
        int nameOffset = Marshal.OffsetOf(typeof(BroadcastDeviceInterface), "Name").ToInt32();
        return Marshal.PtrToStringUni(new IntPtr(message.LParam.ToInt64() + nameOffset));
    }

    [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern IntPtr RegisterDeviceNotification(IntPtr recipient, IntPtr notificationFilter, int flags);

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool UnregisterDeviceNotification(IntPtr handle);
}
