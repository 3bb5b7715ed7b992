/*
 * Shows log entries in a rich text box that fills the window, each appended as a timestamped line
 * built from the same format string. Every append method reposts itself to the UI thread with
 * BeginInvoke when needed, so the text is added later and the caller does not wait.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public sealed class LogForm : BaseForm, ILogHost
{
    private System.ComponentModel.IContainer components = null;

    private RichTextBox textData;

    public LogForm()
    {
        // Controls are created before the form registers itself as the remote sink, so entries
        // arriving through the registry find textData in place.
        InitializeComponent();
        FormRegistry.SetRemoteSink(this);
    }

    public void AppendRtfLine(string message)
    {
        if (InvokeRequired) { BeginInvoke(AppendRtfLine, message); return; }
        // Appends the entry at the end of the existing text.
        textData.AppendText(string.Format(StringTable.Lookup(1353977367), DateTime.Now, message, Environment.NewLine));
    }

    public void AppendMessage(string message)
    {
        if (InvokeRequired) { BeginInvoke(AppendMessage, message); return; }
        textData.AppendText(string.Format(StringTable.Lookup(1353977367), DateTime.Now, message, Environment.NewLine));
    }

    public void AppendEntry(string message)
    {
        if (InvokeRequired) { BeginInvoke(AppendEntry, message); return; }
        textData.AppendText(string.Format(StringTable.Lookup(1353977367), DateTime.Now, message, Environment.NewLine));
    }

    public void AppendLine(string str)
    {
        if (InvokeRequired) { BeginInvoke(AppendLine, str); return; }
        textData.AppendText(string.Format(StringTable.Lookup(1353977367), DateTime.Now, str, Environment.NewLine));
    }

    protected override void Dispose(bool dontCall)
    {
        if (dontCall && components != null)
        {
            components.Dispose();
        }
        base.Dispose(dontCall);
    }

    private void InitializeComponent()
    {
        textData = new RichTextBox();
        SuspendLayout();
        // 
        // textData
        // 
        textData.Dock = DockStyle.Fill;
        textData.Location = new Point(0, 0);
        textData.Name = StringTable.Lookup(1353977346);
        textData.Size = new Size(497, 201);
        textData.TabIndex = 0;
        textData.Text = string.Empty;
        // 
        // LogForm
        // 
        ClientSize = new Size(497, 201);
        Controls.Add(textData);
        Font = new Font(StringTable.Lookup(1354063478), 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
        Name = StringTable.Lookup(1353977846);
        Text = StringTable.Lookup(1353977846);
        ResumeLayout(false);

    }
}
