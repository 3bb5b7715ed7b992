using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The main window. Its menu opens the program's windows; the log window is made at start so that
/// FormRegistry has a sink from the first line on.
/// </summary>
public sealed class MainForm : Form
{
    private readonly LogForm logForm = new LogForm();

    public MainForm()
    {
        MenuStrip menu = new MenuStrip();
        ToolStripMenuItem view = new ToolStripMenuItem("&View");
        view.DropDownItems.Add("&Log", null, (sender, e) => ShowWindow(logForm));
        view.DropDownItems.Add("&Pulse chart", null, (sender, e) => ShowWindow(new MainForm2()));
        menu.Items.Add(view);
        AppSettings.ApplyTheme(new ToolStrip[] { menu });
        MainMenuStrip = menu;
        Controls.Add(menu);
        Text = Application.ProductName;
        ClientSize = new Size(640, 400);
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
    }

    private void ShowWindow(Form window)
    {
        if (!window.Visible)
        {
            window.Show(this);
        }
        window.Activate();
    }
}
