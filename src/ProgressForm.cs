/*
 * Shows a control window for a PulseGenerator session: the user picks a waveform mode, edits its
 * settings in a property grid, starts and stops runs, and views or exports the sweep data log. The
 * constructor subscribes to the session's events, and each handler passes its work to the UI
 * thread with Invoke. A background worker polls the session every 300 ms for the time-left and
 * counter labels. StartCalculation and StopCalculation form a pair that every state change goes
 * through: Start programs the device and locks the mode controls, and Stop programs
 * WaveformMode.None and unlocks them. IsRunning decides whether the Send button starts, stops or
 * advances a run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

public sealed class ProgressForm : BaseForm
{
    #region Variables

    /// <summary>
    /// Injected through the constructor and used by every handler; the form disposes it when it
    /// closes.
    /// </summary>
    public PulseGenerator Session;
    /// <summary>
    /// Set to true only at the end of a StartCalculation that succeeded, and set back to false by
    /// StopCalculation; btnSendWave_Click reads it to choose between starting and stopping.
    /// </summary>
    public bool IsRunning = false;
    public bool IsLocked = false;

    /// <summary>
    /// Runs Worker_DoWork from the time the form loads until cancellation is requested on closing
    /// or on disconnect.
    /// </summary>
    public BackgroundWorker worker = new BackgroundWorker();
    public List<double> samples = new List<double>(10);

    /// <summary>
    /// Holds the sweep result table from the most recent data log window; both export handlers read
    /// this field, so opening a newer log window changes what the older window's buttons export.
    /// </summary>
    public System.Data.DataTable Results;

    #endregion


    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Releases designer components only on an explicit dispose, not during finalization.
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.cbbMode = new System.Windows.Forms.ComboBox();
        this.lblMode = new System.Windows.Forms.Label();
        this.btnSendWave = new System.Windows.Forms.Button();
        this.grbInfo = new System.Windows.Forms.GroupBox();
        this.lblProgress = new System.Windows.Forms.Label();
        this.lblState = new System.Windows.Forms.Label();
        this.lblCounter = new System.Windows.Forms.Label();
        this.lblArduinoTime = new System.Windows.Forms.Label();
        this.pgrControls = new System.Windows.Forms.PropertyGrid();
        this.btnFlushWave = new System.Windows.Forms.Button();
        this.prgProgress = new System.Windows.Forms.ProgressBar();
        this.chkRepeatable = new System.Windows.Forms.CheckBox();
        this.lblDutyCycleNote = new System.Windows.Forms.Label();
        this.lblDutyCycleValue = new System.Windows.Forms.Label();
        this.btnSnoop = new System.Windows.Forms.Button();
        this.prgDutyCycle = new LevelProgressBar();
        this.grbInfo.SuspendLayout();
        this.SuspendLayout();
        // 
        // cbbMode
        // 
        this.cbbMode.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right);
        this.cbbMode.FormattingEnabled = true;
        this.cbbMode.Items.AddRange(new object[] {
        "Square Wave",
        "Trapezoidal Wave",
        "Frequency Sweep",
        "(Arduino)"});
        this.cbbMode.Location = new System.Drawing.Point(17, 29);
        this.cbbMode.Name = "cbbMode";
        this.cbbMode.Size = new System.Drawing.Size(291, 23);
        this.cbbMode.TabIndex = 21;
        this.cbbMode.SelectedIndexChanged += new System.EventHandler(this.cbbMode_SelectedIndexChanged);
        // 
        // lblMode
        // 
        this.lblMode.AutoSize = true;
        this.lblMode.Location = new System.Drawing.Point(14, 10);
        this.lblMode.Name = "lblMode";
        this.lblMode.Size = new System.Drawing.Size(67, 15);
        this.lblMode.TabIndex = 22;
        this.lblMode.Text = "Select Mode";
        // 
        // btnSendWave
        // 
        this.btnSendWave.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right);
        this.btnSendWave.BackColor = System.Drawing.Color.Transparent;
        this.btnSendWave.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.btnSendWave.Location = new System.Drawing.Point(17, 389);
        this.btnSendWave.Name = "btnSendWave";
        this.btnSendWave.Size = new System.Drawing.Size(292, 35);
        this.btnSendWave.TabIndex = 20;
        this.btnSendWave.Text = "Send";
        this.btnSendWave.UseVisualStyleBackColor = false;
        this.btnSendWave.Click += new System.EventHandler(this.btnSendWave_Click);
        // 
        // grbInfo
        // 
        this.grbInfo.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right);
        this.grbInfo.Controls.Add(this.lblProgress);
        this.grbInfo.Controls.Add(this.lblState);
        this.grbInfo.Controls.Add(this.lblCounter);
        this.grbInfo.Controls.Add(this.lblArduinoTime);
        this.grbInfo.Location = new System.Drawing.Point(17, 472);
        this.grbInfo.Name = "grbInfo";
        this.grbInfo.Size = new System.Drawing.Size(292, 60);
        this.grbInfo.TabIndex = 18;
        this.grbInfo.TabStop = false;
        this.grbInfo.Text = "Info";
        // 
        // lblProgress
        // 
        this.lblProgress.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        this.lblProgress.AutoSize = true;
        this.lblProgress.Location = new System.Drawing.Point(149, 18);
        this.lblProgress.Name = "lblProgress";
        this.lblProgress.Size = new System.Drawing.Size(38, 15);
        this.lblProgress.TabIndex = 4;
        this.lblProgress.Text = "Ready";
        this.lblProgress.Visible = false;
        // 
        // lblState
        // 
        this.lblState.AutoSize = true;
        this.lblState.Location = new System.Drawing.Point(8, 18);
        this.lblState.Name = "lblState";
        this.lblState.Size = new System.Drawing.Size(62, 15);
        this.lblState.TabIndex = 3;
        this.lblState.Text = "Stopped...";
        // 
        // lblCounter
        // 
        this.lblCounter.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        this.lblCounter.AutoSize = true;
        this.lblCounter.Location = new System.Drawing.Point(149, 37);
        this.lblCounter.Name = "lblCounter";
        this.lblCounter.Size = new System.Drawing.Size(74, 15);
        this.lblCounter.TabIndex = 2;
        this.lblCounter.Text = "Wave Counter";
        // 
        // lblArduinoTime
        // 
        this.lblArduinoTime.AutoSize = true;
        this.lblArduinoTime.Location = new System.Drawing.Point(8, 37);
        this.lblArduinoTime.Name = "lblArduinoTime";
        this.lblArduinoTime.Size = new System.Drawing.Size(101, 15);
        this.lblArduinoTime.TabIndex = 0;
        this.lblArduinoTime.Text = "Arduino Time Left";
        // 
        // pgrControls
        // 
        this.pgrControls.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right);
        this.pgrControls.Location = new System.Drawing.Point(17, 60);
        this.pgrControls.Name = "pgrControls";
        this.pgrControls.PropertySort = System.Windows.Forms.PropertySort.Categorized;
        this.pgrControls.Size = new System.Drawing.Size(292, 278);
        this.pgrControls.TabIndex = 23;
        this.pgrControls.ToolbarVisible = false;
        this.pgrControls.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.pgrControls_PropertyValueChanged);
        // 
        // btnFlushWave
        // 
        this.btnFlushWave.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right);
        this.btnFlushWave.BackColor = System.Drawing.Color.Transparent;
        this.btnFlushWave.Location = new System.Drawing.Point(17, 430);
        this.btnFlushWave.Name = "btnFlushWave";
        this.btnFlushWave.Size = new System.Drawing.Size(292, 35);
        this.btnFlushWave.TabIndex = 24;
        this.btnFlushWave.Text = "Flush Data Log";
        this.btnFlushWave.UseVisualStyleBackColor = false;
        this.btnFlushWave.Click += new System.EventHandler(this.btnFlushWave_Click);
        // 
        // prgProgress
        // 
        this.prgProgress.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right);
        this.prgProgress.BackColor = System.Drawing.SystemColors.Control;
        this.prgProgress.Location = new System.Drawing.Point(17, 430);
        this.prgProgress.Name = "prgProgress";
        this.prgProgress.Size = new System.Drawing.Size(292, 35);
        this.prgProgress.TabIndex = 25;
        // 
        // chkRepeatable
        // 
        this.chkRepeatable.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        this.chkRepeatable.AutoSize = true;
        this.chkRepeatable.Location = new System.Drawing.Point(207, 9);
        this.chkRepeatable.Name = "chkRepeatable";
        this.chkRepeatable.Size = new System.Drawing.Size(102, 19);
        this.chkRepeatable.TabIndex = 26;
        this.chkRepeatable.Text = "Repeatable?";
        this.chkRepeatable.UseVisualStyleBackColor = true;
        this.chkRepeatable.CheckedChanged += new System.EventHandler(this.chkRepeatable_CheckedChanged);
        // 
        // lblDutyCycleNote
        // 
        this.lblDutyCycleNote.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
        this.lblDutyCycleNote.AutoSize = true;
        this.lblDutyCycleNote.Location = new System.Drawing.Point(14, 342);
        this.lblDutyCycleNote.Name = "lblDutyCycleNote";
        this.lblDutyCycleNote.Size = new System.Drawing.Size(156, 15);
        this.lblDutyCycleNote.TabIndex = 28;
        this.lblDutyCycleNote.Text = "Duty Cycle over Upper Limit";
        this.lblDutyCycleNote.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lblDutyCycleValue
        // 
        this.lblDutyCycleValue.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
        this.lblDutyCycleValue.Location = new System.Drawing.Point(227, 342);
        this.lblDutyCycleValue.Name = "lblDutyCycleValue";
        this.lblDutyCycleValue.Size = new System.Drawing.Size(82, 15);
        this.lblDutyCycleValue.TabIndex = 29;
        this.lblDutyCycleValue.Text = "0.00%";
        this.lblDutyCycleValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        // 
        // btnSnoop
        // 
        this.btnSnoop.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
        this.btnSnoop.Font = new System.Drawing.Font("Segoe UI", 11.25F);
        this.btnSnoop.Location = new System.Drawing.Point(207, 389);
        this.btnSnoop.Name = "btnSnoop";
        this.btnSnoop.Size = new System.Drawing.Size(101, 35);
        this.btnSnoop.TabIndex = 30;
        this.btnSnoop.Text = "Snoop";
        this.btnSnoop.UseVisualStyleBackColor = true;
        this.btnSnoop.Click += new System.EventHandler(this.btnSnoop_Click);
        // 
        // prgDutyCycle
        // 
        this.prgDutyCycle.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right);
        this.prgDutyCycle.BackColor = System.Drawing.Color.DarkGreen;
        this.prgDutyCycle.ForeColor = System.Drawing.Color.Green;
        this.prgDutyCycle.Location = new System.Drawing.Point(17, 360);
        this.prgDutyCycle.Maximum = 25;
        this.prgDutyCycle.Name = "prgDutyCycle";
        this.prgDutyCycle.Size = new System.Drawing.Size(292, 22);
        this.prgDutyCycle.Step = 1;
        this.prgDutyCycle.TabIndex = 27;
        // 
        // frmMain
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(320, 543);
        this.Controls.Add(this.pgrControls);
        this.Controls.Add(this.lblDutyCycleValue);
        this.Controls.Add(this.lblDutyCycleNote);
        this.Controls.Add(this.prgDutyCycle);
        this.Controls.Add(this.chkRepeatable);
        this.Controls.Add(this.prgProgress);
        this.Controls.Add(this.cbbMode);
        this.Controls.Add(this.lblMode);
        this.Controls.Add(this.grbInfo);
        this.Controls.Add(this.btnFlushWave);
        this.Controls.Add(this.btnSendWave);
        this.Controls.Add(this.btnSnoop);
        this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.Name = "frmMain";
        this.Text = "frmMain";
        this.Activated += new System.EventHandler(this.ProgressForm_Activated);
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProgressForm_FormClosing);
        this.Load += new System.EventHandler(this.ProgressForm_Load);
        this.grbInfo.ResumeLayout(false);
        this.grbInfo.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.ComboBox cbbMode;
    private System.Windows.Forms.Label lblMode;
    /// <summary>
    /// Placed over btnSnoop and added to Controls before it, so it covers that button until a
    /// manual sweep narrows it.
    /// </summary>
    private System.Windows.Forms.Button btnSendWave;
    private System.Windows.Forms.GroupBox grbInfo;
    private System.Windows.Forms.Label lblState;
    private System.Windows.Forms.Label lblCounter;
    private System.Windows.Forms.Label lblArduinoTime;
    private System.Windows.Forms.PropertyGrid pgrControls;
    /// <summary>
    /// Shares its position and size with prgProgress, which sits in front of it; the button can
    /// only be reached while the progress bar is hidden.
    /// </summary>
    private System.Windows.Forms.Button btnFlushWave;
    private System.Windows.Forms.ProgressBar prgProgress;
    private System.Windows.Forms.Label lblProgress;
    private System.Windows.Forms.CheckBox chkRepeatable;
    /// <summary>
    /// Its designer Maximum of 25 is the scale that UpdateDutyCycle measures against.
    /// </summary>
    private LevelProgressBar prgDutyCycle;
    private System.Windows.Forms.Label lblDutyCycleNote;
    private System.Windows.Forms.Label lblDutyCycleValue;
    private System.Windows.Forms.Button btnSnoop;

    public ProgressForm(PulseGenerator DependencyEntryPoint)
    {
        // Must run before the theming lines below, because they recolor controls created here.
        this.InitializeComponent();

        this.BackColor = AppSettings.Theme.GetCurrent().GetPalette().GetBackColor();
        this.ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
        this.grbInfo.ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
        this.cbbMode.ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
        this.pgrControls.CategoryForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
        this.pgrControls.ViewForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
        // Walks the property grid's own child controls and recolors only the one whose Text equals
        // that literal.
        foreach (Control gridControl in this.pgrControls.Controls)
        {
            if (gridControl.Text == "SPSA0")
            {
                gridControl.ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
            }
        }

        // Must be assigned before SelectedIndex is set below, because that assignment fires
        // cbbMode_SelectedIndexChanged, which reads Session.
        Session = DependencyEntryPoint;

        // Each handler wraps its work in Invoke, so the session may raise these events from any
        // thread.
        this.Session.AddChannelChanged(new EventHandler<EventArgs>(this.OnManualMode));
        this.Session.AddStopped(new EventHandler<EventArgs>(this.OnStopped));
        this.Session.AddProgress(new EventHandler<int>(this.OnInvalidValue));
        this.Session.AddDisconnected(new EventHandler<EventArgs>(this.OnCancelled));
        this.Session.AddErrorRaised(new EventHandler<PulseGenerator.ErrorCodes>(this.OnDeviceError));
        this.Session.AddChannelReported(new EventHandler<ValueTuple<PulseGenerator.ChannelInfo, int>>(this.OnChannelChanged));
        this.Session.AddManualStepped(new EventHandler<EventArgs>(this.OnManualStepped));

        this.Session.AddFinished(new EventHandler<EventArgs>(this.OnFinished));
        Session.Enabled(true);
        // The device is reset before the display name is read and before any mode is selected.
        Session.ResetDevice();

        this.Text = Session.GetDisplayName();

        this.cbbMode.SelectedIndex = 0;
        // Runs after SelectedIndex is set to 0. It removes the entry at position Count - 1, which
        // is the last of the four designer entries. The remaining entries keep their places, so
        // the index switches below refer to positions after this removal.
        this.cbbMode.Items.RemoveAt(this.cbbMode.Items.Count - 1);

        this.worker.DoWork += this.Worker_DoWork;
        worker.WorkerSupportsCancellation = true;
    }


    /// <summary>
    /// Handles Sweep Mode's updates
    /// </summary>
    private void OnManualStepped(object sender, EventArgs e)
    {
        // UpdateSweepProgress re-enables Send for a manual sweep, which pairs with
        // btnSendWave_Click disabling it before AdvanceSweep.
        this.Invoke(new Action(this.UpdateSweepProgress));
    }

    /// <summary>
    /// Handles mode updates pertaining to square and trapezoidal wave stats
    /// </summary>
    private void OnChannelChanged(object sender, ValueTuple<PulseGenerator.ChannelInfo, int> info)
    {
        // Item2 is read only for the Arduino case: 0 unlocks the Repeatable box and stops the run,
        // and any other value only re-enables Send. Kinds that match no case are ignored.
        switch (info.Item1)
        {
            default:
                break;

            case PulseGenerator.ChannelInfo.Trapezoidal:
            case PulseGenerator.ChannelInfo.Square:
                this.Invoke(new Action(this.ShowStopped));
                break;

            case PulseGenerator.ChannelInfo.Sweep:
                this.Invoke(new Action(this.RepeatOrStop));
                break;

            case PulseGenerator.ChannelInfo.Arduino:
                if (info.Item2 == 0)
                {
                    this.Invoke(new Action(this.ResetRepeatable));
                }else
                {
                    Invoke(new Action(this.EnableSend));
                }
                break;

            case PulseGenerator.ChannelInfo.Serial:
                this.Invoke(new Action(this.StopFromSerial));
                break;
        }
    }

    /// <summary>
    /// Stops and shows an error message as popup
    /// </summary>
    private void OnDeviceError(object sender, PulseGenerator.ErrorCodes code)
    {
        // Only these three codes stop the run and report; other error codes are ignored here.
        if (code == PulseGenerator.ErrorCodes.INVALID_ARGS || code == PulseGenerator.ErrorCodes.POWER_LIMIT || code == PulseGenerator.ErrorCodes.TIME_OVERFLOW)
        {
            // Invoke waits until the UI has been stopped, then the message box shows the enum name
            // of the code on the thread that raised the event.
            Invoke(new Action(this.StopOnError));
            MessageBox.Show(Enum.GetName(typeof(PulseGenerator.ErrorCodes), code), "Incomplete Action", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Initializes the duty cycle display and starts the status worker
    /// </summary>
    private void ProgressForm_Load(object sender, EventArgs e)
    {
        this.UpdateDutyCycle();

        // Subscribed here rather than in the constructor, so resets raised before the form loads
        // reach no handler.
        this.Session.AddReset(new EventHandler<EventArgs>(this.OnReset));
        this.worker.RunWorkerAsync();  //Starts worker used to update the arduino state
    }

    /// <summary>
    /// Periodically refreshes the time left, the wave counter and the progress bar
    /// </summary>
    private void Worker_DoWork(object sender, DoWorkEventArgs e)
    {
        // Cancellation is checked once per cycle, so a request takes effect after at most one pass
        // of three Invokes and a 300 ms sleep.
        while (true)
        {
            if (this.worker.CancellationPending)
            {
                break;
            }
            else
            {
                try
                {
                    this.lblArduinoTime.Invoke(new Action(this.UpdateTimeLeft));

                    this.lblCounter.Invoke(new Action(this.UpdateCounter));

                    this.prgProgress.Invoke(new Action(this.ResetProgressBar));
                    Thread.Sleep(300);
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Handles a device reset
    /// </summary>
    private void OnReset(object sender, EventArgs e)
    {
        // Queues an empty action on the UI thread and waits for it; no form state changes.
        this.Invoke(new Action(() => { }));
    }

    /// <summary>
    /// Shows the manual state
    /// </summary>
    private void OnManualMode(object sender, EventArgs e)
    {
        this.Invoke(new Action(this.ShowManualState));
    }

    /// <summary>
    /// Shows the error state when the device stops
    /// </summary>
    private void OnStopped(object sender, EventArgs e)
    {
        this.Invoke(new Action(this.ShowErrorState));
    }

    /// <summary>
    /// Used when user tries to manually enter an incorrect value
    /// </summary>
    private void OnInvalidValue(object sender, int e)
    {
        this.Invoke(new Action(this.ResetAfterInvalidValue));
    }

    /// <summary>
    /// Refreshes the duty cycle display when the device finishes
    /// </summary>
    private void OnFinished(object sender, EventArgs e)
    {
        this.Invoke(new Action(this.RefreshDutyCycle));
    }

    /// <summary>
    /// Used to check which mode the user is selecting
    /// </summary>
    private void cbbMode_SelectedIndexChanged(object sender, EventArgs e)
    {
        switch (this.cbbMode.SelectedIndex)
        {
            default:
                break;
            case 0:
                // Square and trapezoid settings end the grid 1 pixel above the duty cycle note,
                // which leaves the note, value and bar visible.
                this.pgrControls.Height = this.lblDutyCycleNote.Top - this.pgrControls.Top - 1;
                this.pgrControls.SelectedObject = this.Session.GetSquareSettings();
                break;

            case 1:
                this.pgrControls.Height = this.lblDutyCycleNote.Top - this.pgrControls.Top - 1;
                this.pgrControls.SelectedObject = this.Session.GetTrapezoidSettings();
                break;

            case 2:
                // The sweep grid extends 1 pixel past the bottom of the duty cycle bar; because
                // the grid is in front, it covers those controls.
                this.pgrControls.Height = this.prgDutyCycle.Bottom - this.pgrControls.Top + 1;
                this.pgrControls.SelectedObject = this.Session.Sweeper.SweepSettings;
                break;
        }
        // Case 2 leaves dutyCycle at 0 in UpdateDutyCycle, so the hidden display reads 0.00%.
        this.UpdateDutyCycle();
    }

    /// <summary>
    /// Stops the current calculation.
    /// </summary>
    private void btnSnoop_Click(object sender, EventArgs e)
    {
        this.StopCalculation(false);
    }

    /// <summary>
    /// Handles which state the calculations will follow through (Done, in Progress, etc)
    /// </summary>
    private void btnSendWave_Click(object sender, EventArgs e)
    {
        if (this.IsRunning)
        {
            // While a manual sweep runs, Send advances one step instead of stopping; it stays
            // disabled until OnManualStepped re-enables it.
            if(this.Session.Waveform() == PulseGenerator.WaveformMode.Sweep && this.Session.Sweeper.SweepSettings.Manual)
            {
                this.btnSendWave.Enabled = false;
                this.Session.AdvanceSweep();
            }
            else
            {
                this.StopCalculation(false);
            }
        }
        else
        {
            this.StartCalculation();
        }
    }

    /// <summary>
    /// Used to determine what happens when calculation has been determined to have not finished.
    /// </summary>
    public void StartCalculation()
    {
        // The cases match the combo box positions left after the constructor removed its last
        // entry.
        switch (cbbMode.SelectedIndex)
        {
            default:
                break;
            case 0:
                // If programming fails, the method returns before changing any UI state, so
                // IsRunning stays false and the form stays idle.
                if(!this.Session.ProgramWaveform(PulseGenerator.WaveformMode.Square))
                {
                    return;
                }
                this.prgProgress.Style = ProgressBarStyle.Marquee;
                this.prgProgress.MarqueeAnimationSpeed = 10;
                this.lblProgress.Visible = false;
                break;

            case 1:
                if (!this.Session.ProgramWaveform(PulseGenerator.WaveformMode.Trapezoid))
                {
                    return;
                }
                this.pgrControls.Enabled = false;
                this.prgProgress.Style = ProgressBarStyle.Marquee;
                this.prgProgress.MarqueeAnimationSpeed = 10;
                this.lblProgress.Visible = false;
                break;

            case 2:
                try
                {
                    // Validation errors are shown to the user, and the device is not programmed.
                    this.Session.Sweeper.ValidateSweep();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Incomplete Action", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if(!this.Session.ProgramWaveform(PulseGenerator.WaveformMode.Sweep))
                {
                    return;
                }

                if (this.Session.Sweeper.SweepSettings.Manual)
                {
                    this.btnSendWave.Text = "Flush...";
                    // Narrowing Send by the width of Snoop uncovers Snoop for the manual sweep.
                    // For example, 292 - 101 = 191 ends Send at x 208, just past Snoop's left edge
                    // at 207. StopCalculation restores the width.
                    this.btnSendWave.Width -= (btnSnoop.Right - btnSnoop.Left);
                }

                this.pgrControls.Enabled = false;
                this.prgProgress.Style = ProgressBarStyle.Blocks;
                // The bar counts sweep steps; UpdateSweepProgress moves it as each step is
                // reported.
                this.prgProgress.Maximum = this.Session.Sweeper.SweepSettings.TotalStepCount();
                this.prgProgress.Value = this.Session.SweepIndex();
                this.lblProgress.Visible = true;
                this.lblProgress.Text = "Ready";

                break;
        }
        
        // With a single-shot trapezoid, Send is locked for the whole run, so the run ends through
        // a channel report rather than through the button.
        if (this.Session.Waveform() == PulseGenerator.WaveformMode.Trapezoid && this.Session.GetTrapezoidSettings().SingleShot)  //Only for Trap Wave due to it's dependency on the buffer since it has 2 modes.
        {
            this.btnSendWave.Enabled = false;
        }

        // Mode, log and state are locked only after a mode was programmed; a failed programming
        // step returned earlier.
        this.btnFlushWave.Enabled = false;
        this.cbbMode.Enabled = false;
        this.lblState.Text = "In Progress...";
        this.lblState.BackColor = Color.LightGreen;
        this.lblState.ForeColor = SystemColors.ControlText;
        this.prgProgress.Visible = true;
        this.IsRunning = true;
    }

    /// <summary>
    /// Used to determine what happens when calculation has been determined to have finished.
    /// </summary>
    public void StopCalculation(bool keepProgress)
    {
        // When keepProgress is true, the bar keeps its value and style, which lets RepeatOrStop
        // leave a finished sweep on display.
        if(!keepProgress)
        {
            this.prgProgress.Value = 0;
            this.prgProgress.Visible = true;
            this.prgProgress.Style = ProgressBarStyle.Blocks;
        }

        this.lblProgress.Visible = false;
        this.cbbMode.Enabled = true;
        this.pgrControls.Enabled = true;
        // This check must run before WaveformMode.None is programmed below, or the width that
        // StartCalculation removed from Send would not be restored.
        if (this.Session.Waveform() == PulseGenerator.WaveformMode.Sweep && this.Session.Sweeper.SweepSettings.Manual)
        {
            this.btnSendWave.Text = "Send";
            this.btnSendWave.Width += btnSnoop.Right - btnSnoop.Left;
        }
        this.lblState.Text = "Stopped...";
        this.lblState.BackColor = AppSettings.Theme.GetCurrent().GetPalette().GetBackColor();
        this.lblState.ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
        // The return value is ignored here; the UI is unlocked whether or not the device accepts
        // the stop.
        this.Session.ProgramWaveform(PulseGenerator.WaveformMode.None);
        this.IsRunning = false;
        this.btnSendWave.Enabled = true;
    }

    /// <summary>
    /// Stops the worker and closes the form.
    /// </summary>
    private void OnCancelled(object sender, EventArgs e)
    {
        // Cancellation is requested before the form closes, and FormClosing requests it again.
        this.worker.CancelAsync();
        this.Invoke(new Action(this.CloseForm));
    }

    /// <summary>
    /// Stops the worker and releases the device when closing.
    /// </summary>
    private void ProgressForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        this.worker.CancelAsync();

        this.Session?.ResetDevice();
        this.Session.Dispose();
    }

    /// <summary>
    /// Shows the data log
    /// </summary>
    private void btnFlushWave_Click(object sender, EventArgs e)
    {
        this.Results = Session.Sweeper.GetResultTable();

        int enabledCount = 0;

        // Counts how many of the three sweep axes are enabled; an axis that is null counts as
        // disabled. For example, Current and Frequency enabled with DutyCycle null gives 2.
        enabledCount += (this.Session.Sweeper.SweepSettings.Current?.Enabled ?? false ? 1 : 0);
        enabledCount += (this.Session.Sweeper.SweepSettings.DutyCycle?.Enabled ?? false ? 1 : 0);
        enabledCount += (this.Session.Sweeper.SweepSettings.Frequency?.Enabled ?? false ? 1 : 0);

        Form logForm = new Form();

        Button btnExportLog = new Button()
        { Dock = DockStyle.Bottom, Text = "Export Log to CSV..." };
        Button btnExportAverages = new Button()
        { Dock = DockStyle.Top, Text = "Export Averages...", Enabled = enabledCount > 1 };
        btnExportLog.Click += new EventHandler(this.ExportLog_Click);
        btnExportAverages.Click += new EventHandler(this.ExportAverages_Click);

        DataGridView grid = new DataGridView()
        { DataSource = this.Results, Dock = DockStyle.Fill, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells };
        // DoubleBuffered is a protected property, so it is set through reflection to cut flicker
        // while the grid repaints.
        typeof(DataGridView).InvokeMember("DoubleBuffered", System.Reflection.BindingFlags.SetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, grid, new object[] { true });

        logForm.Controls.AddRange(new Control[] { btnExportLog, btnExportAverages, grid });
        // Docking is laid out from the back control to the front one, so bringing the grid to the
        // front makes it fill the space left between the two docked buttons.
        grid.BringToFront();

        logForm.Show();
    }

    /// <summary>
    /// Saves Data log to a CSV File
    /// </summary>
    private void ExportLog_Click(object sender, EventArgs e)
    {
        string fileName = string.Empty;

        using (SaveFileDialog dialog = new SaveFileDialog())
        {
            dialog.Filter = "CSV (Comma Separated Values) (*.csv)|*.csv|CSV Files (*.csv)|*.csv";

            // Cancelling the dialog returns before any file is created.
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            else
            {
                fileName = dialog.FileName;
            }
        }
        // File.CreateText replaces an existing file of the same name.
        using (StreamWriter stream = File.CreateText(fileName))
        using (TableTextWriter writer = new TableTextWriter(stream))
        {
            // Writes one header record of column names, then one record per row with its cells in
            // column order.
            foreach (DataColumn column in this.Results.Columns)
            {
                writer.WriteField(column.ColumnName);
            }
            writer.NextRecord();
            foreach (DataRow row in this.Results.Rows)
            {
                for (int i = 0; i < this.Results.Columns.Count; i++)
                {
                    writer.WriteField<object>(row[i]);
                }
                writer.NextRecord();
            }
        }
    }
    /// <summary>
    /// Shows the averages of the data log
    /// </summary>
    private void ExportAverages_Click(object sender, EventArgs e)
    {
        // The heat map gets the table of the most recent data log window, not a new copy.
        double scale = this.Session.ScaleFactor();

        ChannelHeatMapForm heatMap = new ChannelHeatMapForm(scale, this.Results, this.Session, this.Session.Sweeper.Channels);
        heatMap.Show();
    }

    /// <summary>
    /// Used to manage what happens when the repeatable box is checked
    /// </summary>
    private void chkRepeatable_CheckedChanged(object sender, EventArgs e)
    {
        // Checking locks both Send and the box itself; unchecking does nothing here.
        // ResetRepeatable and ResetAfterInvalidValue uncheck and unlock the box, which raises this
        // handler again and takes the else branch.
        if (this.chkRepeatable.Checked)
        {
            this.btnSendWave.Enabled = false;
            this.chkRepeatable.Enabled = false;
            Session.EnableParallel();
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Used to update the duty cycle display for the selected mode.
    /// </summary>
    private void UpdateDutyCycle()
    {
        double dutyCycle = 0;

        switch (this.cbbMode.SelectedIndex)
        {
            default:
                break;

            case 0:
                dutyCycle = this.Session.ComputePulseCharge(PulseGenerator.WaveformMode.Square);
                break;

            case 1:
                dutyCycle = this.Session.ComputePulseCharge(PulseGenerator.WaveformMode.Trapezoid);
                break;
        }

        // Values above the bar maximum of 25 pin the bar at full in alarm colors, while the label
        // still shows the real value. For example, 30 shows a full bar and "30.00%".
        if (dutyCycle > this.prgDutyCycle.Maximum)
        {
            this.prgDutyCycle.Value = this.prgDutyCycle.Maximum;
            this.prgDutyCycle.BackColor = Color.HotPink;
            this.prgDutyCycle.ForeColor = Color.Red;
        }
        else
        {
            // The bar value is truncated, and the color band comes from that truncated value. For
            // example, 18.7 gives Value 18 and 18 / 25 * 100 = 72%, which falls in the gold band
            // (65 to below 85).
            this.prgDutyCycle.Value = (int)dutyCycle;

            float percent = (prgDutyCycle.Value / (float)prgDutyCycle.Maximum * 100);
            if (percent < 65.0f)
            {
                this.prgDutyCycle.BackColor = Color.DarkGreen;
                this.prgDutyCycle.ForeColor = Color.Green;
            }
            else if (percent < 85.0)
            {
                this.prgDutyCycle.BackColor = Color.Goldenrod;
                this.prgDutyCycle.ForeColor = Color.Gold;
            }
            else
            {
                this.prgDutyCycle.BackColor = Color.DarkRed;
                this.prgDutyCycle.ForeColor = Color.Red;
            }
        }
        // Always shows the untruncated value to two decimals, even when the bar is capped.
        this.lblDutyCycleValue.Text = string.Format("{0:0.00}%", dutyCycle);
    }

    /// <summary>
    /// Handles what happens when user changes a value in PropertyGrid.
    /// </summary>
    private void pgrControls_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
    {
        this.UpdateDutyCycle();
    }

    /// <summary>
    /// Reinitializes the sweep when the form is activated
    /// </summary>
    private void ProgressForm_Activated(object sender, EventArgs e)
    {
        // Runs on every activation, including when focus returns from the log or heat map windows.
        this.Session.Sweeper.SweepSettings.Reinitialize();
    }

    private void UpdateSweepProgress()
    {
        if (this.Session.Sweeper.SweepSettings.Manual)
        {
            this.btnSendWave.Enabled = true;
        }
        this.prgProgress.Value = Session.SweepIndex();
        // The float cast avoids integer division. For example, index 7 of 40 steps gives 7 / 40 *
        // 100 = 17.5, rounded to 3 decimals and placed into the looked-up format string.
        this.lblProgress.Text = string.Format(StringTable.Lookup(1353973789), Math.Round((double)(Session.SweepIndex() / (float)Session.Sweeper.SweepSettings.TotalStepCount() * 100f), 3));
    }

    private void StopFromSerial()
    {
        this.StopCalculation(false);
    }

    private void ShowStopped()
    {
        this.lblState.Text = "Stopped...";
        this.lblState.BackColor = AppSettings.Theme.GetCurrent().GetPalette().GetBackColor();
        this.lblState.ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
        this.btnSendWave.Enabled = true;

        // StopCalculation sets the same label text and colors again and re-enables Send.
        this.StopCalculation(false);
    }

    private void RepeatOrStop()
    {
        // With Repeat set, the run is stopped with its progress cleared and is then started again
        // in the same mode.
        if (this.Session.Sweeper.SweepSettings.Repeat)
        {
            this.StopCalculation(false);
            this.StartCalculation();
        }
        else
        {
            this.StopCalculation(true);
            // The data log of the finished sweep can be flushed: its button comes out from under
            // the progress bar.
            this.prgProgress.Visible = false;
            this.btnFlushWave.Enabled = true;
        }
    }

    /// <summary>
    /// Called on the UI thread when the Arduino channel reports 0; it ends the run and unlocks the
    /// Repeatable box.
    /// </summary>
    private void ResetRepeatable()
    {
        this.StopCalculation(false);
        this.chkRepeatable.Checked = false;
        this.chkRepeatable.Enabled = true;
    }

    private void EnableSend()
    {
        this.btnSendWave.Enabled = true;
    }

    private void StopOnError()
    {
        this.StopCalculation(false);
    }

    private void UpdateTimeLeft()
    {
        // The session value is read as seconds and shown as hours, minutes and seconds. For
        // example, 3725 becomes 01:02:05. The hh specifier shows only the hours part of the
        // TimeSpan, so whole days do not appear.
        this.lblArduinoTime.Text = string.Format("Arduino Time Left: {0:hh\\:mm\\:ss}", TimeSpan.FromSeconds(this.Session.OffsetLevel()));
    }

    private void UpdateCounter()
    {
        this.lblCounter.Text = string.Format("Wave Counter: {0}", this.Session.RangeLevel());
    }

    private void ResetProgressBar()
    {
        // For non-sweep runs the bar is held at 0, and it is written only when the value has
        // changed.
        if (this.Session.Waveform() != PulseGenerator.WaveformMode.Sweep && prgProgress.Value != 0)
        {
            this.prgProgress.Value = 0;
        }
    }

    private void ShowManualState()
    {
        // Must run first, because StopCalculation sets the label to Stopped and enables Send,
        // which the lines below then override.
        this.StopCalculation(false);
        this.lblState.Text = "Manual...";
        this.lblState.BackColor = Color.Yellow;
        this.lblState.ForeColor = SystemColors.ControlText;
        this.btnSendWave.Enabled = false;
    }

    private void ShowErrorState()
    {
        // The same order applies here: the error text and the disabled Send must come after
        // StopCalculation's reset, or they would be overwritten.
        this.StopCalculation(false);
        this.lblState.Text = "Error...";
        this.lblState.BackColor = Color.Red;
        this.lblState.ForeColor = SystemColors.ControlText;
        this.btnSendWave.Enabled = false;
    }

    private void ResetAfterInvalidValue()
    {
        // Unlike the error state, this leaves Send enabled and also clears and unlocks the
        // Repeatable box.
        this.StopCalculation(false);
        this.btnSendWave.Enabled = true;
        this.chkRepeatable.Checked = false;
        this.chkRepeatable.Enabled = true;
    }

    private void RefreshDutyCycle()
    {
        this.UpdateDutyCycle();
    }

    private void CloseForm()
    {
        this.Close();
    }
}
