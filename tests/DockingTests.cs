using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

public class DockingTests
{
    /// <summary>
    /// Ten passes of the message loop let the layout, docking and painting queued by Show and by
    /// clicks run before a test asserts on sizes or states.
    /// </summary>
    private static void Pump()
    {
        for (int i = 0; i < 10; i++)
        {
            Application.DoEvents();
        }
    }

    /// <summary>
    /// Calls Control's protected On… method through reflection, so the event goes through the
    /// control's own handling as a real click would. The name must be a non-public instance method
    /// of Control, or GetMethod returns null and the call throws.
    /// </summary>
    private static void Raise(Control control, string handler, EventArgs e)
    {
        typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
    }

    /// <summary>
    /// Index counts tabs in the strip's own order, which follows the order the windows were shown.
    /// An index past the end makes ElementAt throw.
    /// </summary>
    private static Rectangle TabBounds(WindowFrameImpl strip, int index)
    {
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        var tabs = (System.Collections.IEnumerable)typeof(DockPaneStripBase).GetProperty("Tabs", Hidden).GetValue(strip);
        return (Rectangle)typeof(WindowFrameImpl).GetMethod("GetTabBounds", Hidden).Invoke(strip, new[] { tabs.Cast<object>().ElementAt(index) });
    }

    /// <summary>
    /// The bar's own height request, compared below with the height layout gave it.
    /// </summary>
    private static int Measure(Control bar)
    {
        return (int)bar.GetType().GetMethod("MeasureHeight", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, null);
    }

    /// <summary>
    /// DocumentStyle.DockingWindow puts documents in dock panes, so a document has a Pane with a
    /// tab strip. Showing the form creates the handles that docking needs. The caller disposes the
    /// form.
    /// </summary>
    private static Form Host(out DockPanel dockPanel)
    {
        var form = new Form { ClientSize = new Size(640, 480) };
        dockPanel = new DockPanel { Dock = DockStyle.Fill, DocumentStyle = DocumentStyle.DockingWindow, Theme = new DockTheme() };
        form.Controls.Add(dockPanel);
        form.Show();
        return form;
    }

    private static DockContent Content(string text)
    {
        var content = new DockContent { Text = text };
        content.Controls.Add(new TextBox { Multiline = true, Dock = DockStyle.Fill });
        return content;
    }

    [Fact]
    public void TheThemeShowsWindowsWithCaptionsTabsAndSplitters()
    {
        using (var form = Host(out var dockPanel))
        {
            var tool = Content("tool");
            var first = Content("first");
            var second = Content("second");
            tool.Show(dockPanel, DockState.DockBottom);
            first.Show(dockPanel, DockState.Document);
            second.Show(dockPanel, DockState.Document);
            Pump();

            Assert.IsType<TabStripPainter>(tool.Pane);
            var caption = tool.Pane.Controls.OfType<CaptionBar>().Single();
            var tabs = first.Pane.Controls.OfType<WindowFrameImpl>().Single();
            // A bar as tall as its measure got exactly the height it asked for from layout.
            Assert.True(Measure(caption) > 0 && caption.Height == Measure(caption));
            Assert.True(Measure(tabs) > 0 && tabs.Height == Measure(tabs));
            // A tool pane with one window shows no tabs.
            Assert.Equal(0, Measure(tool.Pane.Controls.OfType<WindowFrameImpl>().Single()));

            // The bottom dock window gives its top edge to the theme's splitter.
            var window = (DockContentPanel)tool.Pane.DockWindow;
            // The splitter strip is a child panel of the window, as tall as the theme's
            // SplitterSize.
            Assert.Equal(dockPanel.Theme.Measures.SplitterSize, window.Controls.OfType<DockBackgroundPanel>().Single().Height);
            // With a SplitterSize of 4 and a client height of 200, the content area starts at Y =
            // 4 and is 196 high.
            Assert.Equal(window.ClientRectangle.Height - dockPanel.Theme.Measures.SplitterSize, window.DisplayingRectangle.Height);
            Assert.Equal(dockPanel.Theme.Measures.SplitterSize, window.DisplayingRectangle.Y);
        }
    }

    [Fact]
    public void TheSelectedTabsCloseGlyphClosesItsWindowUnlessItMayNotClose()
    {
        using (var form = Host(out var dockPanel))
        {
            var fixedTab = Content("fixed");
            fixedTab.CloseButtonVisible = false;
            var first = Content("first");
            var second = Content("second");
            fixedTab.Show(dockPanel, DockState.Document);
            first.Show(dockPanel, DockState.Document);
            second.Show(dockPanel, DockState.Document);
            Pump();
            var strip = first.Pane.Controls.OfType<WindowFrameImpl>().Single();
            // Tabs run left to right in show order and never overlap.
            Assert.True(TabBounds(strip, 2).Left >= TabBounds(strip, 1).Right && TabBounds(strip, 1).Left >= TabBounds(strip, 0).Right);
            int glyph = dockPanel.Theme.ImageService.TabActive_Close.Width;
            Action<int> clickGlyph = index =>
            {
                Rectangle tab = TabBounds(strip, index);
                // Aims at the middle of a close glyph whose right edge is 6 pixels inside the tab.
                // With a tab ending at 200 and a 16-pixel glyph, x is 200 - 6 - 8 = 186, halfway
                // down the tab.
                Raise(strip, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, tab.Right - 6 - glyph / 2, tab.Top + tab.Height / 2, 0));
                Pump();
            };

            // The window shown last is active, so tab 2 is the one with the glyph.
            Assert.Same(second, second.Pane.ActiveContent);
            clickGlyph(2);
            Assert.True(second.IsDisposed);
            Assert.False(first.IsDisposed);

            // The fixed tab must be selected first, so the click lands where its glyph would be.
            // With CloseButtonVisible false, that click closes nothing.
            fixedTab.Activate();
            Pump();
            clickGlyph(0);
            Assert.False(fixedTab.IsDisposed);
        }
    }

    [Fact]
    public void TheCaptionsAutoHideButtonSendsTheWindowToTheStripAndItSlidesOutWhole()
    {
        using (var form = Host(out var dockPanel))
        {
            var tool = Content("tool");
            Content("document").Show(dockPanel, DockState.Document);
            tool.Show(dockPanel, DockState.DockBottom);
            Pump();
            var caption = tool.Pane.Controls.OfType<CaptionBar>().Single();
            // The caption's buttons: close, auto-hide, options.
            Raise(caption.Controls[1], "OnClick", EventArgs.Empty);
            Pump();
            Assert.Equal(DockState.DockBottomAutoHide, tool.DockState);
            Assert.True(dockPanel.Controls.OfType<AutoHideStrip>().Single().GetStripSize(DockState.DockBottomAutoHide).Height > 0);

            // Setting the active auto-hide content slides the window out.
            dockPanel.ActiveAutoHideContent = tool;
            Pump();
            var window = dockPanel.Controls.OfType<SourceWrapper2>().Single();
            Assert.True(window.Visible);
            Assert.True(tool.Pane.Width > 0 && tool.Pane.Height > 0);
            // While out, the pane lives inside the slide-out window.
            Assert.Same(window, tool.Pane.Parent);

            // Pressed again, the button docks the window back.
            Raise(tool.Pane.Controls.OfType<CaptionBar>().Single().Controls[1], "OnClick", EventArgs.Empty);
            Pump();
            Assert.Equal(DockState.DockBottom, tool.DockState);
        }
    }

    [Fact]
    public void TheMainWindowsLogHidesOnCloseAndComesBackDocked()
    {
        using (var main = new MainForm())
        {
            main.Show();
            var view = (ToolStripMenuItem)main.MainMenuStrip.Items[0];
            // The View menu's first item shows the log; the same item brings it back below.
            view.DropDownItems[0].PerformClick();
            Pump();
            var log = Application.OpenForms.OfType<LogForm>().Single();
            Assert.Equal(DockState.DockBottom, log.DockState);
            var caption = log.Pane.Controls.OfType<CaptionBar>().Single();
            // Controls[0] is the close button. For this window it hides instead of disposing.
            Raise(caption.Controls[0], "OnClick", EventArgs.Empty);
            Pump();
            Assert.False(log.IsDisposed);
            Assert.Equal(DockState.Hidden, log.DockState);

            view.DropDownItems[0].PerformClick();
            Pump();
            Assert.Equal(DockState.DockBottom, log.DockState);
        }
    }

    [Fact]
    public void TheSchemeFillsNamedColoursAndLeavesMissingOnesTransparent()
    {
        string xml = "<Theme><ColorSchemes><Default name=\"Slammin Guns\">"
            + "<Color name=\"button_text\"><face color=\"FF8000\" /></Color>"
            + "<Color name=\"spectator_chat_outline\"><face color=\"112233\" /><highlight color=\"445566\" /></Color>"
            + "</Default></ColorSchemes></Theme>";
        var palette = new DockPanelColorPalette(new ColorPalette(Encoding.UTF8.GetBytes(xml)));

        // "button_text" has only a face, so it fills one slot. The text slot that would take its
        // highlight stays Transparent.
        Assert.Equal(Color.FromArgb(0xFF, 0x80, 0x00).ToArgb(), palette.ToolWindowCaptionActive.Background.ToArgb());
        Assert.Equal(Color.Transparent, palette.ToolWindowCaptionActive.Text);
        // One colour element gives its face to one slot and its highlight to the next.
        Assert.Equal(Color.FromArgb(0x11, 0x22, 0x33).ToArgb(), palette.CommandBarMenuPopupHovered.ItemBackground.ToArgb());
        Assert.Equal(Color.FromArgb(0x44, 0x55, 0x66).ToArgb(), palette.CommandBarMenuPopupHovered.Text.ToArgb());
    }
}
