/*
 * Shows a window for one device in which two track bars send a duty cycle (0 to 100) and a phase
 * angle (1 to 4095) to the device, while four text boxes show readings taken from it. After Load,
 * a background worker polls the readings and marshals each update onto the UI thread with Invoke,
 * and clicking a box reads its value at once. Disconnecting the device and closing the form both
 * cancel the worker, and closing also disposes the device.
 */
using System;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;

public sealed class SettingsForm : BaseForm {

    private IContainer components;
    private TrackBar percentTrackBar;
    private GroupBox statusGroupBox;
    private TextBox secondStatusTextBox;
    private TextBox firstStatusTextBox;
    private GroupBox infoGroupBox;
    private TextBox infoTextBox;
    private GroupBox detailGroupBox;
    private TextBox detailTextBox;
    private Label percentLabel;
    private ToolTip toolTip;
    private TrackBar levelTrackBar;
    private Label levelLabel;
    private Button enableButton;
    /// <summary>
    /// Attached to Worker_DoWork in the constructor and started from Load, with cancellation
    /// enabled so both close paths can stop it.
    /// </summary>
    public BackgroundWorker worker                 = new BackgroundWorker( );
    
    /// <summary>
    /// InitializeComponent runs before Model is set, so no designer step may reach a handler that
    /// uses Model.
    /// </summary>
    public SettingsForm( ExtendedDevice device ) {
        InitializeComponent( );
        BackColor                   = AppSettings.Theme.GetCurrent( ).GetPalette( ).GetBackColor( );
        ForeColor                   = AppSettings.Theme.GetCurrent( ).GetPalette( ).GetForeColor( );
        Model                       = device;
        Model.AddDisconnected       ( new EventHandler<EventArgs>( Model_Closed ) );
        Text                        = Model.GetDisplayName( );
        worker.DoWork              += Worker_DoWork;
        worker.WorkerSupportsCancellation
                                    = true;
    }
    
    /// <summary>
    /// Each pass does one step. Step 0 refreshes the info box, 1 the detail box and 2 both status
    /// boxes. Step 3 matches no case, so the counter then reads 4 and is reset to 0. At about 35 ms
    /// per pass, each reading is refreshed roughly every 140 ms plus the time spent in Invoke.
    /// Cancellation is checked only at the top of a pass.
    /// </summary>
    private void Worker_DoWork( object sender, DoWorkEventArgs e ) {
        int                         step = 0;
        while ( true ) {
            if ( worker.CancellationPending )
                return;
            try {
                switch ( step++ ) {
                    case 0: {
                        infoTextBox.Invoke( new Action( UpdateInfo ) );
                    } break;
                    case 1: {
                        detailTextBox.Invoke( new Action( UpdateDetail ) );
                    } break;
                    case 2: {
                        firstStatusTextBox.Invoke( new Action( UpdateFirstStatus ) );
                        secondStatusTextBox.Invoke( new Action( UpdateSecondStatus ) );
                    } break;
                }
            } catch {
                // Any failure, such as an Invoke after the form's handle is gone, ends the loop
                // and with it the worker.
                break;
            }
            if ( step > 3 )
                step = 0;
            Thread.Sleep(35);
        }
    }
    
    private void SettingsForm_Load( object sender, EventArgs e ) {
        worker.RunWorkerAsync( );
    }

    private void PercentTrackBar_ValueChanged( object sender, EventArgs e ) {
        percentLabel.Text           = string.Format( StringTable.Lookup( 1353980687 ), percentTrackBar.Value );
        Model.DutyCycle( percentTrackBar.Value );
    }

    private void LevelTrackBar_ValueChanged( object sender, EventArgs e ) {
        levelLabel.Text             = string.Format( StringTable.Lookup( 1353980149 ), levelTrackBar.Value );
        Model.PhaseAngle( levelTrackBar.Value );
    }

    /// <summary>
    /// Snaps the value to the nearest multiple of TickFrequency. With a frequency of 10, a value of
    /// 37 gives 10 × Round(3.7) = 40, and because Math.Round rounds halves to even, 25 gives 20. If
    /// the value changes, the matching ValueChanged handler runs.
    /// </summary>
    private void TrackBar_Scroll( object sender, EventArgs e ) {
        if ( sender is TrackBar bar ) {
            bar.Value
                                    = bar.TickFrequency
                    * Convert.ToInt32( Math.Round( ( double )bar.Value
                    / bar.TickFrequency ) );
            toolTip.SetToolTip      (
                    bar,
                    string.Format( StringTable.Lookup( 1354098406 ), bar.Value ) );
        }
    }

    /// <summary>
    /// Can be raised off the UI thread, so the close is marshalled with Invoke, and that close then
    /// also runs SettingsForm_FormClosing.
    /// </summary>
    private void Model_Closed( object sender, EventArgs e ) {
        worker.CancelAsync          ( );
        Invoke(                     new Action( CloseForm ) );
    }

    /// <summary>
    /// Model is disposed here, so nothing may use it once the form has closed.
    /// </summary>
    private void SettingsForm_FormClosing( object sender, FormClosingEventArgs e ) {
        worker.CancelAsync          ( );
        Model.Dispose               ( );
    }

    private void StatusTextBox_Click( object sender, EventArgs e ) {
        firstStatusTextBox.Text     = string.Format( StringTable.Lookup( 1353980131 ), Model.ReadSlewRate( ) );
        secondStatusTextBox.Text    = string.Format( StringTable.Lookup( 1353980104 ), Model.ReadFrequency( ) );
    }

    private void InfoTextBox_Click( object sender, EventArgs e ) {
        infoTextBox.Text            = string.Format( StringTable.Lookup( 1353980085 ), Model.ReadPhaseAngle( ) );
    }

    private void DetailTextBox_Click( object sender, EventArgs e ) {
        detailTextBox.Text          = string.Format( StringTable.Lookup( 1353980068 ), Model.ReadDutyCycle( ) );
    }

    /// <summary>
    /// The percent track bar starts disabled. This click enables it for good, since nothing here
    /// disables it again.
    /// </summary>
    private void EnableButton_Click( object sender, EventArgs e ) {
        enableButton.Enabled        = false;
        percentTrackBar.Enabled     = true;
    }

    protected override void Dispose( bool disposing ) {
        if ( disposing && components != null )
            components.Dispose      ( );
        base.Dispose                ( disposing );
    }

    /// <summary>
    /// Each track bar's Value is set before its ValueChanged handler is attached, so the starting
    /// values of 50 and 1 never reach Model, which is still null at this point.
    /// </summary>
    private void InitializeComponent( ) {
        components                  = new Container( );
        percentTrackBar             = new TrackBar( );
        statusGroupBox              = new GroupBox( );
        secondStatusTextBox         = new TextBox( );
        firstStatusTextBox          = new TextBox( );
        infoGroupBox                = new GroupBox( );
        infoTextBox                 = new TextBox( );
        detailGroupBox              = new GroupBox( );
        detailTextBox               = new TextBox( );
        percentLabel                = new Label( );
        toolTip                     = new ToolTip( components );
        levelTrackBar               = new TrackBar( );
        levelLabel                  = new Label( );
        enableButton                = new Button( );
        ( (ISupportInitialize)percentTrackBar ).BeginInit( );
        statusGroupBox.SuspendLayout( );
        infoGroupBox.SuspendLayout  ( );
        detailGroupBox.SuspendLayout( );
        ( (ISupportInitialize)levelTrackBar ).BeginInit( );
        SuspendLayout               ( );
        percentTrackBar.Anchor      = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        percentTrackBar.Enabled     = false;
        percentTrackBar.LargeChange = 10;
        percentTrackBar.Location    = new System.Drawing.Point( 14, 28 );
        percentTrackBar.Maximum     = 100;
        percentTrackBar.Name        = StringTable.Lookup( 1353980054 );
        percentTrackBar.Size        = new System.Drawing.Size( 275, 45 );
        percentTrackBar.TabIndex    = 2;
        percentTrackBar.TickStyle   = TickStyle.None;
        percentTrackBar.Value       = 50;
        percentTrackBar.Scroll     += TrackBar_Scroll;
        percentTrackBar.ValueChanged
                                   += PercentTrackBar_ValueChanged;
        statusGroupBox.Anchor       = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        statusGroupBox.Controls.Add ( secondStatusTextBox );
        statusGroupBox.Controls.Add ( firstStatusTextBox );
        statusGroupBox.Location     = new System.Drawing.Point( 14, 102 );
        statusGroupBox.Name         = StringTable.Lookup( 1353980039 );
        statusGroupBox.Size         = new System.Drawing.Size( 275, 88 );
        statusGroupBox.TabIndex     = 3;
        statusGroupBox.TabStop      = false;
        statusGroupBox.Text         = StringTable.Lookup( 1353980021 );
        secondStatusTextBox.Anchor  = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        secondStatusTextBox.Location
                                    = new System.Drawing.Point( 8, 53 );
        secondStatusTextBox.Name    = StringTable.Lookup( 1353980000 );
        secondStatusTextBox.Size    = new System.Drawing.Size( 258, 23 );
        secondStatusTextBox.TabIndex
                                    = 1;
        secondStatusTextBox.Text    = StringTable.Lookup( 1353979985 );
        secondStatusTextBox.Click  += StatusTextBox_Click;
        firstStatusTextBox.Anchor   = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        firstStatusTextBox.Location = new System.Drawing.Point( 8, 23 );
        firstStatusTextBox.Name     = StringTable.Lookup( 1353979966 );
        firstStatusTextBox.Size     = new System.Drawing.Size( 258, 23 );
        firstStatusTextBox.TabIndex = 0;
        firstStatusTextBox.Text     = StringTable.Lookup( 1353979951 );
        firstStatusTextBox.Click   += StatusTextBox_Click;
        infoGroupBox.Anchor         = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        infoGroupBox.Controls.Add   ( infoTextBox );
        infoGroupBox.Location       = new System.Drawing.Point( 14, 197 );
        infoGroupBox.Name           = StringTable.Lookup( 1353979924 );
        infoGroupBox.Size           = new System.Drawing.Size( 275, 55 );
        infoGroupBox.TabIndex       = 4;
        infoGroupBox.TabStop        = false;
        infoGroupBox.Text           = StringTable.Lookup( 1354061374 );
        infoTextBox.Anchor          = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        infoTextBox.Location        = new System.Drawing.Point( 8, 22 );
        infoTextBox.Name            = StringTable.Lookup( 1353979913 );
        infoTextBox.Size            = new System.Drawing.Size( 259, 23 );
        infoTextBox.TabIndex        = 0;
        infoTextBox.Text            = StringTable.Lookup( 1353980414 );
        infoTextBox.Click          += InfoTextBox_Click;
        detailGroupBox.Anchor       = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        detailGroupBox.Controls.Add ( detailTextBox );
        detailGroupBox.Location     = new System.Drawing.Point( 14, 260 );
        detailGroupBox.Name         = StringTable.Lookup( 1353980397 );
        detailGroupBox.Size         = new System.Drawing.Size( 275, 46 );
        detailGroupBox.TabIndex     = 5;
        detailGroupBox.TabStop      = false;
        detailGroupBox.Text         = StringTable.Lookup( 1353980383 );
        detailTextBox.Anchor        = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        detailTextBox.Location      = new System.Drawing.Point( 8, 16 );
        detailTextBox.Name          = StringTable.Lookup( 1353980367 );
        detailTextBox.Size          = new System.Drawing.Size( 258, 23 );
        detailTextBox.TabIndex      = 0;
        detailTextBox.Text          = StringTable.Lookup( 1353980348 );
        detailTextBox.Click        += DetailTextBox_Click;
        percentLabel.AutoSize       = true;
        percentLabel.Location       = new System.Drawing.Point( 19, 10 );
        percentLabel.Name           = StringTable.Lookup( 1353980334 );
        percentLabel.Size           = new System.Drawing.Size( 84, 15 );
        percentLabel.TabIndex       = 8;
        percentLabel.Text           = StringTable.Lookup( 1353980322 );
        levelTrackBar.Anchor        = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
        levelTrackBar.LargeChange   = 20;
        levelTrackBar.Location      = new System.Drawing.Point( 14, 70 );
        levelTrackBar.Maximum       = 4095;
        levelTrackBar.Minimum       = 1;
        levelTrackBar.Name          = StringTable.Lookup( 1353980303 );
        levelTrackBar.Size          = new System.Drawing.Size( 275, 45 );
        levelTrackBar.TabIndex      = 2;
        levelTrackBar.TickStyle     = TickStyle.None;
        levelTrackBar.Value         = 1;
        levelTrackBar.Scroll       += TrackBar_Scroll;
        levelTrackBar.ValueChanged += LevelTrackBar_ValueChanged;
        levelLabel.AutoSize         = true;
        levelLabel.Location         = new System.Drawing.Point( 19, 57 );
        levelLabel.Name             = StringTable.Lookup( 1353980282 );
        levelLabel.Size             = new System.Drawing.Size( 79, 15 );
        levelLabel.TabIndex         = 8;
        levelLabel.Text             = StringTable.Lookup( 1353980260 );
        enableButton.Location       = new System.Drawing.Point( 194, 5 );
        enableButton.Name           = StringTable.Lookup( 1353980240 );
        enableButton.Size           = new System.Drawing.Size( 87, 27 );
        enableButton.TabIndex       = 9;
        enableButton.Text           = StringTable.Lookup( 1353980224 );
        enableButton.UseVisualStyleBackColor
                                    = true;
        enableButton.Click         += EnableButton_Click;
        AutoScaleDimensions         = new System.Drawing.SizeF( 7F, 15F );
        AutoScaleMode               = AutoScaleMode.Font;
        ClientSize                  = new System.Drawing.Size( 303, 316 );
        Controls.Add                ( enableButton );
        Controls.Add                ( levelLabel );
        Controls.Add                ( percentLabel );
        Controls.Add                ( detailGroupBox );
        Controls.Add                ( infoGroupBox );
        Controls.Add                ( statusGroupBox );
        Controls.Add                ( levelTrackBar );
        Controls.Add                ( percentTrackBar );
        Font                        = new System.Drawing.Font( StringTable.Lookup( 1354063478 ), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0 );
        Name                        = StringTable.Lookup( 1353980215 );
        FormClosing                += SettingsForm_FormClosing;
        Load                       += SettingsForm_Load;
        ( (ISupportInitialize)percentTrackBar ).EndInit( );
        statusGroupBox.ResumeLayout ( false );
        statusGroupBox.PerformLayout( );
        infoGroupBox.ResumeLayout   ( false );
        infoGroupBox.PerformLayout  ( );
        detailGroupBox.ResumeLayout ( false );
        detailGroupBox.PerformLayout( );
        ( (ISupportInitialize)levelTrackBar ).EndInit( );
        ResumeLayout                ( false );
        PerformLayout               ( );
    }

    /// <summary>
    /// Called through Invoke from Worker_DoWork, so the read and the text update run on the UI
    /// thread.
    /// </summary>
    private void UpdateInfo( ) {
        infoTextBox.Text            = string.Format( StringTable.Lookup( 1353980085 ), Model.ReadPhaseAngle( ) );
    }

    private void UpdateDetail( ) {
        detailTextBox.Text          = string.Format( StringTable.Lookup( 1353980068 ), Model.ReadDutyCycle( ) );
    }

    private void UpdateFirstStatus( ) {
        firstStatusTextBox.Text     = string.Format( StringTable.Lookup( 1353980131 ), Model.ReadSlewRate( ) );
    }

    private void UpdateSecondStatus( ) {
        secondStatusTextBox.Text    = string.Format( StringTable.Lookup( 1353980104 ), Model.ReadFrequency( ) );
    }

    private void CloseForm( ) {
        Close                       ( );
    }
    
    public ExtendedDevice Model;
}
