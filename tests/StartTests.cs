using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void MainWindowShowsAndItsLogWindowTakesLinesFromAnyThread()
    {
        using (var main = new MainForm())
        {
            main.Show();
            Application.DoEvents();
            Assert.True(main.Visible);

            var view = (ToolStripMenuItem)main.MainMenuStrip.Items[0];
            // The first item of the first menu opens the log window.
            view.DropDownItems[0].PerformClick();
            var log = Application.OpenForms.OfType<LogForm>().Single();
            var text = log.Controls.OfType<RichTextBox>().Single();
            // The line format is a hidden string: each line shows as its placeholder.
            string line = StringTable.Lookup(1353977367);
            // The looked-up text serves as the regex pattern. Lines already in the log are counted
            // first, so only the two new ones are checked.
            int before = Regex.Matches(text.Text, line).Count;

            // The lines are logged from a worker thread, and the loop below pumps messages until
            // they show in the box.
            var other = new Thread(() =>
            {
                FormRegistry.LogError("plain");
                FormRegistry.LogErrorTagged("tagged", "tag");
            });
            other.Start();
            other.Join();
            // Pumps for at most 50 × 10 ms = 500 ms, stopping as soon as both lines are there.
            for (int i = 0; i < 50 && Regex.Matches(text.Text, line).Count < before + 2; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }

            // Exactly two, so neither line may show twice.
            Assert.Equal(before + 2, Regex.Matches(text.Text, line).Count);
        }
    }
}
