/*
 * A window that runs a PulseController in one of two modes picked from modeList: index 0 for
 * square output and index 1 for a stepped sweep. The constructor themes the controls, subscribes
 * to device events and resets the device. Load starts a background worker that refreshes two
 * reading labels and the progress bar every 300 ms through Invoke. The buttons move between
 * StartRun and StopRun, and device events pass their handling to the UI thread through Invoke.
 * After a sweep finishes without repeating, the results button opens a grid that can be saved as
 * CSV or drawn as a heat map.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

public sealed partial class DeviceTestForm : BaseForm
{
  /// <summary>
  /// Assigned once in the constructor. DeviceTestForm_FormClosing resets and disposes it, so
  /// nothing may use it after the form closes.
  /// </summary>
  public PulseController Device;
  /// <summary>
  /// Polls the live readings. It is cancelled and disposed both on disconnect and on close.
  /// </summary>
  public BackgroundWorker worker = new BackgroundWorker();
  /// <summary>
  /// True from StartRun until StopRun. StartButton_Click reads it to choose between start, stop and
  /// a manual sweep step.
  /// </summary>
  public bool IsRunning;
  public bool IsReady;

  /// <summary>
  /// Filled only by ResultsButton_Click. SaveFile and ShowHeatMap read this field, so they see
  /// whatever table the most recent results click fetched.
  /// </summary>
  public DataTable ResultTable;

  private IContainer components;
  private ComboBox modeList;
  private Label modeLabel;
  private Button StartButton;
  private GroupBox groupBox1;
  private Label statusLabel;
  private Label pendStat;
  private Label pendCon;
  private PropertyGrid modelistheck_1;
  private Button resultsButton;
  private ProgressBar pendBar;
  private Label progressLabel;
  private Label energyValueLabel;
  /// <summary>
  /// Its Top sets the bottom edge of the property grid in mode 0.
  /// </summary>
  private Label TimOut_inputtolBox;
  /// <summary>
  /// Shows square-mode energy against a Maximum of 3, which is set in InitializeComponent.
  /// </summary>
  private LevelProgressBar SubProcedureTableData;
  private Button stopButton;

  public DeviceTestForm(PulseController device)
  {
    InitializeComponent();

    // Set up GUI
    BackColor = AppSettings.Theme.GetCurrent().GetPalette().GetBackColor();
    ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
    groupBox1.ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
    modeList.ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
    modelistheck_1.CategoryForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
    modelistheck_1.ViewForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();

    // Only the grid's direct child controls are checked, and only one whose Text is exactly
    // "Uncategorized" gets the theme colour.
    foreach (Control ctrl in modelistheck_1.Controls)
      if (ctrl.Text == "Uncategorized")
        ctrl.ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();

    // Give the GUI access to the device
    Device = device;

    // Tie events for device events
    Device.AddDisconnected(Device_Disconnected);
    Device.AddUsbErrorRaised(Device_USBStatusChanged);
    Device.AddFaultRaised(Device_FaultRaised);
    Device.AddStepped(Device_Stepped);
    Device.AddFinished(Device_Finished);

    Device.SetRunning(true);
    Device.ResetDevice();

    Text = Device.GetDisplayName();
    // Changing the index from -1 to 0 raises SelectedIndexChanged, which runs CapTol_modeChanged.
    // That handler reads Device, so Device must already be assigned at this point.
    modeList.SelectedIndex = 0;

    // Setup background thread that refreshes the live readings
    worker.DoWork += Bw_DoWork;
    // BackgroundWorker.CancelAsync throws InvalidOperationException unless this is set. Both the
    // close path and the disconnect path call CancelAsync.
    worker.WorkerSupportsCancellation = true;
  }

  private void DeviceTestForm_Load(object sender, EventArgs e)
  {
    UpdateEnergy();
    // Control.Invoke needs the window handle, which exists by Load. The handler for this event
    // calls Invoke.
    Device.AddErrorRaised(Device_ErrorRaised);
    // Started here rather than in the constructor because Bw_DoWork calls Invoke on controls,
    // which needs their handles.
    worker.RunWorkerAsync();
  }

  /// <summary>
  /// Runs on a worker thread. Each Invoke call blocks until the UI thread has run the action, so
  /// one pass takes the three updates plus 300 ms. The loop ends when CancelAsync is called or a
  /// control has been disposed.
  /// </summary>
  private void Bw_DoWork(object sender, DoWorkEventArgs e)
  {
    // Keep refreshing while not asked to cancel in the UI
    while (!worker.CancellationPending)
      try
      {
        pendCon.Invoke(new Action(UpdateTertiaryRatio));
        pendStat.Invoke(new Action(UpdateReferenceLevel));
        pendBar.Invoke(new Action(ResetIdleProgress));
        Thread.Sleep(300);
      }
      catch (ObjectDisposedException)
      {
        // Thrown when the form closes while the worker is still running.
        return;
      }
  }

  private void CapTol_modeChanged(object sender, EventArgs e)
  {
    // Show the settings that belong to the selected mode
    if (modeList.SelectedIndex == 0)
    {
      // Mode 0 ends the grid 1 px above the label. With the designer layout this is 366 - 60 - 1 =
      // 305.
      modelistheck_1.Height = TimOut_inputtolBox.Top - modelistheck_1.Top - 1;
      modelistheck_1.SelectedObject = Device.Settings;
    }
    else if (modeList.SelectedIndex == 1)
    {
      // Mode 1 stretches the grid 1 px past the energy bar, covering the label and the bar: (384 +
      // 22) - 60 + 1 = 347.
      modelistheck_1.Height = SubProcedureTableData.Bottom - modelistheck_1.Top + 1;
      modelistheck_1.SelectedObject = Device.Driver.SweepSettings;
    }

    // In mode 1 UpdateEnergy leaves the energy at 0, so the bar empties.
    UpdateEnergy();
  }

  private void stopButton_Click(object sender, EventArgs e)
  {
    StopRun(false);
  }

  private void StartButton_Click(object sender, EventArgs e)
  {
    // While running, a manual sweep uses this button to advance one step. It stays disabled until
    // UpdateStepProgress re-enables it when the device reports the step. Any other running state
    // stops the run.
    if (IsRunning)
    {
      if (Device.GetCurrentMode() == PulseController.OutputMode.Sweep && Device.Driver.SweepSettings.Manual)
      {
        StartButton.Enabled = false;
        Device.AdvanceStep();
        return;
      }
      StopRun(false);
      return;
    }
    StartRun();
  }

  /// <summary>
  /// Case 0 goes on even if ApplyMode fails. Case 1 returns before the shared setup when validation
  /// throws or ApplyMode returns false, so the UI stays idle.
  /// </summary>
  public void StartRun()
  {
    switch (modeList.SelectedIndex)
    {
      case 0:
        Device.ApplyMode(PulseController.OutputMode.Square);
        pendBar.Style = ProgressBarStyle.Marquee;
        pendBar.MarqueeAnimationSpeed = 10;
        progressLabel.Visible = false;
        break;
      case 1:
        try
        {
          Device.Driver.ValidateSweep();
        }
        catch (Exception ex)
        {
          MessageBox.Show(ex.Message, StringTable.Lookup(1354061460), MessageBoxButtons.OK, MessageBoxIcon.Hand);
          return;
        }

        if (!Device.ApplyMode(PulseController.OutputMode.Sweep))
          return;

        if (Device.Driver.SweepSettings.Manual)
        {
          StartButton.Text = StringTable.Lookup(1353974496);
          // StartButton spans the stop button's area and sits above it. Shrinking it by 101 px
          // (311 to 210) uncovers the stop button, and StopRun adds the same width back.
          StartButton.Width -= stopButton.Right - stopButton.Left;
        }

        modelistheck_1.Enabled = false;
        pendBar.Style = ProgressBarStyle.Blocks;
        // The bar counts sweep steps. It resumes at the device's current step index rather than at
        // 0.
        pendBar.Maximum = Device.Driver.SweepSettings.TotalStepCount();
        pendBar.Value = Device.GetStepIndex();
        progressLabel.Visible = true;
        progressLabel.Text = StringTable.Lookup(1353974491);
        break;
    }

    resultsButton.Enabled = false;
    modeList.Enabled = false;
    statusLabel.Text = StringTable.Lookup(1353974476);
    statusLabel.BackColor = Color.LightGreen;
    statusLabel.ForeColor = SystemColors.ControlText;
    // pendBar has the same bounds as resultsButton and sits above it, so showing the bar hides the
    // results button.
    pendBar.Visible = true;
    IsRunning = true;
  }

  /// <summary>
  /// Passing keepProgress=false clears the bar to 0 in Blocks style. Passing true leaves the final
  /// step count, which OnRunFinished uses. Every call sets mode None, clears IsRunning and
  /// re-enables the start button, but leaves resultsButton as it is.
  /// </summary>
  public void StopRun(bool keepProgress)
  {
    if (!keepProgress)
    {
      pendBar.Value = 0;
      pendBar.Visible = true;
      pendBar.Style = ProgressBarStyle.Blocks;
    }

    if (Device.GetCurrentMode() == PulseController.OutputMode.Sweep && Device.Driver.SweepSettings.Manual)
    {
      StartButton.Text = StringTable.Lookup(1353974459);
      StartButton.Width += stopButton.Right - stopButton.Left;
    }

    progressLabel.Visible = false;
    modeList.Enabled = true;
    modelistheck_1.Enabled = true;
    statusLabel.Text = StringTable.Lookup(1353974446);
    statusLabel.BackColor = AppSettings.Theme.GetCurrent().GetPalette().GetBackColor();
    statusLabel.ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
    Device.ApplyMode(PulseController.OutputMode.None);
    IsRunning = false;
    StartButton.Enabled = true;
  }

  private void Device_ErrorRaised(object sender, EventArgs e)
  {
    // The delegate is built once, stored in a static field and reused for each later error. Invoke
    // blocks the raising thread until the message box is dismissed.
    if (HandlerCache.cachedAction == null)
      HandlerCache.cachedAction = HandlerCache.Instance.HandleErrorRaised;
    Invoke(HandlerCache.cachedAction);
  }

  private void Device_Stepped(object sender, EventArgs e)
  {
    Invoke(new Action(UpdateStepProgress));
  }

  private void Device_FaultRaised(object sender, (PulseController.FaultCode, int) args)
  {
    // Only these three codes act. Other codes and the int value are ignored.
    switch (args.Item1)
    {
      case PulseController.FaultCode.Aborted:
      case PulseController.FaultCode.Interrupted:
        Invoke(new Action(ResetStatus));
        return;
      case PulseController.FaultCode.Completed:
        Invoke(new Action(OnRunFinished));
        return;
    }
  }

  private void Device_USBStatusChanged(object sender, (PulseController.UsbErrorCodes, int) args)
  {
    var (errorType, lsErrorCode) = args;

    // Over-temperature is only shown in the status label; no message box appears.
    if (errorType == PulseController.UsbErrorCodes.OVERTEMP)
    {
      Invoke(new Action(ShowOverTemperature));
      return;
    }

    var LSErrorCode = (PulseController.LSErrorCode)lsErrorCode;
    // Enum.GetName returns null for a value the enum does not define, so the name part is then
    // empty. The LS line is added only for a nonzero code.
    var message = "USB Error: " + Enum.GetName(typeof(PulseController.UsbErrorCodes), errorType);
    if (LSErrorCode != 0)
      message += Environment.NewLine + "LS Error: " + Enum.GetName(typeof(PulseController.LSErrorCode), LSErrorCode);
    // The run is stopped on the UI thread first. The message box is then shown on the thread that
    // raised the event.
    Invoke(new Action(StopAfterUsbError));
    MessageBox.Show(message, StringTable.Lookup(1354061460), MessageBoxButtons.OK, MessageBoxIcon.Hand);
  }

  private void Device_Finished(object sender, EventArgs e)
  {
    // Only the energy display is refreshed here. The end of a run is handled through
    // FaultCode.Completed.
    Invoke(new Action(RefreshEnergy));
  }

  private void Device_Disconnected(object sender, EventArgs e)
  {
    worker.CancelAsync();
    worker.Dispose();
    // Closing runs DeviceTestForm_FormClosing, which cancels the worker again and resets and
    // disposes the device.
    Invoke(new Action(CloseForm));
  }

  private void DeviceTestForm_FormClosing(object sender, FormClosingEventArgs e)
  {
    worker.CancelAsync();
    worker.Dispose();
    Device?.ResetDevice();
    Device.Dispose();
  }

  private void ResultsButton_Click(object sender, EventArgs e)
  {
    ResultTable = Device.Driver.GetResultTable();

    int slammyInfoArgsCount = 0;
    // Counts how many of the four sweep parameters are enabled. For example, Current plus
    // Frequency gives 2 and enables the redraw button, while Edge alone gives 1 and disables it.
    if (Device.Driver.SweepSettings.Current.Enabled == true) { slammyInfoArgsCount++; }
    slammyInfoArgsCount += Device.Driver.SweepSettings.DutyCycle.Enabled == true ? 1 : 0;
    slammyInfoArgsCount += Device.Driver.SweepSettings.Edge.Enabled == true ? 1 : 0;
    slammyInfoArgsCount += Device.Driver.SweepSettings.Frequency.Enabled == true ? 1 : 0;

    var grid = new DataGridView
    {
      DataSource = ResultTable,
      Dock = DockStyle.Fill,
      AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells
    };
    // DoubleBuffered is a protected property, so it can only be set through reflection with
    // NonPublic. Double buffering reduces redraw flicker on large tables.
    typeof(DataGridView).InvokeMember("DoubleBuffered", BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null, grid, new object[] { true });
    var saveButton = new Button
    {
      Dock = DockStyle.Bottom,
      Text = "Save to Excel"
    };
    var whyAlomeMyDataException = new Button
    {
      Dock = DockStyle.Top,
      Text = "ReDraw Graphs",
      Enabled = (slammyInfoArgsCount > 1)
    };
    saveButton.Click += SaveFile;
    whyAlomeMyDataException.Click += ShowHeatMap;
    var slam = new Form();
    slam.Controls.AddRange(new Control[] { saveButton, whyAlomeMyDataException, grid });
    // Docking is laid out from the back of the z-order to the front. Bringing the Fill grid to the
    // front makes it take only the space between the two docked buttons.
    grid.BringToFront();
    slam.Show();
  }

  /// <summary>
  /// Writes a header record of column names, then one record per row with each cell written as an
  /// object. Cancelling the dialog writes nothing. File.CreateText replaces any existing file.
  /// </summary>
  private void SaveFile(object sender, EventArgs e)
  {
    string AddWithescaped = string.Empty;

    using (var saveFileDialog = new SaveFileDialog())
    {
      saveFileDialog.Filter = "CSV File|*.csv";

      if (saveFileDialog.ShowDialog() != DialogResult.OK)
        return;

      var escaped = saveFileDialog.FileName;

      AddWithescaped = escaped;
    }

    using (StreamWriter stream = File.CreateText(AddWithescaped))
    using (var writer = new TableTextWriter(stream))
    {
      foreach (DataColumn columns in ResultTable.Columns) writer.WriteField(columns.ColumnName);

      writer.NextRecord();

      foreach (DataRow row in ResultTable.Rows)
      {
        for (var streams = 0; streams < ResultTable.Columns.Count; streams++) writer.WriteField<object>(row[streams]);
        writer.NextRecord();
      }
    }
  }

  private void ShowHeatMap(object sender, EventArgs e)
  {
    var heatMap = new ChannelHeatMapForm(Device.GetDutyFactor(), ResultTable, Device, Device.Driver.Channels);
    heatMap.Show();
  }

  private void UpdateEnergy()
  {
    // Energy is computed only in mode 0.
    double energy = 0d;
    if (modeList.SelectedIndex == 0)
      energy = Device.ComputeEnergy(PulseController.OutputMode.Square);

    // Energy above Maximum pins the bar full and turns it pink and red.
    if (energy > SubProcedureTableData.Maximum)
    {
      SubProcedureTableData.Value = SubProcedureTableData.Maximum;
      SubProcedureTableData.BackColor = Color.HotPink;
      SubProcedureTableData.ForeColor = Color.Red;
    }
    else
    {
      // The fraction is taken after truncating to int. With Maximum 3: 1.9 gives 1 (33%, green),
      // 2.99 gives 2 (67%, gold), and 3.0 gives 3 (100%, dark red). The label still shows the
      // unrounded value.
      SubProcedureTableData.Value = (int)energy;
      float percent = SubProcedureTableData.Value / (float)SubProcedureTableData.Maximum * 100f;
      if (percent < 65f)
      {
        SubProcedureTableData.BackColor = Color.DarkGreen;
        SubProcedureTableData.ForeColor = Color.Green;
      }
      else if (percent < 85f)
      {
        SubProcedureTableData.BackColor = Color.Goldenrod;
        SubProcedureTableData.ForeColor = Color.Gold;
      }
      else
      {
        SubProcedureTableData.BackColor = Color.DarkRed;
        SubProcedureTableData.ForeColor = Color.Red;
      }
    }

    energyValueLabel.Text = string.Format(StringTable.Lookup(1353977458), energy);
  }

  private void DeviceTestForm_Activated(object sender, EventArgs e)
  {
    // Activated fires every time the window gains focus, so the sweep settings are reinitialized
    // each time.
    Device.Driver.SweepSettings.Reinitialize();
  }

  private void modelistheck_1_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
  {
    UpdateEnergy();
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && components != null)
      components.Dispose();
    base.Dispose(disposing);
  }

  /// <summary>
  /// Controls.Add order sets the z-order, and earlier-added controls sit on top. That puts pendBar
  /// over resultsButton and StartButton over stopButton at their shared positions.
  /// </summary>
  private void InitializeComponent()
  {
    modeList = new ComboBox();
    modeLabel = new Label();
    StartButton = new Button();
    groupBox1 = new GroupBox();
    progressLabel = new Label();
    statusLabel = new Label();
    pendStat = new Label();
    pendCon = new Label();
    modelistheck_1 = new PropertyGrid();
    resultsButton = new Button();
    pendBar = new ProgressBar();
    energyValueLabel = new Label();
    TimOut_inputtolBox = new Label();
    stopButton = new Button();
    SubProcedureTableData = new LevelProgressBar();
    groupBox1.SuspendLayout();
    SuspendLayout();
    //
    // modeList
    //
    modeList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    modeList.FormattingEnabled = true;
    modeList.Items.AddRange(new object[] { StringTable.Lookup(1353974315), StringTable.Lookup(1353974775) });
    modeList.Location = new Point(17, 29);
    modeList.Name = StringTable.Lookup(1353974763);
    modeList.Size = new Size(311, 23);
    modeList.TabIndex = 0;
    modeList.SelectedIndexChanged += CapTol_modeChanged;
    //
    // modeLabel
    //
    modeLabel.AutoSize = true;
    modeLabel.Font = new Font(StringTable.Lookup(1354063478), 8.25F);
    modeLabel.Location = new Point(14, 10);
    modeLabel.Name = StringTable.Lookup(1353974740);
    modeLabel.Size = new Size(64, 13);
    modeLabel.TabIndex = 0;
    modeLabel.Text = StringTable.Lookup(1353974724);
    //
    // StartButton
    //
    StartButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    StartButton.BackColor = Color.Transparent;
    StartButton.Font = new Font(StringTable.Lookup(1354063478), 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
    StartButton.Location = new Point(17, 413);
    StartButton.Name = StringTable.Lookup(1353975381);
    StartButton.Size = new Size(311, 35);
    StartButton.TabIndex = 2;
    StartButton.Text = StringTable.Lookup(1353974459);
    StartButton.UseVisualStyleBackColor = false;
    StartButton.Click += StartButton_Click;
    //
    // groupBox1
    //
    groupBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    groupBox1.Controls.Add(progressLabel);
    groupBox1.Controls.Add(statusLabel);
    groupBox1.Controls.Add(pendStat);
    groupBox1.Controls.Add(pendCon);
    groupBox1.Location = new Point(17, 496);
    groupBox1.Name = StringTable.Lookup(1353974708);
    groupBox1.Size = new Size(311, 60);
    groupBox1.TabIndex = 23;
    groupBox1.TabStop = false;
    groupBox1.Text = StringTable.Lookup(1353974697);
    //
    // progressLabel
    //
    progressLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
    progressLabel.AutoSize = true;
    progressLabel.Location = new Point(169, 18);
    progressLabel.Name = StringTable.Lookup(1353974683);
    progressLabel.Size = new Size(38, 15);
    progressLabel.TabIndex = 1;
    progressLabel.Text = StringTable.Lookup(1353974671);
    progressLabel.Visible = false;
    //
    // statusLabel
    //
    statusLabel.AutoSize = true;
    statusLabel.Location = new Point(8, 18);
    statusLabel.Name = StringTable.Lookup(1353974652);
    statusLabel.Size = new Size(62, 15);
    statusLabel.TabIndex = 0;
    statusLabel.Text = StringTable.Lookup(1353974446);
    //
    // pendStat
    //
    pendStat.Anchor = AnchorStyles.Top | AnchorStyles.Right;
    pendStat.AutoSize = true;
    pendStat.Location = new Point(169, 37);
    pendStat.Name = StringTable.Lookup(1353974642);
    pendStat.Size = new Size(74, 15);
    pendStat.TabIndex = 0;
    pendStat.Text = StringTable.Lookup(1353974625);
    //
    // pendCon
    //
    pendCon.AutoSize = true;
    pendCon.Location = new Point(8, 37);
    pendCon.Name = StringTable.Lookup(1353974604);
    pendCon.Size = new Size(101, 15);
    pendCon.TabIndex = 0;
    pendCon.Text = StringTable.Lookup(1353974591);
    //
    // modelistheck_1
    //
    modelistheck_1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    modelistheck_1.Location = new Point(17, 60);
    modelistheck_1.Name = StringTable.Lookup(1353974566);
    modelistheck_1.PropertySort = PropertySort.Categorized;
    modelistheck_1.Size = new Size(311, 302);
    modelistheck_1.TabIndex = 1;
    modelistheck_1.ToolbarVisible = false;
    modelistheck_1.PropertyValueChanged += modelistheck_1_PropertyValueChanged;
    //
    // resultsButton
    //
    resultsButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    resultsButton.Enabled = false;
    resultsButton.Location = new Point(17, 455);
    resultsButton.Name = StringTable.Lookup(1353974545);
    resultsButton.Size = new Size(311, 35);
    resultsButton.TabIndex = 24;
    resultsButton.Text = StringTable.Lookup(1353974012);
    resultsButton.UseVisualStyleBackColor = true;
    resultsButton.Click += ResultsButton_Click;
    //
    // pendBar
    //
    pendBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    pendBar.Location = new Point(17, 455);
    pendBar.Name = StringTable.Lookup(1353973999);
    pendBar.Size = new Size(311, 35);
    pendBar.TabIndex = 25;
    //
    // energyValueLabel
    //
    energyValueLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    energyValueLabel.Location = new Point(233, 366);
    energyValueLabel.Name = StringTable.Lookup(1353973888);
    energyValueLabel.Size = new Size(96, 15);
    energyValueLabel.TabIndex = 32;
    energyValueLabel.Text = StringTable.Lookup(1353977433);
    energyValueLabel.TextAlign = ContentAlignment.MiddleRight;
    //
    // TimOut_inputtolBox
    //
    TimOut_inputtolBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
    TimOut_inputtolBox.AutoSize = true;
    TimOut_inputtolBox.Location = new Point(14, 366);
    TimOut_inputtolBox.Name = StringTable.Lookup(1353973943);
    TimOut_inputtolBox.Size = new Size(156, 15);
    TimOut_inputtolBox.TabIndex = 31;
    TimOut_inputtolBox.Text = StringTable.Lookup(1353973926);
    TimOut_inputtolBox.TextAlign = ContentAlignment.MiddleLeft;
    //
    // stopButton
    //
    stopButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
    stopButton.Font = new Font(StringTable.Lookup(1354063478), 11.25F);
    stopButton.Location = new Point(227, 413);
    stopButton.Name = StringTable.Lookup(1353973853);
    stopButton.Size = new Size(101, 35);
    stopButton.TabIndex = 34;
    stopButton.Text = StringTable.Lookup(1353973843);
    stopButton.UseVisualStyleBackColor = true;
    stopButton.Click += stopButton_Click;
    //
    // SubProcedureTableData
    //
    SubProcedureTableData.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    SubProcedureTableData.BackColor = Color.DarkGreen;
    SubProcedureTableData.ForeColor = Color.Green;
    SubProcedureTableData.Location = new Point(17, 384);
    SubProcedureTableData.Maximum = 3;
    SubProcedureTableData.Name = StringTable.Lookup(1353973830);
    SubProcedureTableData.Size = new Size(311, 22);
    SubProcedureTableData.Step = 1;
    SubProcedureTableData.TabIndex = 33;
    //
    // DeviceTestForm
    //
    AutoScaleDimensions = new SizeF(7F, 15F);
    AutoScaleMode = AutoScaleMode.Font;
    ClientSize = new Size(343, 570);
    Controls.Add(modelistheck_1);
    Controls.Add(SubProcedureTableData);
    Controls.Add(energyValueLabel);
    Controls.Add(TimOut_inputtolBox);
    Controls.Add(pendBar);
    Controls.Add(modeList);
    Controls.Add(modeLabel);
    Controls.Add(StartButton);
    Controls.Add(groupBox1);
    Controls.Add(resultsButton);
    Controls.Add(stopButton);
    Font = new Font(StringTable.Lookup(1354063478), 9F);
    Name = StringTable.Lookup(1353977418);
    Activated += DeviceTestForm_Activated;
    FormClosing += DeviceTestForm_FormClosing;
    Load += DeviceTestForm_Load;
    groupBox1.ResumeLayout(false);
    groupBox1.PerformLayout();
    ResumeLayout(false);
    PerformLayout();
  }

  private void UpdateTertiaryRatio()
  {
    pendCon.Text = string.Format(StringTable.Lookup(1353977393), Device.GetTertiaryRatio());
  }

  private void UpdateReferenceLevel()
  {
    pendStat.Text = string.Format(StringTable.Lookup(1353974259), Device.GetReferenceLevel());
  }

  /// <summary>
  /// StopRun sets mode None, so a bar kept by StopRun(true) is zeroed within one poll, although
  /// OnRunFinished has already hidden it by then.
  /// </summary>
  private void ResetIdleProgress()
  {
    if (Device.GetCurrentMode() != PulseController.OutputMode.Sweep && pendBar.Value != 0)
      pendBar.Value = 0;
  }

  private void UpdateStepProgress()
  {
    if (Device.Driver.SweepSettings.Manual)
      StartButton.Enabled = true;

    // For example, step 5 of 40 shows 12.5. The percentage is rounded to 3 decimals.
    pendBar.Value = Device.GetStepIndex();
    progressLabel.Text = string.Format(StringTable.Lookup(1353973789),
      Math.Round(Device.GetStepIndex() / (float)Device.Driver.SweepSettings.TotalStepCount() * 100f, 3));
  }

  private void ResetStatus()
  {
    statusLabel.Text = StringTable.Lookup(1353974446);
    statusLabel.BackColor = AppSettings.Theme.GetCurrent().GetPalette().GetBackColor();
    statusLabel.ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
    StartButton.Enabled = true;
    // An aborted or interrupted run ends like a user stop, with the progress cleared.
    StopRun(false);
  }

  private void OnRunFinished()
  {
    // With Repeat set, the sweep restarts from a cleared bar, and the results button stays
    // disabled.
    if (Device.Driver.SweepSettings.Repeat)
    {
      StopRun(false);
      StartRun();
      return;
    }
    StopRun(true);
    // The results of the finished sweep can be shown: the results button comes out from under the
    // progress bar.
    pendBar.Visible = false;
    resultsButton.Enabled = true;
  }

  private void ShowOverTemperature()
  {
    StopRun(false);
    statusLabel.Text = StringTable.Lookup(1353974205);
    statusLabel.BackColor = Color.Red;
    statusLabel.ForeColor = SystemColors.ControlText;
    // This must follow StopRun, which re-enables the button. A later StopRun, such as from the
    // stop button or an abort fault, enables it again.
    StartButton.Enabled = false;
  }

  private void StopAfterUsbError()
  {
    StopRun(false);
  }

  private void RefreshEnergy()
  {
    UpdateEnergy();
  }

  private void CloseForm()
  {
    Close();
  }

  [Serializable]
  private sealed partial class HandlerCache
  {
    /// <summary>
    /// This is static, so one cached delegate is shared by every open form.
    /// </summary>
    public static Action cachedAction;
    public static readonly HandlerCache Instance = new HandlerCache();

    /// <summary>
    /// The device sent a reply it could not read.
    /// </summary>
    public void HandleErrorRaised()
    {
      MessageBox.Show("Device Error", StringTable.Lookup(1354061460), MessageBoxButtons.OK, MessageBoxIcon.Hand);
    }
  }
}
