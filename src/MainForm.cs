using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

/// <summary>
/// The main window. Its dock area, in the program's docking theme, holds the device list and the
/// windows the menu and the list open; the log window is made at start so that
/// FormRegistry has a sink from the first line on. The device list shows what
/// ServerSelection.DiscoverAll finds, every second and whenever Windows reports a device coming or
/// going; opening an entry opens the device.
/// </summary>
public sealed class MainForm : Form
{
    private readonly LogForm logForm = new LogForm();

    private readonly ListView deviceList = new ListView();

    private readonly DockPanel dockPanel = new DockPanel();

    private readonly Timer refreshTimer = new Timer();

    private readonly HotKeyRegistration deviceNotifier;

    public MainForm()
    {
        MenuStrip menu = new MenuStrip();
        ToolStripMenuItem view = new ToolStripMenuItem("&View");
        view.DropDownItems.Add("&Log", null, (sender, e) => ShowWindow(logForm));
        view.DropDownItems.Add("&Pulse chart", null, (sender, e) => ShowWindow(new MainForm2()));
        menu.Items.Add(view);
        ToolStripMenuItem server = new ToolStripMenuItem("&Server");
        server.DropDownItems.Add("&Login...", null, (sender, e) => ShowLogin());
        server.DropDownItems.Add("Server &picker...", null, (sender, e) => ShowServerDialog(() => new ServerPickerForm(new BranchSelection(AppSettings.ServerHost))));
        server.DropDownItems.Add("&About...", null, (sender, e) => ShowServerDialog(() => new AboutForm()));
        menu.Items.Add(server);
        AppSettings.ApplyTheme(new ToolStrip[] { menu });
        MainMenuStrip = menu;
        deviceList.View = View.Details;
        deviceList.FullRowSelect = true;
        deviceList.MultiSelect = false;
        deviceList.Sorting = SortOrder.Ascending;
        deviceList.Dock = DockStyle.Fill;
        deviceList.Columns.Add("Device", 300);
        deviceList.Columns.Add("Product id", 70);
        deviceList.Columns.Add("Serial number", 100);
        deviceList.Columns.Add("Manufacturer", 90);
        deviceList.Columns.Add("Address", 200);
        deviceList.ItemActivate += (sender, e) => OpenDevice((ServerSelection)deviceList.SelectedItems[0].Tag);
        dockPanel.Dock = DockStyle.Fill;
        dockPanel.DocumentStyle = DocumentStyle.DockingWindow;
        dockPanel.Theme = AppSettings.Theme.GetCurrent().GetDocking();
        Controls.Add(dockPanel);
        Controls.Add(menu);
        DockContent devices = new DockContent { Text = "Devices", CloseButton = false, CloseButtonVisible = false };
        devices.Controls.Add(deviceList);
        devices.Show(dockPanel, DockState.Document);
        Text = Application.ProductName;
        ClientSize = new Size(800, 560);
        // The log window only hides when the user closes it, so that it stays the sink.
        logForm.FormClosing += (sender, e) =>
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                logForm.Hide();
            }
        };
        FormRegistry.LogInfo(Application.ProductName + " " + Application.ProductVersion);
        deviceNotifier = new HotKeyRegistration(this, ServerSelection.ServiceGuid);
        deviceNotifier.AddPressedHandler((sender, e) => RefreshDevices());
        deviceNotifier.AddReleasedHandler((sender, e) => RefreshDevices());
        refreshTimer.Interval = 1000;
        refreshTimer.Tick += (sender, e) => RefreshDevices();
        refreshTimer.Start();
        RefreshDevices();
    }

    /// <summary>
    /// Entries are keyed by device path: a device that stays keeps its entry and its selection.
    /// </summary>
    private void RefreshDevices()
    {
        IReadOnlyDictionary<string, ServerSelection> devices = ServerSelection.DiscoverAll();
        foreach (ListViewItem item in deviceList.Items.Cast<ListViewItem>().ToArray())
        {
            if (!devices.ContainsKey(item.Name))
            {
                deviceList.Items.Remove(item);
            }
        }
        foreach (KeyValuePair<string, ServerSelection> pair in devices)
        {
            if (!deviceList.Items.ContainsKey(pair.Key))
            {
                ServerSelection device = pair.Value;
                ListViewItem item = new ListViewItem(new[] { device.Identifier, device.GetPort().ToString(), device.ServiceName, device.ServiceType, device.GetAddress() });
                item.Name = pair.Key;
                item.Tag = device;
                deviceList.Items.Add(item);
            }
        }
    }

    /// <summary>
    /// CreateClient shows why when it cannot open the device. A StatusReporter opens in a
    /// PageLoaderForm, a WaveformDriver (BasicDevice and ExtendedDevice among them) in a
    /// DeviceSettingsForm, a PulseController in a DeviceTestForm and a PulseGenerator in a
    /// ProgressForm; any other device says it has no window.
    /// </summary>
    private void OpenDevice(ServerSelection selection)
    {
        DeviceBase device = selection.CreateClient();
        if (device == null)
        {
            return;
        }
        if (device is StatusReporter reporter)
        {
            ShowWindow(new PageLoaderForm(reporter));
            return;
        }
        if (device is WaveformDriver driver)
        {
            ShowWindow(new DeviceSettingsForm(driver));
            return;
        }
        if (device is PulseController controller)
        {
            ShowWindow(new DeviceTestForm(controller));
            return;
        }
        if (device is PulseGenerator generator)
        {
            ShowWindow(new ProgressForm(generator));
            return;
        }
        device.Dispose();
        MessageBox.Show(this, device.GetType().Name + ": this device has no window.", Text);
    }

    /// <summary>
    /// The login, server picker and about windows talk to the login server: Log connects first,
    /// unless it is connected. The login window closes at once when that fails.
    /// </summary>
    private void ShowLogin()
    {
        Log.Connect();
        using (LoginForm login = new LoginForm())
        {
            if (login.ShowDialog(this) == DialogResult.OK)
            {
                Text = Application.ProductName + " - " + login.UserName;
            }
        }
    }

    private void ShowServerDialog(Func<Form> create)
    {
        Log.Connect();
        using (Form dialog = create())
        {
            dialog.ShowDialog(this);
        }
    }

    /// <summary>
    /// The program's own windows dock: the log along the bottom, the others as tabs beside the
    /// device list.
    /// </summary>
    private void ShowWindow(Form window)
    {
        if (window is BaseForm content)
        {
            content.Show(dockPanel, window == logForm ? DockState.DockBottom : DockState.Document);
            return;
        }
        if (!window.Visible)
        {
            window.Show(this);
        }
        window.Activate();
    }
}
