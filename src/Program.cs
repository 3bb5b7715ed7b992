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
        // As on Windows: the framework's error dialog shows an exception that escapes an event handler.
        Application.ThreadException += (sender, e) =>
        {
            using (ThreadExceptionDialog dialog = new ThreadExceptionDialog(e.Exception))
            {
                if (dialog.ShowDialog() == DialogResult.Abort)
                    Application.Exit();
            }
        };
        Application.Run(new MainForm());
    }
}
