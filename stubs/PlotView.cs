// Stand-in for OxyPlot.WindowsForms.PlotView, the chart library's Windows Forms control, which no
// served package provides for the program's own chart model: a Control that shows a Document2 through
// the program's GraphicsRenderer and is the chart's view (Chart). It hands mouse, wheel and key events
// to the controller (ChartRegistry with the plot bindings), and draws what the gesture handlers ask
// for: the zoom rectangle, the tracker and the cursors. Called members only.
using System.Windows.Forms;
using iSpindel_CalroVan;

namespace OxyPlot.WindowsForms
{
    internal sealed class PlotView : Control, Chart
    {
        private Document2 model;
        private IChartRegistry controller;
        private GraphicsRenderer renderer;
        private bool dataPending;
        private HitResult tracker;
        private Bounds? selection;
        private Cursor panCursor = Cursors.Hand;
        private Cursor zoomHorizontalCursor = Cursors.SizeWE;
        private Cursor zoomRectangleCursor = Cursors.SizeNWSE;
        private Cursor zoomVerticalCursor = Cursors.SizeNS;

        public PlotView()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
        }

        /// <summary>Shows the model, which then redraws this view when it is invalidated.</summary>
        public void SetModel(Document2 value)
        {
            if (model != null)
            {
                model.SetView(null);
            }
            model = value;
            if (model != null)
            {
                model.SetView(this);
            }
            InvalidatePlot(true);
        }

        public Document2 GetActualModel()
        {
            return model;
        }

        /// <summary>
        /// Redraws. With updateData the model reads its series' data at the next paint, so that points
        /// added after this call are shown; without, the axes' ranges are brought up to date now, so
        /// that the next gesture step starts from them.
        /// </summary>
        public void InvalidatePlot(bool updateData)
        {
            if (updateData)
            {
                dataPending = true;
            }
            else if (model != null && !dataPending)
            {
                model.Update(false);
            }
            Invalidate();
        }

        public void SetPanCursor(Cursor value) => panCursor = value;

        public void SetZoomHorizontalCursor(Cursor value) => zoomHorizontalCursor = value;

        public void SetZoomRectangleCursor(Cursor value) => zoomRectangleCursor = value;

        public void SetZoomVerticalCursor(Cursor value) => zoomVerticalCursor = value;

        private IChartRegistry Controller()
        {
            return controller ?? (controller = new ChartRegistry());
        }

        Document2 Chart.Document() => model;

        void Chart.Document(bool updateData) => InvalidatePlot(updateData);

        void Chart.Document(string text) => Clipboard.SetDataObject(text);

        void Chart.Document(HitResult hit)
        {
            tracker = hit;
            Invalidate();
        }

        void Chart.HideTracker()
        {
            tracker = null;
            Invalidate();
        }

        EventRelay Renderer2.Model() => model;

        void Renderer2.SetCursor(CursorKind kind)
        {
            switch (kind)
            {
                case CursorKind.Move: Cursor = panCursor; break;
                case CursorKind.Cross: Cursor = zoomRectangleCursor; break;
                case CursorKind.SizeWE: Cursor = zoomHorizontalCursor; break;
                case CursorKind.SizeNS: Cursor = zoomVerticalCursor; break;
                case CursorKind.Arrow: Cursor = Cursors.Arrow; break;
                default: Cursor = Cursors.Default; break;
            }
        }

        void Renderer2.ShowSelection(Bounds bounds)
        {
            selection = bounds;
            Invalidate();
        }

        void Renderer2.HideSelection()
        {
            selection = null;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (model == null)
            {
                return;
            }
            if (dataPending)
            {
                dataPending = false;
                model.Update(true);
            }
            if (renderer == null)
            {
                renderer = new GraphicsRenderer(e.Graphics);
            }
            else
            {
                renderer.SetGraphics(e.Graphics);
            }
            model.Render(renderer, ClientSize.Width, ClientSize.Height);
            if (selection.HasValue)
            {
                renderer.DrawRectangle(selection.Value, ArgbColor.FromArgb(0x40, 0xFF, 0xFF, 0x00), NamedColors.Black, 1d);
            }
            if (tracker != null)
            {
                DrawTracker(tracker);
            }
        }

        /// <summary>A cross on the hit and its text in a box beside it.</summary>
        private void DrawTracker(HitResult hit)
        {
            Point2D at = hit.GetPosition();
            renderer.DrawPoints(new[] { new Point2D(at.X() - 5d, at.Y()), new Point2D(at.X() + 5d, at.Y()) }, NamedColors.Black, 1d, null, Alignment3.Miter, true);
            renderer.DrawPoints(new[] { new Point2D(at.X(), at.Y() - 5d), new Point2D(at.X(), at.Y() + 5d) }, NamedColors.Black, 1d, null, Alignment3.Miter, true);
            string text = hit.GetText();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            LabelStyle size = renderer.MeasureText(text, model.GetDefaultFormat(), model.GetDefaultNumericValue(), 400d);
            double left = System.Math.Min(at.X() + 8d, System.Math.Max(0d, ClientSize.Width - size.Width() - 8d));
            double top = System.Math.Max(0d, at.Y() - size.Height() - 12d);
            renderer.DrawRectangle(new Bounds(left, top, size.Width() + 8d, size.Height() + 8d), ArgbColor.FromArgb(0xE0, 0xFF, 0xFF, 0xE0), NamedColors.Black, 1d);
            renderer.DrawLabel(new Point2D(left + 4d, top + 4d), text, NamedColors.Black, model.GetDefaultFormat(), model.GetDefaultNumericValue(), 400d, 0d, HorizontalAlign.Left, VerticalAlign.Top, null);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            Capture = true;
            ItemHolder item = new ItemHolder();
            item.SetPosition(new Point2D(e.X, e.Y));
            item.SetFlags(Flags());
            item.Target = ToButton(e.Button);
            item.Index = e.Clicks;
            Controller().DispatchNotice(this, item);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Controller().DispatchActionToAll(this, ToInfo(e.X, e.Y));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Capture = false;
            Controller().FireAndRemoveBeforeHandlers(this, ToInfo(e.X, e.Y));
        }

        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            System.Drawing.Point at = PointToClient(MousePosition);
            Controller().RaiseActionEvent(this, ToInfo(at.X, at.Y));
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            System.Drawing.Point at = PointToClient(MousePosition);
            Controller().FireAndRemoveActionHandlers(this, ToInfo(at.X, at.Y));
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            IndexHolder holder = new IndexHolder();
            holder.SetPosition(new Point2D(e.X, e.Y));
            holder.SetFlags(Flags());
            holder.SetIndex(e.Delta);
            Controller().DispatchBof(this, holder);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            ChartKey? key = ToKey(e.KeyCode);
            if (key == null)
            {
                return;
            }
            ProviderHolder holder = new ProviderHolder();
            holder.SetProvider(key.Value);
            holder.SetFlags(Flags());
            Controller().DispatchBfe(this, holder);
        }

        /// <summary>The arrow keys come to OnKeyDown rather than moving the focus.</summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        private static ConnectionInfo ToInfo(int x, int y)
        {
            ConnectionInfo info = new ConnectionInfo();
            info.SetPosition(new Point2D(x, y));
            info.SetFlags(Flags());
            return info;
        }

        private static ChartModifierKeys Flags()
        {
            Keys keys = ModifierKeys;
            ChartModifierKeys flags = ChartModifierKeys.None;
            if ((keys & Keys.Control) != 0)
            {
                flags |= ChartModifierKeys.Control;
            }
            if ((keys & Keys.Alt) != 0)
            {
                flags |= ChartModifierKeys.Alt;
            }
            if ((keys & Keys.Shift) != 0)
            {
                flags |= ChartModifierKeys.Shift;
            }
            return flags;
        }

        private static ChartMouseButton ToButton(MouseButtons button)
        {
            switch (button)
            {
                case MouseButtons.Left: return ChartMouseButton.Left;
                case MouseButtons.Middle: return ChartMouseButton.Middle;
                case MouseButtons.Right: return ChartMouseButton.Right;
                case MouseButtons.XButton1: return ChartMouseButton.XButton1;
                case MouseButtons.XButton2: return ChartMouseButton.XButton2;
                default: return ChartMouseButton.None;
            }
        }

        /// <summary>The chart key of a key the controller binds; null for the others.</summary>
        private static ChartKey? ToKey(Keys key)
        {
            switch (key)
            {
                case Keys.Home: return ChartKey.Home;
                case Keys.Up: return ChartKey.Up;
                case Keys.Down: return ChartKey.Down;
                case Keys.Left: return ChartKey.Left;
                case Keys.Right: return ChartKey.Right;
                case Keys.PageUp: return ChartKey.PageUp;
                case Keys.PageDown: return ChartKey.PageDown;
                case Keys.A: return ChartKey.A;
                case Keys.C: return ChartKey.C;
                case Keys.R: return ChartKey.R;
                case Keys.Add:
                case Keys.Oemplus: return ChartKey.Add;
                case Keys.Subtract:
                case Keys.OemMinus: return ChartKey.Subtract;
                default: return null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && renderer != null)
            {
                renderer.Dispose();
                renderer = null;
            }
            base.Dispose(disposing);
        }
    }
}
