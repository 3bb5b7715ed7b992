/*
 * Discovers devices that expose ServiceGuid and keeps a static registry of them, keyed by the
 * metadata author. DiscoverAll refreshes the registry in passes. Entries seen in a pass are
 * stamped with that pass's tick, new devices get an entry built from a temporarily opened
 * DeviceHost, and entries not seen are removed. The constructor reads descriptor text, sets Kind
 * from the first three serial characters and, for some devices, builds an address and rewrites
 * Identifier. CreateClient opens a fresh host and picks a client class by minor version; if this
 * throws, it shows the innermost error in a message box.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;

internal sealed class ServerSelection
{
    /// <summary>
    /// Static, so every caller of DiscoverAll sees and updates the same registry.
    /// </summary>
    private static ConcurrentDictionary<string, ServerSelection> servers = new ConcurrentDictionary<string, ServerSelection>();

    public static Guid ServiceGuid = new Guid(StringTable.Lookup(1354061526));

    private readonly MetadataReader metadata;
    /// <summary>
    /// Tick of the last discovery pass that saw this device, compared for equality with the current
    /// pass during the sweep.
    /// </summary>
    public uint LastSeenTick;
    public readonly string ServiceType;
    public readonly string ServiceName;
    public byte Kind;
    public string Identifier;
    private string address;

    public ServerSelection(MetadataReader metadata, DeviceHost host, uint tick)
    {
        this.metadata = metadata;
        ServiceType = host.GetDescriptor().Manufacturer;
        Identifier = this.metadata.GetAuthor();
        ServiceName = host.GetDescriptor().SerialNumber;
        LastSeenTick = tick;

        // The serial number needs at least three characters; otherwise Substring throws, and
        // DiscoverAll skips that device.
        string prefix = ServiceName.Substring(0, 3);
        if (prefix == StringTable.Lookup(1354049757))
        {
            Kind = 1;
        }
        else if (prefix == StringTable.Lookup(1354049751))
        {
            Kind = 2;
        }
        else
        {
            Kind = 0;
        }

        // Address and identifier are rewritten only for minor version 32 or a serial prefix giving
        // Kind 1 or 2.
        if (metadata.GetMinorVersion() == 32 || Kind != 0)
        {
            string date = host.GetStringDescriptor(4);
            string time = host.GetStringDescriptor(5);
            string kindPrefix = Kind == 2 ? StringTable.Lookup(1354049816) : StringTable.Lookup(1354049828);
            // The date descriptor needs at least ten characters. When its first ten match a fixed
            // string the address is a fixed value; otherwise it joins the kind prefix, the date
            // with spaces turned into hyphens, and the time with colons turned into hyphens.
            SetAddress(date.Substring(0, 10) == StringTable.Lookup(1354049737)
                ? StringTable.Lookup(1354049804)
                : kindPrefix + StringTable.Lookup(1354043310) + date.Replace(' ', '-') + StringTable.Lookup(1354043310) + time.Replace(':', '-'));
            // Kind 1 gives 33; Kind 2, or minor version 32 with Kind 0, gives 64. The number is
            // formatted into Identifier.
            int portNumber = Kind == 1 ? 33 : 64;
            Identifier = Identifier.Replace(
                StringTable.Lookup(1354061563),
                StringTable.Lookup(1354061546) + portNumber.ToString(StringTable.Lookup(1354061533)));
            if (metadata.GetMinorVersion() == 32)
            {
                Log.Write(this);
            }
        }
    }

    public static IReadOnlyDictionary<string, ServerSelection> DiscoverAll()
    {
        // Every entry touched in this pass receives exactly this value, which the sweep below
        // relies on.
        uint tick = (uint)Environment.TickCount;
        foreach (MetadataReader metadata in DeviceHost.Enumerate(ServiceGuid))
        {
            // Only metadata with major version 30890 is considered.
            if (metadata.GetMajorVersion() == 30890)
            {
                if (servers.TryGetValue(metadata.GetAuthor(), out ServerSelection existing))
                {
                    existing.LastSeenTick = tick;
                }
                else
                {
                    // A device whose host cannot be opened, or whose constructor throws, is
                    // skipped without notice and tried again on the next pass.
                    try
                    {
                        using (var host = new DeviceHost(metadata))
                        {
                            // The host is disposed right after construction, so the entry keeps
                            // only the metadata. If the key was added concurrently, TryAdd leaves
                            // the existing entry in place.
                            servers.TryAdd(metadata.GetAuthor(), new ServerSelection(metadata, host, tick));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        // ConcurrentDictionary allows entries to be removed while it is being enumerated.
        foreach (KeyValuePair<string, ServerSelection> pair in servers)
        {
            if (pair.Value.LastSeenTick != tick)
            {
                servers.TryRemove(pair.Key, out ServerSelection removed);
            }
        }

        // The live registry is returned, so later passes change what callers see.
        return servers;
    }

    public int GetPort()
    {
        // Returns the minor version, the same number CreateClient switches on, or -1 without
        // metadata.
        if (metadata == null)
        {
            return -1;
        }

        return metadata.GetMinorVersion();
    }

    public string GetDeviceId()
    {
        return metadata.GetAuthor();
    }

    public string GetAddress()
    {
        return address;
    }

    protected void SetAddress(string value)
    {
        address = value;
    }

    public DeviceBase CreateClient()
    {
        try
        {
            var host = new DeviceHost(metadata);
            host.Configure(33, 34, 1, 1);
            // Minor versions not listed fall through and return null without any message.
            switch (metadata.GetMinorVersion())
            {
                case 1:
                    return new DeviceController(host);
                case 2:
                    // Version 2 yields WaveformDriver only for a product name equal to a fixed
                    // string; any other product gets FirmwareFlasher.
                    if (host.GetDescriptor().Product == StringTable.Lookup(1354061481))
                    {
                        return new WaveformDriver(host);
                    }

                    return new FirmwareFlasher(host);
                case 3:
                    return new ExtendedDevice(host);
                case 4:
                    return new BasicDevice(host);
                case 5:
                    return new ChartSource(host);
                case 16:
                case 21:
                    return new AnalogDevice(host);
                case 32:
                    return new ReadOnlyItem(host);
                case 33:
                    return new PulseController(host);
                case 34:
                    return new DeviceLink(host);
                case 35:
                    return new StatusReporter(host);
                case 64:
                    return new PulseGenerator(host);
                case 20529:
                    return new FirmwareFlasher(host);
            }
        }
        catch (Exception ex)
        {
            // Wrapped exceptions are unwrapped so the message box shows the innermost cause.
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
            }

            MessageBox.Show(ex.Message, StringTable.Lookup(1354061460), MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        return null;
    }
}
