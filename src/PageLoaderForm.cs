/*
 * Collects frequency, mode, gain, two K coefficients and a timeout from the user and sends them
 * through a StatusReporter, then shows the text the reporter raises and closes itself when the
 * reporter reports a disconnect. The constructor subscribes both handlers. Reporter events are
 * marshalled onto the UI thread with Invoke, and closing the form disposes the reporter.
 */
using System;
using System.Windows.Forms;

public sealed class PageLoaderForm : BaseForm
{
    public StatusReporter Store;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ComboBox cbFrequency;
    private System.Windows.Forms.TextBox textTranscript;
    private System.Windows.Forms.Button btnStart;
    private System.Windows.Forms.ComboBox cbMode;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.NumericUpDown nudTimeout;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.NumericUpDown nudKEmission;
    private System.Windows.Forms.NumericUpDown nudKDetection;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.NumericUpDown nudGain;
    private System.Windows.Forms.Button btnStop;

    public PageLoaderForm(StatusReporter reporter)
    {
        InitializeComponent();
        // This must follow InitializeComponent, which adds the four items; index 0 sends the code
        // 2 when Record is clicked.
        cbFrequency.SelectedIndex = 0;
        BackColor = AppSettings.Theme.GetCurrent().GetPalette().GetBackColor();
        ForeColor = AppSettings.Theme.GetCurrent().GetPalette().GetForeColor();
        Store = reporter;
        Store.AddDisconnected(new EventHandler<EventArgs>(OnRecordingStopped));
        Store.AddStatusChangedHandler(new EventHandler<string>(OnAppendedTranscriptionText));
        Text = Store.GetDisplayName();
    }

    private void btnStart_Click(object sender, EventArgs e)
    {
        int selectedIndex = cbFrequency.SelectedIndex;
        // Maps the selected index to the code that is sent: 0 gives 2, 1 gives 20, 2 gives 200, 3
        // gives 1000, and no selection (-1) gives -1.
        int value = ((selectedIndex == 0) ? 2 : ((selectedIndex != 1) ? ((selectedIndex != 2) ? ((selectedIndex != 3) ? (-1) : 1000) : 200) : 20));
        int frequency = value;
        // The text before the first '-' in the mode entry is sent, so "4-0x09 PG" sends "4"; the
        // device's field holds 3 characters.
        Store.SendConfiguration(frequency, cbMode.Text.Split('-')[0], Convert.ToSingle(nudGain.Value), Convert.ToSingle(nudKEmission.Value), (int)nudTimeout.Value, Convert.ToSingle(nudKDetection.Value));
        btnStop.Enabled = false;
        btnStart.Enabled = false;
    }

    private void btnStop_Click(object sender, EventArgs e)
    {
        // Sends only the mode prefix, split the same way as in btnStart_Click.
        Store.SendText(cbMode.Text.Split('-')[0]);
        btnStop.Enabled = false;
        btnStart.Enabled = false;
    }

    private void OnAppendedTranscriptionText(object sender, string e)
    {
        // Invoke blocks the raising thread until the text is appended on the UI thread, and each
        // message gets its own line.
        textTranscript.Invoke((Action)delegate
        {
            textTranscript.AppendText(e + Environment.NewLine);
        });
    }

    private void OnRecordingStopped(object sender, EventArgs e)
    {
        Invoke((Action)delegate
        {
            CloseForm();
        });
    }

    /// <summary>
    /// Runs on every close, including the one a disconnect triggers, so the reporter is disposed
    /// when the form goes away.
    /// </summary>
    private void PageLoaderForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        Store.Dispose();
    }

    #region =============[Form Designer Stuff]=============
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        cbFrequency = new System.Windows.Forms.ComboBox();
        textTranscript = new System.Windows.Forms.TextBox();
        btnStart = new System.Windows.Forms.Button();
        cbMode = new System.Windows.Forms.ComboBox();
        label1 = new System.Windows.Forms.Label();
        label2 = new System.Windows.Forms.Label();
        label3 = new System.Windows.Forms.Label();
        nudTimeout = new System.Windows.Forms.NumericUpDown();
        label4 = new System.Windows.Forms.Label();
        nudKEmission = new System.Windows.Forms.NumericUpDown();
        nudKDetection = new System.Windows.Forms.NumericUpDown();
        label5 = new System.Windows.Forms.Label();
        label6 = new System.Windows.Forms.Label();
        nudGain = new System.Windows.Forms.NumericUpDown();
        btnStop = new System.Windows.Forms.Button();
        ((System.ComponentModel.ISupportInitialize)nudTimeout).BeginInit();
        ((System.ComponentModel.ISupportInitialize)nudKEmission).BeginInit();
        ((System.ComponentModel.ISupportInitialize)nudKDetection).BeginInit();
        ((System.ComponentModel.ISupportInitialize)nudGain).BeginInit();
        SuspendLayout();
        cbFrequency.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        cbFrequency.FormattingEnabled = true;
        cbFrequency.Items.AddRange(new object[]{
            "30Hz",
            "20Hz",
            "20000Hz",
            "100kHz"
        });
        cbFrequency.Location = new System.Drawing.Point(14, 29);
        cbFrequency.Name = "cb_Frequency";
        cbFrequency.Size = new System.Drawing.Size(145, 23);
        cbFrequency.TabIndex = 0;
        textTranscript.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        textTranscript.Location = new System.Drawing.Point(14, 320);
        textTranscript.Multiline = true;
        textTranscript.Name = "textTranscript";
        textTranscript.Size = new System.Drawing.Size(145, 114);
        textTranscript.TabIndex = 2;
        btnStart.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        btnStart.Location = new System.Drawing.Point(14, 286);
        btnStart.Name = "btnStart";
        btnStart.Size = new System.Drawing.Size(146, 27);
        btnStart.TabIndex = 3;
        btnStart.Text = "Record";
        btnStart.UseVisualStyleBackColor = true;
        btnStart.Click += new System.EventHandler(btnStart_Click);
        cbMode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        cbMode.FormattingEnabled = true;
        cbMode.Items.AddRange(new object[]{
            "4-0x09 PG",
            "3-0x09 L",
            "2-0x16 PG",
            "1-0x16 L"
        });
        cbMode.Location = new System.Drawing.Point(14, 75);
        cbMode.Name = "cb_Mode";
        cbMode.Size = new System.Drawing.Size(145, 23);
        cbMode.TabIndex = 4;
        label1.AutoSize = true;
        label1.Location = new System.Drawing.Point(10, 10);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(69, 15);
        label1.TabIndex = 5;
        label1.Text = "Frequency:";
        label2.AutoSize = true;
        label2.Location = new System.Drawing.Point(10, 57);
        label2.Name = "label2";
        label2.Size = new System.Drawing.Size(80, 15);
        label2.TabIndex = 6;
        label2.Text = "Transducer:";
        label3.AutoSize = true;
        label3.Location = new System.Drawing.Point(10, 193);
        label3.Name = "label3";
        label3.Size = new System.Drawing.Size(73, 15);
        label3.TabIndex = 7;
        label3.Text = "Timeout (s):";
        nudTimeout.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        nudTimeout.Location = new System.Drawing.Point(14, 211);
        nudTimeout.Maximum = new decimal(new int[]{
            30000,
            0,
            0,
            0
        });
        nudTimeout.Name = "nud_Timeout";
        nudTimeout.Size = new System.Drawing.Size(146, 23);
        nudTimeout.TabIndex = 8;
        label4.AutoSize = true;
        label4.Location = new System.Drawing.Point(10, 148);
        label4.Name = "label4";
        label4.Size = new System.Drawing.Size(70, 15);
        label4.TabIndex = 10;
        label4.Text = "K Emission:";
        nudKEmission.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        nudKEmission.DecimalPlaces = 4;
        nudKEmission.Location = new System.Drawing.Point(14, 166);
        nudKEmission.Name = "nud_KEmission";
        nudKEmission.Size = new System.Drawing.Size(146, 23);
        nudKEmission.TabIndex = 9;
        nudKDetection.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        nudKDetection.DecimalPlaces = 4;
        nudKDetection.Location = new System.Drawing.Point(14, 256);
        nudKDetection.Name = "nud_KDetection";
        nudKDetection.Size = new System.Drawing.Size(146, 23);
        nudKDetection.TabIndex = 12;
        label5.AutoSize = true;
        label5.Location = new System.Drawing.Point(10, 238);
        label5.Name = "label5";
        label5.Size = new System.Drawing.Size(46, 15);
        label5.TabIndex = 11;
        label5.Text = "K Detection:";
        label6.AutoSize = true;
        label6.Location = new System.Drawing.Point(10, 103);
        label6.Name = "label6";
        label6.Size = new System.Drawing.Size(33, 15);
        label6.TabIndex = 14;
        label6.Text = "Gain (dB):";
        nudGain.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        nudGain.DecimalPlaces = 4;
        nudGain.Location = new System.Drawing.Point(14, 121);
        nudGain.Name = "nud_Gain";
        nudGain.Size = new System.Drawing.Size(146, 23);
        nudGain.TabIndex = 13;
        btnStop.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        btnStop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        btnStop.Location = new System.Drawing.Point(99, 54);
        btnStop.Name = "btnStop";
        btnStop.Size = new System.Drawing.Size(60, 21);
        btnStop.TabIndex = 15;
        btnStop.Text = "Stop";
        btnStop.UseVisualStyleBackColor = true;
        btnStop.Click += new System.EventHandler(btnStop_Click);
        //
        // PageLoaderForm
        //
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(174, 443);
        Controls.Add(btnStop);
        Controls.Add(label6);
        Controls.Add(nudGain);
        Controls.Add(nudKDetection);
        Controls.Add(label5);
        Controls.Add(label4);
        Controls.Add(nudKEmission);
        Controls.Add(nudTimeout);
        Controls.Add(label3);
        Controls.Add(label2);
        Controls.Add(label1);
        Controls.Add(cbMode);
        Controls.Add(btnStart);
        Controls.Add(textTranscript);
        Controls.Add(cbFrequency);
        Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
        Name = "ecgwdt";
        Text = "ecgwdt";
        FormClosing += new System.Windows.Forms.FormClosingEventHandler(PageLoaderForm_FormClosing);
        ((System.ComponentModel.ISupportInitialize)nudTimeout).EndInit();
        ((System.ComponentModel.ISupportInitialize)nudKEmission).EndInit();
        ((System.ComponentModel.ISupportInitialize)nudKDetection).EndInit();
        ((System.ComponentModel.ISupportInitialize)nudGain).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
    #endregion

    private void CloseForm()
    {
        Close();
    }
}
