using System;
using System.Windows.Forms;

public sealed partial class AboutForm : Form
{
    readonly static string[] Entries = new string[]{StringTable.Lookup(1353986424),StringTable.Lookup(1353986412),StringTable.Lookup(1353986405),StringTable.Lookup(1353986398),StringTable.Lookup(1353986391),StringTable.Lookup(1353986376),StringTable.Lookup(1353986369),StringTable.Lookup(1353986362),StringTable.Lookup(1353986355)};

    public AboutForm()
    {
        InitializeComponent();
        versionTitleLabel.Text = StringTable.Lookup(1353986471) + Application.ProductVersion;
        versionValueLabel.Text = Application.ProductVersion;
        dateValueLabel.Text = AppSettings.LastUpdated.Date.ToString(StringTable.Lookup(1353986447));
    }

    private void AboutForm_Load(object sender, EventArgs e)
    {
        string version = Application.ProductVersion;
        // Subscribed before asking, so that an answer that comes at once is not missed.
        Log.SubscribeStatus(OnStatusReceived);
        Log.RequestStatus(version);
    }

    private void closeButton_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void AboutForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Detaches the handler that AboutForm_Load attached, so a closed form stops receiving
        // status updates.
        Log.UnsubscribeStatus(OnStatusReceived);
    }

    /// <summary>
    /// Runs on whichever thread raises the status event, so all control updates are marshalled to
    /// the UI thread through Invoke; touching the labels directly from that thread would throw a
    /// cross-thread exception.
    /// </summary>
    private void OnStatusReceived(object sender, (string, int, string) status)
    {
        try
        {
            Invoke(() =>
            {
                loadingPanel.Visible = false;
                infoPanel.Visible = true;
                StartPosition = FormStartPosition.CenterScreen;
                FormBorderStyle = FormBorderStyle.FixedSingle;
                MaximizeBox = false;
                MinimizeBox = false;
                titleLabel.Text = StringTable.Lookup(1353992138) + Log.AccountName;
                nameValueLabel.Text = status.Item1 + StringTable.Lookup(1355761385);
                // The count of 1 or less gets one suffix and anything above 1 gets the other, so 0
                // and negative counts take the same suffix as 1.
                countValueLabel.Text = status.Item2.ToString() + (status.Item2 > 1 ? StringTable.Lookup(1355761409) : StringTable.Lookup(1355761388));
                dateValueLabel.Text = status.Item3;
            });
        }
        catch (Exception ex)
        {
            // Errors from Invoke, such as the form's handle being gone because the form closed
            // while an update was in flight, are passed to FormRegistry.CaptureError instead of escaping to
            // the caller.
            FormRegistry.CaptureError(ex);
        }
    }
}
