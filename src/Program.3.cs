using System;
using System.Windows.Forms;

/// <summary>
/// Settings are loaded before visual styles are set up and the main form is created.
/// </summary>
static class Program
{
    [STAThread]
    private static void Main(string[] args)
    {
        AppSettings.LoadSettings();
        // The login server stand-in (stubs/LoginServer.cs) runs in place of the windows.
        if (args.Length > 0 && args[0] == "--login-server")
        {
            LoginServer.Run(args);
            return;
        }
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new MainForm());
    }
}
