using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// The program's settings, kept as a JSON file in the user's application-data folder through ConfigStore.
/// </summary>
internal static class AppSettings
{
    internal static readonly string FilePath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
        typeof(AppSettings).Assembly.GetName().Name, "settings.json");

    private static Values values = new Values();

    /// <summary>
    /// The "remember me" choice of the login window.
    /// </summary>
    public static bool IsEnabled
    {
        get { return values.IsEnabled; }
        set { values.IsEnabled = value; }
    }

    /// <summary>
    /// When the settings were last saved.
    /// </summary>
    public static DateTime LastUpdated
    {
        get { return values.LastUpdated; }
    }

    public static LoginResultEventArgs Account
    {
        get { return values.Account; }
        set { values.Account = value; }
    }

    /// <summary>
    /// The login server's address and port (Log connects there).
    /// </summary>
    public static string ServerHost
    {
        get { return values.ServerHost; }
        set { values.ServerHost = value; }
    }

    public static int ServerPort
    {
        get { return values.ServerPort; }
        set { values.ServerPort = value; }
    }

    /// <summary>
    /// The branch chosen in the server picker.
    /// </summary>
    public static string Branch
    {
        get { return values.Branch; }
        set { values.Branch = value; }
    }

    public static Color PositiveColor
    {
        get { return values.PositiveColor; }
        set { values.PositiveColor = value; }
    }

    public static Color WarningColor
    {
        get { return values.WarningColor; }
        set { values.WarningColor = value; }
    }

    public static Color NegativeColor
    {
        get { return values.NegativeColor; }
        set { values.NegativeColor = value; }
    }

    /// <summary>
    /// Reads the file; on a first start, with no file, the defaults stay.
    /// </summary>
    public static void LoadSettings()
    {
        values = File.Exists(FilePath) ? ConfigStore.Load<Values>(FilePath) : new Values();
    }

    public static void SaveSettings()
    {
        values.LastUpdated = DateTime.Now;
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        ConfigStore.Save(FilePath, values);
    }

    public static void ApplyTheme(ToolStrip[] strips)
    {
        foreach (ToolStrip strip in strips)
        {
            strip.BackColor = Theme.GetCurrent().GetPalette().GetBackColor();
            strip.ForeColor = Theme.GetCurrent().GetPalette().GetForeColor();
        }
    }

    /// <summary>
    /// The colours the windows take: those of the docking theme's selected tool-window tab.
    /// </summary>
    public sealed class Theme
    {
        private static readonly Theme current = new Theme();

        private readonly ThemeColors palette = new ThemeColors();

        private readonly DockTheme docking = new DockTheme();

        private Theme()
        {
            palette.SetBackColor(docking.ColorPalette.ToolWindowTabSelectedActive.Background);
            palette.SetForeColor(docking.ColorPalette.ToolWindowTabSelectedActive.Text);
        }

        /// <summary>
        /// The docking theme of the main window's dock area.
        /// </summary>
        public DockTheme GetDocking()
        {
            return docking;
        }

        public static Theme GetCurrent()
        {
            return current;
        }

        public ThemeColors GetPalette()
        {
            return palette;
        }
    }

    private sealed class Values
    {
        public bool IsEnabled;

        public DateTime LastUpdated;

        public LoginResultEventArgs Account;

        public string ServerHost = "127.0.0.1";

        public int ServerPort = 5150;

        public string Branch;

        public Color PositiveColor = Color.Green;

        public Color WarningColor = Color.Gold;

        public Color NegativeColor = Color.Red;
    }
}
