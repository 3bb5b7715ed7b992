/*
 * Lets the user control a waveform device from a window and shows what the device reports back.
 * Trackbars send slew rate, duty cycle, frequency and phase to the device whenever their values
 * change, and three buttons start or stop continuous, sweep and burst output. A background worker,
 * started on Load, polls the device's readback values into text boxes through the UI thread. A
 * device disconnect or closing the form cancels that worker, and closing also disposes the device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

public sealed class DeviceSettingsForm : BaseForm
{
    /// <summary>
    /// Owned by this form: it is disposed in FormClosing, so it must not be reused after the window
    /// closes.
    /// </summary>
    public WaveformDriver Device;

    /// <summary>
    /// Gets its DoWork handler and cancellation support in the constructor and is started only by
    /// the Load handler.
    /// </summary>
    public BackgroundWorker backgroundWorker = new BackgroundWorker();

    private IContainer components;

    private TrackBar frequencyTrackBar;

    private TrackBar slewRateTrackBar;

    private Button continuousButton;

    private GroupBox readbackGroupBox;

    private TextBox frequencyTextBox;

    private TextBox slewRateTextBox;

    private GroupBox phaseGroupBox;

    private TextBox phaseTextBox;

    private GroupBox dutyCycleGroupBox;

    private TextBox dutyCycleTextBox;

    private Label slewRateLabel;

    private Label dutyCycleLabel;

    private Label frequencyLabel;

    private ToolTip toolTip;

    private TrackBar phaseTrackBar;

    private Label phaseLabel;

    private Button sweepButton;

    private Button burstButton;

    private TrackBar dutyCycleTrackBar;

    private Button dataButton;

    public DeviceSettingsForm(WaveformDriver Item)
    {
        this.InitializeComponent();
        base.BackColor = AppSettings.Theme.GetCurrent().GetPalette().GetBackColor();
        base.ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
        this.phaseGroupBox.ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
        this.dutyCycleGroupBox.ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
        this.readbackGroupBox.ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
        this.Device = Item;
        // Lets the form cancel polling and close itself when the device goes away.
        this.Device.AddDisconnected(new EventHandler<EventArgs>(this.Device_Disconnected));
        // The burst button stays visible only for BasicDevice.
        if (!(Item is BasicDevice))
        {
            this.burstButton.Visible = false;
        }
        if (Item is ExtendedDevice)
        {
            // ExtendedDevice widens the phase range from 30..120 to 30..4095; the minimum is
            // unchanged.
            this.phaseTrackBar.Maximum = 4095;
        }
        base.Text = this.Device.GetDisplayName();
        this.backgroundWorker.DoWork += new DoWorkEventHandler(this.BackgroundWorker_DoWork);
        this.backgroundWorker.WorkerSupportsCancellation = true;
    }

    /// <summary>
    /// Polling loop on the worker thread. The step counter cycles through four slots: 0 reads
    /// phase, 1 reads duty cycle, 2 reads slew rate and frequency, and 3 reads nothing. Each slot
    /// is followed by a 35 ms sleep, so one full cycle takes at least 140 ms. Reads run through
    /// Invoke so the text boxes are touched only on the UI thread. Any exception from Invoke or a
    /// read ends the loop.
    /// </summary>
    private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        int step = 0;
        while (!this.backgroundWorker.CancellationPending)
        {
            try
            {
                int current = step;
                step = current + 1;
                switch (current)
                {
                    case 0:
                        this.phaseTextBox.Invoke(new Action(this.UpdatePhaseText));
                        break;
                    case 1:
                        this.dutyCycleTextBox.Invoke(new Action(this.UpdateDutyCycleText));
                        break;
                    case 2:
                        this.slewRateTextBox.Invoke(new Action(this.UpdateSlewRateText));
                        this.frequencyTextBox.Invoke(new Action(this.UpdateFrequencyText));
                        break;
                }
            }
            catch
            {
                break;
            }
            // After slot 3 the counter reaches 4 and is reset here, so slot 3 serves as an idle
            // pause.
            if (step > 3)
            {
                step = 0;
            }
            Thread.Sleep(35);
        }
    }

    private void DeviceSettingsForm_Load(object sender, EventArgs e)
    {
        this.backgroundWorker.RunWorkerAsync();
    }

    /// <summary>
    /// Toggles continuous output and is ignored while a burst or sweep runs. From Idle it starts
    /// output and locks the other two modes. In any other state it stops the device and unlocks
    /// them. The trackbars stay enabled, so settings can change during continuous output.
    /// </summary>
    private void continuousButton_Click(object sender, EventArgs e)
    {
        if (this.Device.GetState() == DeviceState.Burst || this.Device.GetState() == DeviceState.Sweep)
        {
            return;
        }
        if (this.Device.GetState() == DeviceState.Idle)
        {
            this.Device.StartContinuous();
            this.sweepButton.Enabled = false;
            this.burstButton.Enabled = false;
            return;
        }
        this.Device.Stop();
        this.sweepButton.Enabled = true;
        this.burstButton.Enabled = true;
    }

    /// <summary>
    /// Works like the continuous toggle, but a sweep also locks the duty, slew and frequency
    /// trackbars. Phase stays adjustable.
    /// </summary>
    private void sweepButton_Click(object sender, EventArgs e)
    {
        if (this.Device.GetState() == DeviceState.Continuous || this.Device.GetState() == DeviceState.Burst)
        {
            return;
        }
        if (this.Device.GetState() == DeviceState.Idle)
        {
            this.continuousButton.Enabled = false;
            this.burstButton.Enabled = false;
            this.dutyCycleTrackBar.Enabled = false;
            this.slewRateTrackBar.Enabled = false;
            this.frequencyTrackBar.Enabled = false;
            this.Device.StartSweep();
            return;
        }
        this.Device.Stop();
        this.continuousButton.Enabled = true;
        this.burstButton.Enabled = true;
        this.dutyCycleTrackBar.Enabled = true;
        this.slewRateTrackBar.Enabled = true;
        this.frequencyTrackBar.Enabled = true;
    }

    /// <summary>
    /// A burst locks all four trackbars in addition to the other two mode buttons, and the stop
    /// path unlocks them all.
    /// </summary>
    private void burstButton_Click(object sender, EventArgs e)
    {
        if (this.Device.GetState() == DeviceState.Continuous || this.Device.GetState() == DeviceState.Sweep)
        {
            return;
        }
        if (this.Device.GetState() == DeviceState.Idle)
        {
            this.continuousButton.Enabled = false;
            this.sweepButton.Enabled = false;
            this.dutyCycleTrackBar.Enabled = false;
            this.slewRateTrackBar.Enabled = false;
            this.frequencyTrackBar.Enabled = false;
            this.phaseTrackBar.Enabled = false;
            this.Device.StartBurst();
            return;
        }
        this.Device.Stop();
        this.continuousButton.Enabled = true;
        this.sweepButton.Enabled = true;
        this.dutyCycleTrackBar.Enabled = true;
        this.slewRateTrackBar.Enabled = true;
        this.frequencyTrackBar.Enabled = true;
        this.phaseTrackBar.Enabled = true;
    }

    /// <summary>
    /// Maps trackbar positions 1..11 to the slew value sent to the device. Positions 1..8 give
    /// position times 5, so 4 gives 20. Position 9 gives 55, 10 gives 80 and 11 gives 100.
    /// </summary>
    private void slewRateTrackBar_ValueChanged(object sender, EventArgs e)
    {
        int num = 1;
        if (this.slewRateTrackBar.Value < 9)
        {
            num = (byte)(this.slewRateTrackBar.Value * 5);
        }
        else if (this.slewRateTrackBar.Value == 9)
        {
            num = 55;
        }
        else if (this.slewRateTrackBar.Value == 10)
        {
            num = 80;
        }
        else if (this.slewRateTrackBar.Value == 11)
        {
            num = 100;
        }
        // The label shows the mapped value, not the trackbar position.
        this.slewRateLabel.Text = string.Format(StringTable.Lookup(1353980194), num);
        this.Device.SlewRate(num);
    }

    private void dutyCycleTrackBar_ValueChanged(object sender, EventArgs e)
    {
        this.dutyCycleLabel.Text = string.Format(StringTable.Lookup(1353980165), this.dutyCycleTrackBar.Value);
        // The raw position, 1..200, goes to the device unchanged.
        this.Device.DutyCycle(this.dutyCycleTrackBar.Value);
    }

    private void frequencyTrackBar_ValueChanged(object sender, EventArgs e)
    {
        this.frequencyLabel.Text = string.Format(StringTable.Lookup(1353975533), this.frequencyTrackBar.Value);
        // The raw position, 100..2500, goes to the device unchanged.
        this.Device.Frequency(this.frequencyTrackBar.Value);
    }

    private void phaseTrackBar_ValueChanged(object sender, EventArgs e)
    {
        this.phaseLabel.Text = string.Format(StringTable.Lookup(1353975510), this.phaseTrackBar.Value);
        // The label follows every value, but only multiples of 5 are sent to the device.
        if (this.phaseTrackBar.Value % 5 == 0)
        {
            this.Device.PhaseAngle(this.phaseTrackBar.Value);
        }
    }

    private void TrackBar_Scroll(object sender, EventArgs e)
    {
        TrackBar trackBar = sender as TrackBar;
        // Snaps the dragged value to the nearest multiple of TickFrequency. On the frequency bar
        // (step 100), 1249 gives round(12.49) = 12, so 1200. Math.Round rounds halves to even, so
        // 1250 also gives 1200. The slew and duty bars keep the default TickFrequency of 1, so
        // snapping leaves them unchanged. Assigning Value raises ValueChanged, which sends the
        // snapped value to the device.
        trackBar.Value = trackBar.TickFrequency * Convert.ToInt32(Math.Round(trackBar.Value / (double)trackBar.TickFrequency));
        this.toolTip.SetToolTip(trackBar, string.Format(StringTable.Lookup(1354098406), trackBar.Value));
    }

    /// <summary>
    /// Can be raised off the UI thread, so closing is marshalled through Invoke.
    /// </summary>
    private void Device_Disconnected(object sender, EventArgs e)
    {
        this.backgroundWorker.CancelAsync();
        this.Invoke(new Action(this.CloseForm));
    }

    private void DeviceSettingsForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        this.backgroundWorker.CancelAsync();
        // Disposing the device here ties the device's lifetime to this window.
        this.Device.Dispose();
    }

    /// <summary>
    /// Clicking either readback box refreshes both slew rate and frequency at once, outside the
    /// polling cycle.
    /// </summary>
    private void readbackTextBox_Click(object sender, EventArgs e)
    {
        this.slewRateTextBox.Text = string.Format(StringTable.Lookup(1353980131), this.Device.ReadSlewRate());
        this.frequencyTextBox.Text = string.Format(StringTable.Lookup(1353980104), this.Device.ReadFrequency());
    }

    private void phaseTextBox_Click(object sender, EventArgs e)
    {
        this.phaseTextBox.Text = string.Format(StringTable.Lookup(1353980085), this.Device.ReadPhaseAngle());
    }

    private void dutyCycleTextBox_Click(object sender, EventArgs e)
    {
        this.dutyCycleTextBox.Text = string.Format(StringTable.Lookup(1353980068), this.Device.ReadDutyCycle());
    }

    private void dataButton_Click(object sender, EventArgs e)
    {
    }

    private void dataButton_MouseClick(object sender, MouseEventArgs e)
    {
        // The list window and the file below each get their own GetWaveformData call.
        DataListForm dataListForm = new DataListForm(this.Device.GetWaveformData());
        dataListForm.Show();
        SaveFileDialog saveFileDialog = new SaveFileDialog();
        try
        {
            saveFileDialog.Filter = StringTable.Lookup(1353975476);
            // Cancelling the dialog leaves the list window open and writes nothing.
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // File.CreateText overwrites any existing file with the chosen name.
            StreamWriter streamWriter = File.CreateText(saveFileDialog.FileName);
            try
            {
                List<short> source = new List<short>();
                source.AddRange(this.Device.GetWaveformData());
                // The first sample uses one format and every later sample uses a second format, so
                // any separator goes only between values.
                streamWriter.Write(string.Format(StringTable.Lookup(1354098406), source[0]));
                for (int i = 1; i < source.Count; i++)
                {
                    streamWriter.Write(string.Format(StringTable.Lookup(1353975430), source[i]));
                }
            }
            finally
            {
                if (streamWriter != null)
                {
                    ((IDisposable)streamWriter).Dispose();
                }
            }
        }
        finally
        {
            saveFileDialog.Dispose();
        }
    }

    /// <summary>
    /// The components container owns the tooltip, so disposing it releases the tooltip too.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// The trackbar ranges and TickFrequency values set here determine what the ValueChanged and
    /// Scroll handlers receive.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        this.slewRateTrackBar = new TrackBar();
        this.frequencyTrackBar = new TrackBar();
        this.continuousButton = new Button();
        this.readbackGroupBox = new GroupBox();
        this.frequencyTextBox = new TextBox();
        this.slewRateTextBox = new TextBox();
        this.phaseGroupBox = new GroupBox();
        this.phaseTextBox = new TextBox();
        this.dutyCycleGroupBox = new GroupBox();
        this.dutyCycleTextBox = new TextBox();
        this.slewRateLabel = new Label();
        this.dutyCycleLabel = new Label();
        this.frequencyLabel = new Label();
        this.toolTip = new ToolTip(this.components);
        this.phaseTrackBar = new TrackBar();
        this.phaseLabel = new Label();
        this.sweepButton = new Button();
        this.burstButton = new Button();
        this.dutyCycleTrackBar = new TrackBar();
        this.dataButton = new Button();
        ((ISupportInitialize)this.slewRateTrackBar).BeginInit();
        ((ISupportInitialize)this.frequencyTrackBar).BeginInit();
        this.readbackGroupBox.SuspendLayout();
        this.phaseGroupBox.SuspendLayout();
        this.dutyCycleGroupBox.SuspendLayout();
        ((ISupportInitialize)this.phaseTrackBar).BeginInit();
        ((ISupportInitialize)this.dutyCycleTrackBar).BeginInit();
        base.SuspendLayout();
        this.slewRateTrackBar.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.slewRateTrackBar.Location = new Point(14, 28);
        this.slewRateTrackBar.Maximum = 11;
        this.slewRateTrackBar.Minimum = 1;
        this.slewRateTrackBar.Name = StringTable.Lookup(1353975418);
        this.slewRateTrackBar.Size = new Size(275, 45);
        this.slewRateTrackBar.TabIndex = 0;
        this.slewRateTrackBar.TickStyle = TickStyle.None;
        this.slewRateTrackBar.Value = 1;
        this.slewRateTrackBar.Scroll += new EventHandler(this.TrackBar_Scroll);
        this.slewRateTrackBar.ValueChanged += new EventHandler(this.slewRateTrackBar_ValueChanged);
        this.frequencyTrackBar.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.frequencyTrackBar.LargeChange = 100;
        this.frequencyTrackBar.Location = new Point(14, 117);
        this.frequencyTrackBar.Maximum = 2500;
        this.frequencyTrackBar.Minimum = 100;
        this.frequencyTrackBar.Name = StringTable.Lookup(1353975403);
        this.frequencyTrackBar.Size = new Size(275, 45);
        this.frequencyTrackBar.SmallChange = 100;
        this.frequencyTrackBar.TabIndex = 2;
        this.frequencyTrackBar.TickFrequency = 100;
        this.frequencyTrackBar.TickStyle = TickStyle.None;
        this.frequencyTrackBar.Value = 100;
        this.frequencyTrackBar.Scroll += new EventHandler(this.TrackBar_Scroll);
        this.frequencyTrackBar.ValueChanged += new EventHandler(this.frequencyTrackBar_ValueChanged);
        this.continuousButton.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.continuousButton.Font = new Font(StringTable.Lookup(1354063478), 11.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.continuousButton.Location = new Point(14, 187);
        this.continuousButton.Name = StringTable.Lookup(1353975381);
        this.continuousButton.Size = new Size(275, 60);
        this.continuousButton.TabIndex = 1;
        this.continuousButton.Text = StringTable.Lookup(1353975369);
        this.continuousButton.UseVisualStyleBackColor = true;
        this.continuousButton.Click += new EventHandler(this.continuousButton_Click);
        this.readbackGroupBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.readbackGroupBox.Controls.Add(this.frequencyTextBox);
        this.readbackGroupBox.Controls.Add(this.slewRateTextBox);
        this.readbackGroupBox.Location = new Point(14, 340);
        this.readbackGroupBox.Name = StringTable.Lookup(1353980039);
        this.readbackGroupBox.Size = new Size(275, 88);
        this.readbackGroupBox.TabIndex = 3;
        this.readbackGroupBox.TabStop = false;
        this.readbackGroupBox.Text = StringTable.Lookup(1353980021);
        this.frequencyTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.frequencyTextBox.Location = new Point(8, 53);
        this.frequencyTextBox.Name = StringTable.Lookup(1353980000);
        this.frequencyTextBox.Size = new Size(258, 23);
        this.frequencyTextBox.TabIndex = 1;
        this.frequencyTextBox.Text = StringTable.Lookup(1353979985);
        this.frequencyTextBox.Click += new EventHandler(this.readbackTextBox_Click);
        this.slewRateTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.slewRateTextBox.Location = new Point(8, 23);
        this.slewRateTextBox.Name = StringTable.Lookup(1353979966);
        this.slewRateTextBox.Size = new Size(258, 23);
        this.slewRateTextBox.TabIndex = 0;
        this.slewRateTextBox.Text = StringTable.Lookup(1353979951);
        this.slewRateTextBox.Click += new EventHandler(this.readbackTextBox_Click);
        this.phaseGroupBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.phaseGroupBox.Controls.Add(this.phaseTextBox);
        this.phaseGroupBox.Location = new Point(14, 436);
        this.phaseGroupBox.Name = StringTable.Lookup(1353979924);
        this.phaseGroupBox.Size = new Size(275, 55);
        this.phaseGroupBox.TabIndex = 4;
        this.phaseGroupBox.TabStop = false;
        this.phaseGroupBox.Text = StringTable.Lookup(1354061374);
        this.phaseTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.phaseTextBox.Location = new Point(8, 22);
        this.phaseTextBox.Name = StringTable.Lookup(1353979913);
        this.phaseTextBox.Size = new Size(259, 23);
        this.phaseTextBox.TabIndex = 0;
        this.phaseTextBox.Text = StringTable.Lookup(1353980414);
        this.phaseTextBox.Click += new EventHandler(this.phaseTextBox_Click);
        this.dutyCycleGroupBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.dutyCycleGroupBox.Controls.Add(this.dutyCycleTextBox);
        this.dutyCycleGroupBox.Location = new Point(14, 498);
        this.dutyCycleGroupBox.Name = StringTable.Lookup(1353980397);
        this.dutyCycleGroupBox.Size = new Size(275, 46);
        this.dutyCycleGroupBox.TabIndex = 5;
        this.dutyCycleGroupBox.TabStop = false;
        this.dutyCycleGroupBox.Text = StringTable.Lookup(1353980383);
        this.dutyCycleTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.dutyCycleTextBox.Location = new Point(8, 16);
        this.dutyCycleTextBox.Name = StringTable.Lookup(1353980367);
        this.dutyCycleTextBox.Size = new Size(258, 23);
        this.dutyCycleTextBox.TabIndex = 0;
        this.dutyCycleTextBox.Text = StringTable.Lookup(1353980348);
        this.dutyCycleTextBox.Click += new EventHandler(this.dutyCycleTextBox_Click);
        this.slewRateLabel.AutoSize = true;
        this.slewRateLabel.Location = new Point(19, 10);
        this.slewRateLabel.Name = StringTable.Lookup(1353975357);
        this.slewRateLabel.Size = new Size(104, 15);
        this.slewRateLabel.TabIndex = 6;
        this.slewRateLabel.Text = StringTable.Lookup(1353975345);
        this.dutyCycleLabel.AutoSize = true;
        this.dutyCycleLabel.Location = new Point(19, 54);
        this.dutyCycleLabel.Name = StringTable.Lookup(1353975322);
        this.dutyCycleLabel.Size = new Size(91, 15);
        this.dutyCycleLabel.TabIndex = 7;
        this.dutyCycleLabel.Text = StringTable.Lookup(1353975307);
        this.frequencyLabel.AutoSize = true;
        this.frequencyLabel.Location = new Point(19, 99);
        this.frequencyLabel.Name = StringTable.Lookup(1353980334);
        this.frequencyLabel.Size = new Size(108, 15);
        this.frequencyLabel.TabIndex = 8;
        this.frequencyLabel.Text = StringTable.Lookup(1353975793);
        this.phaseTrackBar.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.phaseTrackBar.LargeChange = 10;
        this.phaseTrackBar.Location = new Point(14, 159);
        this.phaseTrackBar.Maximum = 120;
        this.phaseTrackBar.Minimum = 30;
        this.phaseTrackBar.Name = StringTable.Lookup(1353980303);
        this.phaseTrackBar.Size = new Size(275, 45);
        this.phaseTrackBar.SmallChange = 5;
        this.phaseTrackBar.TabIndex = 2;
        this.phaseTrackBar.TickFrequency = 5;
        this.phaseTrackBar.TickStyle = TickStyle.None;
        this.phaseTrackBar.Value = 30;
        this.phaseTrackBar.Scroll += new EventHandler(this.TrackBar_Scroll);
        this.phaseTrackBar.ValueChanged += new EventHandler(this.phaseTrackBar_ValueChanged);
        this.phaseLabel.AutoSize = true;
        this.phaseLabel.Location = new Point(19, 145);
        this.phaseLabel.Name = StringTable.Lookup(1353980282);
        this.phaseLabel.Size = new Size(139, 15);
        this.phaseLabel.TabIndex = 8;
        this.phaseLabel.Text = StringTable.Lookup(1353975770);
        this.sweepButton.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.sweepButton.Location = new Point(14, 254);
        this.sweepButton.Name = StringTable.Lookup(1353975743);
        this.sweepButton.Size = new Size(275, 35);
        this.sweepButton.TabIndex = 10;
        this.sweepButton.Text = StringTable.Lookup(1353975720);
        this.sweepButton.UseVisualStyleBackColor = true;
        this.sweepButton.Click += new EventHandler(this.sweepButton_Click);
        this.burstButton.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.burstButton.Location = new Point(14, 295);
        this.burstButton.Name = StringTable.Lookup(1353975702);
        this.burstButton.Size = new Size(275, 30);
        this.burstButton.TabIndex = 11;
        this.burstButton.Text = StringTable.Lookup(1353975685);
        this.burstButton.UseVisualStyleBackColor = true;
        this.burstButton.Click += new EventHandler(this.burstButton_Click);
        this.dutyCycleTrackBar.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
        this.dutyCycleTrackBar.Location = new Point(14, 73);
        this.dutyCycleTrackBar.Maximum = 200;
        this.dutyCycleTrackBar.Minimum = 1;
        this.dutyCycleTrackBar.Name = StringTable.Lookup(1353975668);
        this.dutyCycleTrackBar.Size = new Size(275, 45);
        this.dutyCycleTrackBar.TabIndex = 12;
        this.dutyCycleTrackBar.TickStyle = TickStyle.None;
        this.dutyCycleTrackBar.Value = 1;
        this.dutyCycleTrackBar.Scroll += new EventHandler(this.TrackBar_Scroll);
        this.dutyCycleTrackBar.ValueChanged += new EventHandler(this.dutyCycleTrackBar_ValueChanged);
        this.dataButton.Location = new Point(14, 552);
        this.dataButton.Name = StringTable.Lookup(1353975654);
        this.dataButton.Size = new Size(275, 36);
        this.dataButton.TabIndex = 13;
        this.dataButton.Text = StringTable.Lookup(1353975632);
        this.dataButton.UseVisualStyleBackColor = true;
        this.dataButton.Click += new EventHandler(this.dataButton_Click);
        this.dataButton.MouseClick += new MouseEventHandler(this.dataButton_MouseClick);
        base.AutoScaleDimensions = new SizeF(7f, 15f);
        base.AutoScaleMode = AutoScaleMode.Font;
        base.ClientSize = new Size(303, 601);
        base.Controls.Add(this.dataButton);
        base.Controls.Add(this.burstButton);
        base.Controls.Add(this.sweepButton);
        base.Controls.Add(this.continuousButton);
        base.Controls.Add(this.phaseLabel);
        base.Controls.Add(this.frequencyLabel);
        base.Controls.Add(this.dutyCycleGroupBox);
        base.Controls.Add(this.phaseGroupBox);
        base.Controls.Add(this.readbackGroupBox);
        base.Controls.Add(this.phaseTrackBar);
        base.Controls.Add(this.frequencyTrackBar);
        base.Controls.Add(this.dutyCycleTrackBar);
        base.Controls.Add(this.dutyCycleLabel);
        base.Controls.Add(this.slewRateLabel);
        base.Controls.Add(this.slewRateTrackBar);
        base.Font = new Font(StringTable.Lookup(1354063478), 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
        base.Name = StringTable.Lookup(1353975615);
        base.FormClosing += new FormClosingEventHandler(this.DeviceSettingsForm_FormClosing);
        base.Load += new EventHandler(this.DeviceSettingsForm_Load);
        ((ISupportInitialize)this.slewRateTrackBar).EndInit();
        ((ISupportInitialize)this.frequencyTrackBar).EndInit();
        this.readbackGroupBox.ResumeLayout(false);
        this.readbackGroupBox.PerformLayout();
        this.phaseGroupBox.ResumeLayout(false);
        this.phaseGroupBox.PerformLayout();
        this.dutyCycleGroupBox.ResumeLayout(false);
        this.dutyCycleGroupBox.PerformLayout();
        ((ISupportInitialize)this.phaseTrackBar).EndInit();
        ((ISupportInitialize)this.dutyCycleTrackBar).EndInit();
        base.ResumeLayout(false);
        base.PerformLayout();
    }

    /// <summary>
    /// Invoked on the UI thread by the polling loop, using the same format as the phase box's click
    /// handler.
    /// </summary>
    private void UpdatePhaseText()
    {
        this.phaseTextBox.Text = string.Format(StringTable.Lookup(1353980085), this.Device.ReadPhaseAngle());
    }

    private void UpdateDutyCycleText()
    {
        this.dutyCycleTextBox.Text = string.Format(StringTable.Lookup(1353980068), this.Device.ReadDutyCycle());
    }

    /// <summary>
    /// Shares its format with the readback click handler, so polled and clicked values look the
    /// same.
    /// </summary>
    private void UpdateSlewRateText()
    {
        this.slewRateTextBox.Text = string.Format(StringTable.Lookup(1353980131), this.Device.ReadSlewRate());
    }

    private void UpdateFrequencyText()
    {
        this.frequencyTextBox.Text = string.Format(StringTable.Lookup(1353980104), this.Device.ReadFrequency());
    }

    /// <summary>
    /// Invoke target for disconnection. Close raises FormClosing, which cancels the worker and
    /// disposes the device.
    /// </summary>
    private void CloseForm()
    {
        base.Close();
    }
}
