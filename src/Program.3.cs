using System;
using System.Windows.Forms;

/// <summary>
/// Settings are loaded before visual styles are set up and the main form is created.
/// </summary>
static class Program
{
    [STAThread]
    private static void Main()
    {
        AppSettings.LoadSettings();
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new MainForm());
    }
}
