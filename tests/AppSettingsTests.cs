using System;
using System.Drawing;
using System.IO;
using Xunit;

public class AppSettingsTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the settings file is captured before every
    /// test. Null means there was no file, and Dispose then deletes the one the test made.
    /// </summary>
    private readonly byte[] saved = File.Exists(AppSettings.FilePath) ? File.ReadAllBytes(AppSettings.FilePath) : null;

    public void Dispose()
    {
        if (saved != null)
            File.WriteAllBytes(AppSettings.FilePath, saved);
        else
            File.Delete(AppSettings.FilePath);
        // Reloads so the static properties match the restored file instead of the values a test
        // left behind.
        AppSettings.LoadSettings();
    }

    [Fact]
    public void SavedValuesComeBackFromTheFile()
    {
        AppSettings.IsEnabled = true;
        AppSettings.Account = new LoginResultEventArgs { AccountName = "ann", ID = 7, Cookie = "c00k" };
        AppSettings.WarningColor = Color.FromArgb(1, 2, 3);
        AppSettings.SaveSettings();
        // Overwriting the values after saving means the asserts can pass only if LoadSettings
        // reads them back from the file.
        AppSettings.IsEnabled = false;
        AppSettings.Account = null;
        AppSettings.WarningColor = Color.Black;

        AppSettings.LoadSettings();

        Assert.True(AppSettings.IsEnabled);
        Assert.Equal("ann", AppSettings.Account.AccountName);
        Assert.Equal(7, AppSettings.Account.ID);
        Assert.Equal("c00k", AppSettings.Account.Cookie);
        Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), AppSettings.WarningColor.ToArgb());
        Assert.True(DateTime.Now - AppSettings.LastUpdated < TimeSpan.FromMinutes(1));
    }

    [Fact]
    public void FirstStartWithoutFileKeepsTheDefaults()
    {
        File.Delete(AppSettings.FilePath);
        // Non-default values are set first, so the asserts prove that LoadSettings puts the
        // defaults back when there is no file.
        AppSettings.IsEnabled = true;
        AppSettings.PositiveColor = Color.Black;

        AppSettings.LoadSettings();

        Assert.False(AppSettings.IsEnabled);
        Assert.Null(AppSettings.Account);
        Assert.Equal(Color.Green, AppSettings.PositiveColor);
    }
}
