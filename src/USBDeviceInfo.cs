using System;
using System.Linq;
using MadWizard.WinUSBNet;

/// <summary>
/// Contains information about a USB device, without holding a handle on the device
/// </summary>
public sealed class UsbDeviceInfo
{
    private string _path;

    private int _vid;
    private int _pid;

    private string _manufacturer;
    private string _product;
    private string _serial;

    private byte _deviceClass;
    private byte _deviceSubClass;
    private byte _deviceProtocol;

    private USBBaseClass _baseClass;

    /// <summary>
    /// Create a device information block from a path.
    /// </summary>
    internal UsbDeviceInfo(string path, DeviceDescriptor header,
        string manufacturer, string product, string serial)
    {
        this._path = path;

        // Vendor and product IDs are widened to int so the public properties do not expose the
        // descriptor's types.
        this._vid = header.VendorID;
        this._pid = header.ProductID;
        this._manufacturer = manufacturer;
        this._product = product;
        this._serial = serial;

        this._deviceClass = header.Class;
        this._deviceSubClass = header.SubClass;
        this._deviceProtocol = header.Protocol;

        // Starts as Unknown and is replaced only when the descriptor's class byte is a defined
        // USBBaseClass value; the raw byte stays available in DeviceClass.
        this._baseClass = USBBaseClass.Unknown;

        // See if the base class is a standard one.  If so, report that.
        if (Enum.IsDefined(typeof(USBBaseClass), (int)header.Class))
            this._baseClass = (USBBaseClass)(int)header.Class;
    }

    /// <summary>
    /// Gets the path of this device.
    /// </summary>
    public string DevicePath { get { return _path; } }

    /// <summary>
    /// Gets either device name, device serial, or the path.
    /// </summary>
    public string Key
    {
        // Prefers "Product::Manufacturer", then the product alone, then the serial, and finally
        // the path, so the value is never null as long as the path is not null.
        get
        {
            if (this.Manufacturer != null && this.Product != null)
            {
                return this.Product + "::" + this.Manufacturer;
            }
            else if (this.Product != null)
            {
                return this.Product;
            }
            else if (this.SerialNumber != null)
            {
                return this.SerialNumber;
            }
            else
            {
                return this.DevicePath;
            }
        }
    }

    public int VendorId { get { return _vid; } }

    public int ProductId { get { return _pid; } }

    public string Manufacturer { get { return _manufacturer; } }

    public string Product { get { return _product; } }

    public string SerialNumber { get { return _serial; } }


    public byte DeviceClass { get { return _deviceClass; } }

    public byte DeviceSubClass { get { return _deviceSubClass; } }

    public byte DeviceProtocol { get { return _deviceProtocol; } }

    /// <summary>
    /// Gets base class if the base class is one of those standard classes.
    /// </summary>
    public USBBaseClass BaseClass { get { return _baseClass; } }
}
