/*
 * Listens on a window handle, registers through MessageReader for notifications tied to a
 * device-class Guid, and forwards one message to a registration object. Given a Control, it
 * attaches when the control's handle is created and unregisters when that handle is destroyed;
 * given a raw handle, it attaches at once. The notification handle is released on handle
 * destruction, on message 130 and on Dispose.
 */
using System;
using System.Windows.Forms;

internal sealed class HotKeyBinding : NativeWindow, IDisposable
{
	private readonly HotKeyRegistration registration;

	private Guid deviceClass;

	private IntPtr notificationHandle;

	public HotKeyBinding(HotKeyRegistration registration, Control control, Guid deviceClass)
	{
		this.deviceClass = deviceClass;
		control.HandleCreated += new EventHandler(this.OnHandleCreated);
		control.HandleDestroyed += new EventHandler(this.OnHandleDestroyed);
		this.registration = registration;
	}

	public HotKeyBinding(HotKeyRegistration registration, IntPtr handle, Guid deviceClass)
	{
		this.deviceClass = deviceClass;
		this.Attach(handle);
		this.registration = registration;
	}

	private void OnHandleCreated(object sender, EventArgs e)
	{
		try
		{
			IntPtr intPtr = ((Control)sender).Handle;
			this.Attach(intPtr);
		}
		catch (DeviceException innerException)
		{
			// A DeviceException from Attach is rethrown wrapped in HotKeyException.
			throw new HotKeyException(StringTable.Lookup(1354059331), innerException);
		}
	}

	private void OnHandleDestroyed(object sender, EventArgs e)
	{
		try
		{
			this.Unregister();
		}
		catch (DeviceException innerException)
		{
			throw new HotKeyException(StringTable.Lookup(1354059775), innerException);
		}
	}

	private void Attach(IntPtr handle)
	{
		this.AssignHandle(handle);
		// Re-attaching releases the earlier registration first, so only one notification handle is
		// held at a time.
		if (this.notificationHandle != IntPtr.Zero)
		{
			MessageReader.UnregisterNotifications(this.notificationHandle);
			this.notificationHandle = IntPtr.Zero;
		}
		MessageReader.RegisterNotifications(handle, this.deviceClass, ref this.notificationHandle);
	}

	private void Unregister()
	{
		if (this.notificationHandle != IntPtr.Zero)
		{
			MessageReader.UnregisterNotifications(this.notificationHandle);
			this.notificationHandle = IntPtr.Zero;
		}
	}

	protected override void WndProc(ref Message message)
	{
		int num = message.Msg;
		if (num != 130)
		{
			// Message 537 goes to the registration; every message, these two included, still
			// reaches base.WndProc.
			if (num == 537)
			{
				this.registration.HandleMessage(message);
			}
		}
		else
		{
			this.Unregister();
		}
		base.WndProc(ref message);
	}

	public void Dispose()
	{
		this.ReleaseHandle(true);
		GC.SuppressFinalize(this);
	}

	protected void ReleaseHandle(bool disposing)
	{
		if (this.notificationHandle != IntPtr.Zero)
		{
			MessageReader.UnregisterNotifications(this.notificationHandle);
			this.notificationHandle = IntPtr.Zero;
		}
	}
}
