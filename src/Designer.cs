/*
 * Draws a dock panel's auto-hide tab strips along the four edges and lays out and hit-tests their
 * tabs. It also defines a small socket-error event argument, a wrapper that exposes an XML
 * declaration's fields, and a date/time chart axis. For the strip, layout (CalculateTabs) stores
 * each tab's offset and length on the tab item. Painting and hit testing then rebuild rectangles
 * from those stored values, so layout must run before either is meaningful. The date axis stores
 * dates as day counts counted from its origin, and derives tick positions and label formats from
 * the chosen major unit.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml;
using DockState = WeifenLuo.WinFormsUI.Docking.DockState;

    [global::System.ComponentModel.ToolboxItemAttribute(false)]
    internal sealed partial class AutoHideStrip : WeifenLuo.WinFormsUI.Docking.AutoHideStripBase {

        /// <summary>
        /// Shared by every strip instance. It is built once, but its right-to-left flag is
        /// rewritten on every read to match the strip that reads it.
        /// </summary>
        private static StringFormat _stringFormatTabHorizontal;

        private static StringFormat _stringFormatTabVertical;

        /// <summary>
        /// Lazily filled with the four auto-hide states. HitTestTab walks them in this order (left,
        /// right, top, bottom), so the first matching state wins.
        /// </summary>
        private static DockState[] _dockState;
        /// <summary>
        /// One path reused by every GetTabOutline call. Each call resets it, so a returned path is
        /// valid only until the next call.
        /// </summary>
        private static GraphicsPath _graphicsPath;
        /// <summary>
        /// The tab last marked as hovered, so OnMouseMove can clear its flag when the pointer moves
        /// to another tab or off all tabs.
        /// </summary>
        private AutoHideTabItem _mouseOverTab;
        /// <summary>
        /// A new Matrix is the identity transform. DrawTab installs it so tabs are drawn in plain
        /// client coordinates.
        /// </summary>
        private static Matrix _matrixIdentity = new Matrix();
        /// <summary>
        /// Paints itself with double buffering and repaints on every resize. Its background starts
        /// as the theme's default strip background.
        /// </summary>
        public AutoHideStrip(DockPanel dockPanel)
            : base(dockPanel)
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = DockPanel.Theme.ColorPalette.AutoHideStripDefault.Background;
        }
        /// <summary>
        /// The same theme font is used for measuring (CalculateTabs, DrawTab) and for drawing, so
        /// measured widths match the drawn text.
        /// </summary>
        public Font GetTextFont()
        {
            return DockPanel.Theme.Skin.AutoHideStripSkin.TextFont;
        }

        /// <summary>
        /// Tab text on one line, aligned to the start and vertically centred, with no trimming.
        /// Reading this property also sets or clears the right-to-left flag for this control.
        /// </summary>
        private StringFormat StringFormatTabHorizontal
        {
            get
            {
                if (_stringFormatTabHorizontal == null)
                {
                    _stringFormatTabHorizontal = new StringFormat();
                    _stringFormatTabHorizontal.Alignment = StringAlignment.Near;
                    _stringFormatTabHorizontal.LineAlignment = StringAlignment.Center;
                    _stringFormatTabHorizontal.FormatFlags = StringFormatFlags.NoWrap;
                    _stringFormatTabHorizontal.Trimming = StringTrimming.None;
                }

                // The object is static, so the flag has to be applied on every read. Otherwise a
                // strip with the other RightToLeft setting would inherit the last reader's
                // direction.
                if (RightToLeft == RightToLeft.Yes)
                    _stringFormatTabHorizontal.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                else
                    _stringFormatTabHorizontal.FormatFlags &= ~StringFormatFlags.DirectionRightToLeft;

                return _stringFormatTabHorizontal;
            }
        }

        /// <summary>
        /// Same layout as the horizontal format, but with DirectionVertical so the text runs down
        /// the side strips.
        /// </summary>
        private StringFormat StringFormatTabVertical
        {
            get
            {
                if (_stringFormatTabVertical == null)
                {
                    _stringFormatTabVertical = new StringFormat();
                    _stringFormatTabVertical.Alignment = StringAlignment.Near;
                    _stringFormatTabVertical.LineAlignment = StringAlignment.Center;
                    _stringFormatTabVertical.FormatFlags = StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap;
                    _stringFormatTabVertical.Trimming = StringTrimming.None;
                }

                if (RightToLeft == RightToLeft.Yes)
                    _stringFormatTabVertical.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                else
                    _stringFormatTabVertical.FormatFlags &= ~StringFormatFlags.DirectionRightToLeft;

                return _stringFormatTabVertical;
            }
        }

        private static Matrix MatrixIdentity
        {
            get { return _matrixIdentity; }
        }

        /// <summary>
        /// The states HitTestTab searches, created on first use.
        /// </summary>
        private static DockState[] DockStates
        {
            get
            {
                if (_dockState == null)
                {
                    _dockState = new DockState[4];
                    _dockState[0] = DockState.DockLeftAutoHide;
                    _dockState[1] = DockState.DockRightAutoHide;
                    _dockState[2] = DockState.DockTopAutoHide;
                    _dockState[3] = DockState.DockBottomAutoHide;
                }

                return _dockState;
            }
        }

        internal static GraphicsPath GetSharedPath()
        {
            if (_graphicsPath == null)
                _graphicsPath = new GraphicsPath();
            return _graphicsPath;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;

            DrawTabStrip(g);
        }

        /// <summary>
        /// Tab positions are recomputed before the base layout runs, so they are current for the
        /// paint that follows.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            CalculateTabs();

            base.OnLayout(levent);
        }

        /// <summary>
        /// The strip spans the whole dock area and relies on its region to show only along the
        /// edges. Mono ignores a child control's region, so there the strip goes behind the dock
        /// windows, which cover all of it but the edges.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (Parent != null && NativeHelper.IsAvailable())
                SendToBack();
        }

        /// <summary>
        /// Paints each edge in turn. Edges whose strip has zero size are skipped inside the
        /// per-state overload.
        /// </summary>
        private void DrawTabStrip(Graphics g)
        {
            DrawTabStrip(g, DockState.DockTopAutoHide);
            DrawTabStrip(g, DockState.DockBottomAutoHide);
            DrawTabStrip(g, DockState.DockLeftAutoHide);
            DrawTabStrip(g, DockState.DockRightAutoHide);
        }

        /// <summary>
        /// Draws every tab of every pane docked to one edge. The caller's transform is saved and
        /// restored, so the rotation set for side strips does not leak into later drawing.
        /// </summary>
        private void DrawTabStrip(Graphics g, DockState dockState)
        {
            // GetStripSize always puts X and Y at 0, so IsEmpty is true only when both the length
            // and the thickness are 0.
            Rectangle rectTabStrip = GetStripSize(dockState);

            if (rectTabStrip.IsEmpty)
                return;

            Matrix matrixIdentity = g.Transform;
            // For side strips the rotation pivots about a point half the strip's thickness in from
            // its corner.
            if (dockState == DockState.DockLeftAutoHide || dockState == DockState.DockRightAutoHide)
            {
                Matrix matrixRotated = new Matrix();
                matrixRotated.RotateAt(90, new PointF(rectTabStrip.X + (float)rectTabStrip.Height / 2, rectTabStrip.Y + (float)rectTabStrip.Height / 2));
                g.Transform = matrixRotated;
            }

            foreach (Pane pane in GetPanes(dockState))
            {
                foreach (AutoHideTabItem tab in pane.AutoHideTabs)
                    DrawTab(g, tab);
            }
            g.Transform = matrixIdentity;
        }

        private void CalculateTabs()
        {
            CalculateTabs(DockState.DockTopAutoHide);
            CalculateTabs(DockState.DockBottomAutoHide);
            CalculateTabs(DockState.DockLeftAutoHide);
            CalculateTabs(DockState.DockRightAutoHide);
        }

        /// <summary>
        /// Lays tabs end to end along one edge, starting at the strip's X (always 0). Each tab's
        /// length is its measured text width, and a 12-pixel gap follows each tab. Example: texts
        /// 50 and 80 wide give TabX 0 and width 50, then TabX 62 and width 80, leaving x at 154.
        /// </summary>
        private void CalculateTabs(DockState dockState)
        {
            int x = GetStripSize(dockState).X;
            foreach (Pane pane in GetPanes(dockState))
            {
                foreach (AutoHideTabItem tab in pane.AutoHideTabs)
                {
                    int width = TextRenderer.MeasureText(tab.Content.DockHandler.TabText, GetTextFont()).Width;
                    // TabX is an offset along the strip. GetTabRectangle adds it to X for top and
                    // bottom strips and to Y for side strips.
                    tab.TabX = x;
                    tab.TabWidth = width;
                    x += width + 12;
                }
            }
        }

        private Rectangle GetTransformedRectangle(DockState dockState, Rectangle rect)
        {
            // Left and right rectangles are returned unchanged. Top and bottom rectangles pass
            // through DrawHelper.RtlTransform.
            if (dockState == DockState.DockLeftAutoHide || dockState == DockState.DockRightAutoHide)
                return rect;
            else
                return DrawHelper.RtlTransform(this, rect);
        }

        /// <summary>
        /// Builds the tab's outline in the shared path. With transformed set, top and bottom
        /// rectangles go through the right-to-left mapping first, which is what hit testing and
        /// GetTabBounds use.
        /// </summary>
        private GraphicsPath GetTabOutline(AutoHideTabItem tab, bool transformed)
        {
            DockState dockState = tab.Content.DockHandler.DockState;
            Rectangle rectTab = GetTabRectangle(tab);

            if (transformed)
                rectTab = GetTransformedRectangle(dockState, rectTab);

            if (GetSharedPath() != null)
            {
                GetSharedPath().Reset();
                GetSharedPath().AddRectangle(rectTab);
            }

            return GetSharedPath();
        }

        /// <summary>
        /// Fills the tab background, then a thin accent line in the border colour, then the text,
        /// choosing hover or default colours from the tab's IsMouseOver flag.
        /// </summary>
        private void DrawTab(Graphics g, AutoHideTabItem tab)
        {
            Rectangle rectTab = GetTabRectangle(tab);
            if (rectTab.IsEmpty)
                return;

            DockState dockState = tab.Content.DockHandler.DockState;
            IDockContent content = tab.Content;
            Color borderColor;
            Color backgroundColor;
            Color textColor;

            // The current transform is saved and replaced with identity, so any rotation set by
            // DrawTabStrip does not apply here. Side tabs get their vertical text from
            // StringFormatTabVertical instead.
            Matrix matrix = g.Transform;
            g.Transform = MatrixIdentity;

            if (tab.IsMouseOver)
            {
                borderColor = DockPanel.Theme.ColorPalette.AutoHideStripHovered.Border;
                backgroundColor = DockPanel.Theme.ColorPalette.AutoHideStripHovered.Background;
                textColor = DockPanel.Theme.ColorPalette.AutoHideStripHovered.Text;
            }
            else
            {
                borderColor = DockPanel.Theme.ColorPalette.AutoHideStripDefault.Border;
                backgroundColor = DockPanel.Theme.ColorPalette.AutoHideStripDefault.Background;
                textColor = DockPanel.Theme.ColorPalette.AutoHideStripDefault.Text;
            }

            g.FillRectangle(DockPanel.Theme.PaintingService.GetBrush(backgroundColor), rectTab);

            // The line length is the text width measured again here. That matches the TabWidth
            // stored by CalculateTabs as long as the text and font have not changed since layout.
            Rectangle rectText = GetTabTextRectangle(dockState, rectTab, TextRenderer.MeasureText(tab.Content.DockHandler.TabText, GetTextFont()).Width);
            g.FillRectangle(DockPanel.Theme.PaintingService.GetBrush(borderColor), rectText);

            Rectangle rectImage = GetImageRectangle(dockState, rectTab);
            if (dockState == DockState.DockLeftAutoHide || dockState == DockState.DockRightAutoHide)
                g.DrawString(content.DockHandler.TabText, GetTextFont(), DockPanel.Theme.PaintingService.GetBrush(textColor), rectImage, StringFormatTabVertical);
            else
                g.DrawString(content.DockHandler.TabText, GetTextFont(), DockPanel.Theme.PaintingService.GetBrush(textColor), rectImage, StringFormatTabHorizontal);

            // Restores the transform the caller had in place.
            g.Transform = matrix;
        }

        /// <summary>
        /// Places the accent line, AutoHideTabLineWidth thick and width long, on one edge of the
        /// tab. Left strips use the left edge, right strips the right edge, bottom strips the
        /// bottom edge and top strips the top edge. Any other state gives Rectangle.Empty.
        /// </summary>
        private Rectangle GetTabTextRectangle(DockState dockState, Rectangle rectTab, int width)
        {
            Rectangle rectResult = new Rectangle(rectTab.Location, rectTab.Size);
            if (dockState == DockState.DockLeftAutoHide)
            {
                rectResult.Height = width;
                rectResult.Width = DockPanel.Theme.Measures.AutoHideTabLineWidth;
                rectResult.Y = rectTab.Y;
                return rectResult;
            }
            else if (dockState == DockState.DockRightAutoHide)
            {
                rectResult.Height = width;
                rectResult.Width = DockPanel.Theme.Measures.AutoHideTabLineWidth;
                // Moves the line to the tab's far side. Example: a tab at X 100, 25 wide, with a
                // 3-pixel line gives X = 100 + 25 - 3 = 122.
                rectResult.X += rectTab.Width - rectResult.Width;
                rectResult.Y = rectTab.Y;
                return rectResult;
            }
            else if (dockState == DockState.DockBottomAutoHide)
            {
                rectResult.Width = width;
                rectResult.Height = DockPanel.Theme.Measures.AutoHideTabLineWidth;
                rectResult.X = rectTab.X;
                rectResult.Y += rectTab.Height - rectResult.Height;
                return rectResult;
            }
            else if (dockState == DockState.DockTopAutoHide)
            {
                rectResult.Width = width;
                rectResult.Height = DockPanel.Theme.Measures.AutoHideTabLineWidth;
                rectResult.X = rectTab.X;
                return rectResult;
            }
            else
                return Rectangle.Empty;
        }

        /// <summary>
        /// Returns the edge's strip at the origin, with the length along the strip in Width and the
        /// thickness in Height. For side strips this means swapping the strip rectangle's width and
        /// height.
        /// </summary>
        public Rectangle GetStripSize(DockState dockState)
        {
            Rectangle rect = GetTabStripRectangle(dockState);

            if (dockState == DockState.DockLeftAutoHide || dockState == DockState.DockRightAutoHide)
                return new Rectangle(0, 0, rect.Height, rect.Width);
            else
                return new Rectangle(0, 0, rect.Width, rect.Height);
        }

        /// <summary>
        /// Rebuilds a tab's client rectangle from the strip rectangle and the stored TabX and
        /// TabWidth. Side tabs span the strip's width and TabWidth of height; top and bottom tabs
        /// span the strip's height and TabWidth of width.
        /// </summary>
        private Rectangle GetTabRectangle(AutoHideTabItem tab)
        {
            DockState dockState = tab.Content.DockHandler.DockState;
            Rectangle rectTabStrip = GetTabStripRectangle(dockState);
            Point point = rectTabStrip.Location;
            if (dockState == DockState.DockLeftAutoHide || dockState == DockState.DockRightAutoHide)
            {
                point.Y += tab.TabX;
                return new Rectangle(point.X, point.Y, rectTabStrip.Width, tab.TabWidth);
            }
            else
            {
                point.X += tab.TabX;
                return new Rectangle(point.X, point.Y, tab.TabWidth, rectTabStrip.Height);
            }
        }

        /// <summary>
        /// The text area is the tab inset by 3 pixels on the same side as the accent line placed by
        /// GetTabTextRectangle. Any other state gives Rectangle.Empty.
        /// </summary>
        private Rectangle GetImageRectangle(DockState dockState, Rectangle rectTab)
        {
            Rectangle rectResult = new Rectangle(rectTab.Location, rectTab.Size);
            if (dockState == DockState.DockLeftAutoHide)
            {
                rectResult.X += 3;
                rectResult.Y = rectResult.Y;
                rectResult.Height = rectResult.Height;
                rectResult.Width -= 3;
                return rectResult;
            }
            else if (dockState == DockState.DockRightAutoHide)
            {
                rectResult.Y = rectResult.Y;
                rectResult.Height = rectResult.Height;
                rectResult.Width -= 3;
                return rectResult;
            }
            else if (dockState == DockState.DockBottomAutoHide)
            {
                rectResult.X = rectResult.X;
                rectResult.Width = rectResult.Width;
                rectResult.Height -= 3;
                return rectResult;
            }
            else if (dockState == DockState.DockTopAutoHide)
            {
                rectResult.X = rectResult.X;
                rectResult.Y += 3;
                rectResult.Width = rectResult.Width;
                rectResult.Height -= 3;
                return rectResult;
            }
            else
                return Rectangle.Empty;
        }

        /// <summary>
        /// Maps a point to the content of the tab under it, or null when no tab is hit.
        /// </summary>
        protected override IDockContent HitTest(Point ptMouse)
        {
            Tab tab = HitTestTab(ptMouse);
            if (tab != null)
                return tab.Content;
            else
                return null;
        }

        /// <summary>
        /// The outline's floating-point bounds are truncated to whole pixels.
        /// </summary>
        protected override Rectangle GetTabBounds(Tab tab)
        {
            RectangleF rectangle = GetTabOutline((AutoHideTabItem)tab, true).GetBounds();
            return new Rectangle((int)rectangle.Left, (int)rectangle.Top, (int)rectangle.Width, (int)rectangle.Height);
        }

        /// <summary>
        /// Tests only the edges whose strip rectangle contains the point. Within an edge, the first
        /// tab whose transformed outline contains the point is returned.
        /// </summary>
        protected Tab HitTestTab(Point ptMouse)
        {
            foreach (DockState state in DockStates)
            {
                if (GetTabStripRectangle(state).Contains(ptMouse))
                {
                    foreach (Pane pane in GetPanes(state))
                    {
                        foreach (AutoHideTabItem tab in pane.AutoHideTabs)
                        {
                            if (GetTabOutline(tab, true).IsVisible(ptMouse))
                                return tab;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the current cursor position, converted to client coordinates, for the hit test
        /// rather than the event's location.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            AutoHideTabItem tab = (AutoHideTabItem)HitTestTab(PointToClient(Control.MousePosition));
            // While the pointer stays over a tab, the strip is repainted on every move, even if
            // the tab has not changed.
            if (tab != null)
            {
                tab.IsMouseOver = true;
                Invalidate();
            }

            // When the hovered tab changes, including to none, the previous tab's flag is cleared
            // before the reference is replaced.
            if (_mouseOverTab != tab)
            {
                if (_mouseOverTab != null)
                {
                    _mouseOverTab.IsMouseOver = false;
                    Invalidate();
                }
                _mouseOverTab = tab;
            }
        }
        /// <summary>
        /// Clears the hover flag but keeps the reference in _mouseOverTab. A later move clears or
        /// replaces that reference as usual.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (_mouseOverTab != null)
                _mouseOverTab.IsMouseOver = false;
            Invalidate();
        }
        /// <summary>
        /// Returns a fixed strip thickness that does not depend on the theme font.
        /// </summary>
        protected override int MeasureHeight()
        {
            return 31;
        }

        /// <summary>
        /// Content or text changes can alter tab widths, so the layout is redone before repainting.
        /// </summary>
        protected override void OnRefreshChanges()
        {
            CalculateTabs();
            Invalidate();
        }

        /// <summary>
        /// Every tab the base class creates is an AutoHideTabItem, which is what the casts in this
        /// class depend on.
        /// </summary>
        protected override Tab CreateTab(IDockContent content)
        {
            return new AutoHideTabItem(content);
        }
        private sealed partial class AutoHideTabItem : Tab
        {
            /// <summary>
            /// Offset of the tab along its strip, written by CalculateTabs.
            /// </summary>
            private int _tabX;
            /// <summary>
            /// Length of the tab along its strip; this is its measured text width.
            /// </summary>
            private int _tabWidth;
            /// <summary>
            /// Hover state, written by the mouse handlers and read by DrawTab to choose colours.
            /// </summary>
            private bool _isMouseOver;

            public AutoHideTabItem(IDockContent content) : base(content)
            {
            }

            public int TabX
            {
                get { return _tabX; }
                set { _tabX = value; }
            }

            public int TabWidth
            {
                get { return _tabWidth; }
                set { _tabWidth = value; }
            }

            public bool IsMouseOver
            {
                get { return _isMouseOver; }
                set { _isMouseOver = value; }
            }
        }
    }

    /// <summary>
    /// Carries one SocketError value that is fixed at construction.
    /// </summary>
    internal sealed class SocketErrorEventArgs : EventArgs
    {
        private readonly SocketError _socketError;

        public SocketErrorEventArgs(SocketError socketError)
        {
            _socketError = socketError;
        }

        public SocketError GetSocketError()
        {
            return _socketError;
        }
    }
    /// <summary>
    /// Passes its properties straight through to the wrapped XmlDeclaration. Version is read-only;
    /// Encoding and Standalone can be read and written.
    /// </summary>
    internal sealed class XmlDeclarationWrapper : XmlNodeWrapper, IXmlWritable, IXmlAttributeContainer
    {
        private readonly XmlDeclaration _xmlDeclaration;

        public XmlDeclarationWrapper(XmlDeclaration xmlDeclaration)
            : base(xmlDeclaration)
        {
            _xmlDeclaration = xmlDeclaration;
        }

        public string Version
        {
            get { return _xmlDeclaration.Version; }
        }

        public string Encoding
        {
            get { return _xmlDeclaration.Encoding; }
            set { _xmlDeclaration.Encoding = value; }
        }

        public string Standalone
        {
            get { return _xmlDeclaration.Standalone; }
            set { _xmlDeclaration.Standalone = value; }
        }
    }

    /// <summary>
    /// Axis values are day counts: origin 1899-12-31 UTC maps to 1.0. Tick and label settings are
    /// turned into actual steps, units and formats in ApplySettings.
    /// </summary>
    internal sealed class DateAxis : Axis
    {
        private DateUnit actualMajorUnit;

        private DateUnit actualMinorUnit;

        private CalendarWeekRule calendarWeekRule;

        private DayOfWeek firstDayOfWeek;

        private DateUnit majorUnit;

        private DateUnit minorUnit;

        private TimeZoneInfo timeZone;

        /// <summary>
        /// Defaults: placed at the bottom, automatic major unit, weeks that start on Monday, and
        /// the FirstFourDayWeek rule. The last two feed GetWeekOfYear.
        /// </summary>
        public DateAxis()
        {
            this.SetPosition(AxisPosition.Bottom);
            this.SetMajorUnit(DateUnit.Auto);
            this.SetFirstDayOfWeek(DayOfWeek.Monday);
            this.SetWeekRule(CalendarWeekRule.FirstFourDayWeek);
        }

        /// <summary>
        /// A UTC origin makes ToDateTime return UTC values. FormatValue and FormatDouble then
        /// convert those values from UTC when a time zone is set.
        /// </summary>
        private static readonly DateTime origin = new DateTime(1899, 12, 31, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// These two bounds are the day counts of DateTime.MaxValue and DateTime.MinValue measured
        /// from the origin. ToDateTime uses them to reject values outside the DateTime range.
        /// </summary>
        private static readonly double DayOfMaxValue = (DateTime.MaxValue - DateAxis.origin).TotalDays;

        private static readonly double DayOfMinValue = (DateTime.MinValue - DateAxis.origin).TotalDays;
        public CalendarWeekRule GetWeekRule()
        {
            return this.calendarWeekRule;
        }

        public void SetWeekRule(CalendarWeekRule value)
        {
            this.calendarWeekRule = value;
        }

        public DayOfWeek GetFirstDayOfWeek()
        {
            return this.firstDayOfWeek;
        }

        public void SetFirstDayOfWeek(DayOfWeek value)
        {
            this.firstDayOfWeek = value;
        }

        public DateUnit GetMajorUnit()
        {
            return this.majorUnit;
        }

        public void SetMajorUnit(DateUnit value)
        {
            this.majorUnit = value;
        }

        public DateUnit GetMinorUnit()
        {
            return this.minorUnit;
        }

        public void SetMinorUnit(DateUnit value)
        {
            this.minorUnit = value;
        }

        public TimeZoneInfo GetTimeZone()
        {
            return this.timeZone;
        }

        public void SetTimeZone(TimeZoneInfo value)
        {
            this.timeZone = value;
        }

        /// <summary>
        /// Puts the date on the x axis as a day count and keeps the y value as given.
        /// </summary>
        public static DoublePoint CreateValuePoint(DateTime date, double value)
        {
            return new DoublePoint(DateAxis.ToOADate(date), value);
        }

        public static DoublePoint CreateDatePoint(DateTime x, DateTime y)
        {
            return new DoublePoint(
                DateAxis.ToOADate(x), DateAxis.ToOADate(y));
        }

        /// <summary>
        /// Keeps x as a raw number and converts only the y date to a day count.
        /// </summary>
        public static DoublePoint CreateDatePointFromValue(double x, DateTime y)
        {
            return new DoublePoint(x, DateAxis.ToOADate(y));
        }

        /// <summary>
        /// Inverse of ToOADate: 1.0 gives the origin, and 2.5 gives 1900-01-01 at 12:00 UTC. NaN
        /// and out-of-range values give default(DateTime), whose Ticks is 0, and
        /// CreateDateTickValues treats that as failure.
        /// </summary>
        public static DateTime ToDateTime(double value)
        {
            if (double.IsNaN(value) || value < DayOfMinValue || value > DayOfMaxValue)
            {
                return default(DateTime);
            }

            return DateAxis.origin.AddDays(value - 1.0);
        }

        /// <summary>
        /// Whole days since the origin plus one. Example: 1900-01-01 00:00 gives 1 + 1 = 2.0.
        /// </summary>
        public static double ToOADate(DateTime value)
        {
            return (value - DateAxis.origin).TotalDays + 1;
        }

        /// <summary>
        /// Minor ticks are computed before major ticks. The major labels are the same list object
        /// as the major ticks, not a copy.
        /// </summary>
        public override void GetTickValues(out IList<double> majorLabelValues, out IList<double> majorTickValues, out IList<double> minorTickValues)
        {
            minorTickValues = this.CreateDateTimeTickValues(
                this.GetActualMinimum(), this.GetActualMaximum(), this.GetActualMinorStep(), this.actualMinorUnit);
            majorTickValues = this.CreateDateTimeTickValues(
                this.GetActualMinimum(), this.GetActualMaximum(), this.GetActualMajorStep(), this.actualMajorUnit);

            majorLabelValues = majorTickValues;
        }

        /// <summary>
        /// Returns the value as a DateTime rather than a string. It is shifted into the axis time
        /// zone when one is set.
        /// </summary>
        public override object FormatValue(double x)
        {
            var d = DateAxis.ToDateTime(x);
            if (this.GetTimeZone() != null)
            {
                d = TimeZoneInfo.ConvertTime(d, this.GetTimeZone());
            }

            return d;
        }

        /// <summary>
        /// Copies the requested major unit into the actual unit, then sets steps and the minor unit
        /// for that unit. A default label format is filled in only when no format was set. Units
        /// without a case, such as Auto, get no extra settings.
        /// </summary>
        internal override void ApplySettings(Bounds bounds)
        {
            base.ApplySettings(bounds);
            this.actualMajorUnit = this.majorUnit;
            switch (this.actualMajorUnit)
            {
                case DateUnit.Years:
                    // For yearly major ticks the minor step is 31 and the minor unit is Years.
                    this.SetActualMinorStep(31);
                    this.actualMinorUnit = DateUnit.Years;
                    if (this.GetStringFormat() == null)
                    {
                        this.SetActualStringFormat(StringTable.Lookup(1354101720));
                    }

                    break;

                case DateUnit.Months:
                    this.actualMinorUnit = DateUnit.Months;
                    if (this.GetStringFormat() == null)
                    {
                        this.SetActualStringFormat(StringTable.Lookup(1354101715));
                    }

                    break;

                // Weekly major ticks become 7-day steps with daily minor ticks.
                case DateUnit.Weeks:
                    this.actualMinorUnit = DateUnit.Days;
                    this.SetActualMajorStep(7);
                    this.SetActualMinorStep(1);
                    if (this.GetStringFormat() == null)
                    {
                        this.SetActualStringFormat(StringTable.Lookup(1354101692));
                    }

                    break;

                // For days and shorter units the minor step is set equal to the major step.
                case DateUnit.Days:
                    this.SetActualMinorStep(this.GetActualMajorStep());
                    if (this.GetStringFormat() == null)
                    {
                        this.SetActualStringFormat(StringTable.Lookup(1354101715));
                    }

                    break;

                case DateUnit.Hours:
                    this.SetActualMinorStep(this.GetActualMajorStep());
                    if (this.GetStringFormat() == null)
                    {
                        this.SetActualStringFormat(StringTable.Lookup(1354101682));
                    }

                    break;

                case DateUnit.Minutes:
                    this.SetActualMinorStep(this.GetActualMajorStep());
                    if (this.GetStringFormat() == null)
                    {
                        this.SetActualStringFormat(StringTable.Lookup(1354101682));
                    }

                    break;

                case DateUnit.Seconds:
                    this.SetActualMinorStep(this.GetActualMajorStep());
                    if (this.GetStringFormat() == null)
                    {
                        this.SetActualStringFormat(StringTable.Lookup(1354101670));
                    }

                    break;

                case DateUnit.Milliseconds:
                    this.SetActualMinorStep(this.GetActualMajorStep());
                    if (this.GetActualStringFormat() == null)
                    {
                        this.SetActualStringFormat(StringTable.Lookup(1354101653));
                    }

                    break;
            }
        }

        protected override string GetUnitLabel()
        {
            return null;
        }

        /// <summary>
        /// Converts the value to a date in the axis time zone. With no format it falls back to the
        /// current culture's short date pattern.
        /// </summary>
        protected override string FormatDouble(double x)
        {
            var d = DateAxis.ToDateTime(x);
            if (this.GetTimeZone() != null)
            {
                d = TimeZoneInfo.ConvertTime(d, this.GetTimeZone());
            }

            var actualStringFormat = this.GetActualStringFormat();
            if (actualStringFormat == null)
            {
                return d.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
            }

            // The week number replaces two tokens in the format: one is rendered with a format
            // string from StringTable, the other in the invariant culture. The result is then
            // wrapped in StringTable text and used as a composite format string, with the date as
            // its only argument.
            var weekOfYear = this.GetWeekOfYear(d);
            actualStringFormat = actualStringFormat.Replace(StringTable.Lookup(1354101632), weekOfYear.ToString(StringTable.Lookup(1354101625)));
            actualStringFormat = actualStringFormat.Replace(StringTable.Lookup(1354101618), weekOfYear.ToString(CultureInfo.InvariantCulture));
            actualStringFormat = StringTable.Lookup(1354101393) + actualStringFormat + StringTable.Lookup(1354101360);
            return string.Format(this.GetCulture(), actualStringFormat, new object[] { d });
        }

        /// <summary>
        /// Builds ticks for calendar units. The start is snapped to a week, month or year boundary,
        /// and then the loop steps forward until it passes max. Only ticks that fall strictly
        /// between the bounds, widened by a small tolerance, are kept. Any conversion failure
        /// returns an empty or partial list.
        /// </summary>
        private IList<double> CreateDateTickValues(double min, double max, double step, DateUnit unit)
        {
            var values = new Collection<double>();
            var start = DateAxis.ToDateTime(min);
            if (start.Ticks == 0)
            {
                return values;
            }

            switch (unit)
            {
                case DateUnit.Weeks:
                    // Moves back to the configured first day of the week. Example: a Wednesday
                    // start (3) with Monday (1) moves by -3 + 1 = -2 days. A Sunday start (0)
                    // moves forward one day instead.
                    start = start.AddDays(-(int)start.DayOfWeek + (int)this.GetFirstDayOfWeek());
                    break;
                case DateUnit.Months:
                    start = new DateTime(start.Year, start.Month, 1);
                    break;
                case DateUnit.Years:
                    start = new DateTime(start.Year, 1, 1);
                    break;
            }

            // One tick past max, so a tick landing exactly on max still enters the loop.
            var end = DateAxis.ToDateTime(max).AddTicks(1);
            if (end.Ticks == 0)
            {
                return values;
            }

            var current = start;
            // The tolerance is a thousandth of the step. With a 1-day step that is 0.001 day,
            // about 86 seconds, so ticks exactly at min or max pass the strict comparisons.
            var epsilon = step * 0.001;
            var lower = DateAxis.ToDateTime(min - epsilon);
            var upper = DateAxis.ToDateTime(max + epsilon);
            if (lower.Ticks == 0 || upper.Ticks == 0)
            {
                return values;
            }

            while (current < end)
            {
                if (current > lower && current < upper)
                {
                    values.Add(DateAxis.ToOADate(current));
                }

                try
                {
                    // Month and year steps are rounded up to whole numbers: a step of 0.5 advances
                    // one month. Other units add the step as days.
                    switch (unit)
                    {
                        case DateUnit.Months:
                            current = current.AddMonths((int)Math.Ceiling(step));
                            break;
                        case DateUnit.Years:
                            current = current.AddYears((int)Math.Ceiling(step));
                            break;
                        default:
                            current = current.AddDays(step);
                            break;
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                    // Stepping past the DateTime range throws, and that ends the loop with the
                    // ticks collected so far.
                    break;
                }
            }

            return values;
        }

        /// <summary>
        /// Units that compare at or below Days in DateUnit's order use the base class's evenly
        /// spaced tick routine. The others use the calendar-aware builder above.
        /// </summary>
        private IList<double> CreateDateTimeTickValues(double xstart, double xend, double step, DateUnit interval)
        {
            if (interval <= DateUnit.Days)
            {
                return CreateTickValues(xstart, xend, step, 1000);
            }

            return this.CreateDateTickValues(xstart, xend, step, interval);
        }

        /// <summary>
        /// The week number comes from the axis culture's calendar, using the configured week rule
        /// and first day of the week.
        /// </summary>
        private int GetWeekOfYear(DateTime dateTime)
        {
            var weekOfYear = this.GetCulture().Calendar.GetWeekOfYear(
                dateTime, this.GetWeekRule(), this.GetFirstDayOfWeek());
            return weekOfYear;
        }
    }
