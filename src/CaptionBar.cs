using System;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// Designer toolbox hides this control; it is only built by code that passes a ChartPanel.
/// </summary>
[ToolboxItem(false)]
internal sealed class CaptionBar : ShapeResult
{
    private ImageButton2 closeButton;

    private ImageButton2 autoHideButton;

    private ImageButton2 optionsButton;

    private IContainer components;

    private ToolTip toolTip;

    private static string closeToolTipText;

    private static string optionsToolTipText;

    private static string autoHideToolTipText;

    /// <summary>
    /// The tooltip is registered with the components container, so Dispose(true) releases it with
    /// the container.
    /// </summary>
    public CaptionBar(ChartPanel A_0) : base(A_0)
    {
        SuspendLayout();
        components = new Container();
        toolTip = new ToolTip(GetComponents());
        ResumeLayout();
    }

    /// <summary>
    /// Single-line, vertically centred, cut with an ellipsis when the caption is wider than its
    /// room.
    /// </summary>
    private static TextFormatFlags textFormat = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;

    /// <summary>
    /// Lazily creates the close button on first use, wires its tooltip and click, and adds it to
    /// Controls once; later calls return the same instance.
    /// </summary>
    private ImageButton2 GetCloseButton()
    {
        if (closeButton == null)
        {
            closeButton = new ImageButton(this, naf().riq().pqg().gxa().__nb46d6491067c35d9fd90bfe9(), naf().riq().pqg().gxa().__nfdf43c81efec5722287956a0(), naf().riq().pqg().gxa().__nd98d797cdbce82c9226569d5(), naf().riq().pqg().gxa().__nb2baf178cb6fbde78c5be240(), naf().riq().pqg().gxa().__nda400371162961e4b7c0d6ab(), null, null, null);
            toolTip.SetToolTip(this.closeButton, GetCloseToolTip());
            closeButton.Click += new EventHandler(OnCloseButtonClick);
            base.Controls.Add(this.closeButton);
        }
        return closeButton;
    }

    /// <summary>
    /// Lazy like the close button, but passes eight images instead of five with three nulls.
    /// </summary>
    private ImageButton2 GetAutoHideButton()
    {
        if (this.autoHideButton == null)
        {
            autoHideButton = new ImageButton(this, naf().riq().pqg().gxa().__n6e4baa5e889fc805e73d4fed(), naf().riq().pqg().gxa().__n23169ccbf75c253442340793(), naf().riq().pqg().gxa().__n77fb21d1f736278ee0a14ce7(), naf().riq().pqg().gxa().__n1a0e48aa40648159fdeb1c2d(), naf().riq().pqg().gxa().__nf3af36b636826901ad4e933f(), naf().riq().pqg().gxa().__n0912ad956515d3bca4849f66(), naf().riq().pqg().gxa().__n13b6da5b29c9e2641dba0283(), naf().riq().pqg().gxa().__n32425a309eb93082418e0052());
            toolTip.SetToolTip(this.autoHideButton, GetAutoHideToolTip());
            autoHideButton.Click += new EventHandler(OnAutoHideButtonClick);
            base.Controls.Add(this.autoHideButton);
        }
        return autoHideButton;
    }

    private ImageButton2 GetOptionsButton()
    {
        if (this.optionsButton == null)
        {
            optionsButton = new ImageButton(this, naf().riq().pqg().gxa().__ne90015389c77641f41482bf1(), naf().riq().pqg().gxa().__nf1299d809a5f667565ce786e(), naf().riq().pqg().gxa().__n7bc0e7480051229c9a09d48e(), naf().riq().pqg().gxa().__nf46e3df212c8455ab8ccf2f5(), naf().riq().pqg().gxa().__nc7a442f37dd40eb1d33be37e(), null, null, null);
            toolTip.SetToolTip(this.optionsButton, GetOptionsToolTip());
            optionsButton.Click += new EventHandler(OnOptionsButtonClick);
            base.Controls.Add(this.optionsButton);
        }
        return optionsButton;
    }

    private IContainer GetComponents()
    {
        return this.components;
    }

    protected override void Dispose(bool A_0)
    {
        if (A_0)
        {
            GetComponents().Dispose();
        }
        base.Dispose(A_0);
    }

    public System.Drawing.Font GetTextFont()
    {
        return naf().riq().pqg().gwx().qic().rbx();
    }

    /// <summary>
    /// Tooltip texts are cached in statics, so every caption bar shares one lookup per text for the
    /// process.
    /// </summary>
    private static string GetCloseToolTip()
    {
        if (closeToolTipText == null)
        {
            closeToolTipText = Messages.ResourceText43();
        }
        return closeToolTipText;
    }

    private static string GetOptionsToolTip()
    {
        if (optionsToolTipText == null)
        {
            optionsToolTipText = Messages.ResourceText44();
        }
        return optionsToolTipText;
    }

    private static string GetAutoHideToolTip()
    {
        if (autoHideToolTipText == null)
        {
            autoHideToolTipText = Messages.ResourceText42();
        }
        return autoHideToolTipText;
    }

    private System.Drawing.Color GetCaptionTextColor()
    {
        if (naf().kyc())
        {
            return naf().riq().pqg().gwz().rvx().GetAccentColor();
        }
        return naf().riq().pqg().gwz().rwr().GetAccentColor();
    }

    /// <summary>
    /// Right-to-left adds right alignment and RTL reading order to the shared flags; the static
    /// field itself is never changed.
    /// </summary>
    private TextFormatFlags GetTextFormat()
    {
		if (base.RightToLeft == RightToLeft.No)
		{
			return textFormat;
		}
		return textFormat | TextFormatFlags.RightToLeft | TextFormatFlags.Right;
    }

    /// <summary>
    /// Height is the larger of text needs and button needs. Example: font height 13 gives 18, a
    /// 16-pixel image gives 23, so 23 wins.
    /// </summary>
    protected internal override int ComputePreferredHeight()
    {
        int val = GetTextFont().Height + 3 + 2;
        // The 4 matches the top offset used in LayoutButtons, keeping the button inside the bar.
        if (val < GetCloseButton().GetBaseImage().Height + 4 + 3)
        {
            val = GetCloseButton().GetBaseImage().Height + 4 + 3;
        }
        return val;
    }

    protected override void OnPaint(PaintEventArgs pe)
    {
        base.OnPaint(pe);
        DrawCaption(pe.Graphics);
    }

    private void DrawCaption(System.Drawing.Graphics A_0)
    {
        // A zero-size bar paints nothing, which also keeps the text and separator rectangles from
        // going negative.
        if (base.ClientRectangle.Width == 0 || base.ClientRectangle.Height == 0)
        {
            return;
        }
        System.Drawing.Rectangle clientRectangle = base.ClientRectangle;
        System.Drawing.Color borderColor = naf().riq().pqg().gwz().rwa();
        ThemeColors val;
        if (naf().kyc())
        {
            val = naf().riq().pqg().gwz().rvx();
        }
        else
        {
            val = naf().riq().pqg().gwz().rwr();
        }
        System.Drawing.SolidBrush solidBrush = naf().riq().pqg().gxb().__n49aa915b29778ea0fc772859(val.GetBackColor());
        A_0.FillRectangle(solidBrush, clientRectangle);
        // Border on left, top and right only; the bottom edge is left open.
        A_0.DrawLine(naf().riq().pqg().gxb().__n49aa915b29778ea0fc772859(borderColor, 1), clientRectangle.Left, clientRectangle.Top, clientRectangle.Left, clientRectangle.Bottom);
        A_0.DrawLine(naf().riq().pqg().gxb().__n49aa915b29778ea0fc772859(borderColor, 1), clientRectangle.Left, clientRectangle.Top, clientRectangle.Right, clientRectangle.Top);
        // Right minus one because Right is one past the last visible pixel column.
        A_0.DrawLine(naf().riq().pqg().gxb().__n49aa915b29778ea0fc772859(borderColor, 1), clientRectangle.Right - 1, clientRectangle.Top, clientRectangle.Right - 1, clientRectangle.Bottom);
        System.Drawing.Rectangle rectangle = clientRectangle;
        rectangle.X += 2;
        rectangle.Width -= 5;
        // Room for the close button is always reserved even when it is hidden, while auto-hide and
        // options space is reserved only when shown.
        rectangle.Width -= 1 + GetCloseButton().Width + 5;
        if (ShouldShowAutoHideButton())
        {
            rectangle.Width -= GetAutoHideButton().Width + 1;
        }
        if (rvj())
        {
            rectangle.Width -= GetOptionsButton().Width + 1;
        }
        rectangle.Y += 3;
        rectangle.Height -= 5;
        // The text rectangle is mirrored for right-to-left, but the separator bounds below are
        // not.
        TextRenderer.DrawText(A_0, naf().__nefddcc465aaefde952d06e50(), GetTextFont(), DrawingHelpers.MirrorRectangle(this, rectangle), val.GetAccentColor(), GetTextFormat());
        System.Drawing.Rectangle bounds = rectangle;
        System.Drawing.SizeF sizeF = A_0.MeasureString(naf().__nefddcc465aaefde952d06e50(), GetTextFont());
        // The separator starts two pixels past the measured text. MeasureString uses GDI+ while
        // drawing uses GDI, so the widths can differ slightly.
        int num = (int)sizeF.Width + 2;
        bounds.X += num;
        bounds.Width -= num;
        // Full client height, so the separator midline is the bar's centre.
        bounds.Height = base.ClientRectangle.Height;
        DrawDashedSeparator(A_0, bounds, val.GetBorderColor());
    }

    protected void DrawDashedSeparator(System.Drawing.Graphics A_0, System.Drawing.Rectangle A_1, System.Drawing.Color A_2)
    {
        // Nothing is drawn when the measured text already fills the available width.
        if (A_1.Width <= 0 || A_1.Height <= 0)
        {
            return;
        }
        System.Drawing.Pen pen = naf().riq().pqg().gxb().__n49aa915b29778ea0fc772859(A_2, 1);
        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
        // One pixel on, three off, giving a dotted look.
        pen.DashPattern = new float[2]
        {
            1f,
            3f
        };
        // Half the height is used as an absolute Y, which is right only because callers pass
        // bounds with height equal to the client height.
        int num = A_1.Height / 2;
        // Three dotted lines two pixels apart; the middle one is inset two pixels at each end.
        A_0.DrawLine(pen, A_1.X + 2, num, A_1.X + A_1.Width - 2, num);
        A_0.DrawLine(pen, A_1.X, num - 2, A_1.X + A_1.Width, num - 2);
        A_0.DrawLine(pen, A_1.X, num + 2, A_1.X + A_1.Width, num + 2);
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
        // Buttons are placed before the base layout runs.
        LayoutButtons();
        base.OnLayout(levent);
    }

    /// <summary>
    /// On state change, button visibility and enablement are refreshed and the bar repainted, since
    /// the reserved text width depends on which buttons show.
    /// </summary>
    protected override void OnStateChanged()
    {
        RefreshButtons();
        Invalidate();
    }

    private bool CanClose()
    {
        if (naf().__nd01b43fce90c9c2c28ad6f94() == null)
        {
            return false;
        }
        return naf().__nd01b43fce90c9c2c28ad6f94().__nc7324dc7167ecfeee688d2ea().pnh();
    }

    private bool ShouldShowCloseButton()
    {
        if (naf().__nd01b43fce90c9c2c28ad6f94() == null)
        {
            return false;
        }
        return naf().__nd01b43fce90c9c2c28ad6f94().__nc7324dc7167ecfeee688d2ea().ctv();
    }

    private bool ShouldShowAutoHideButton()
    {
        return !naf().rjs();
    }

    private void RefreshButtons()
    {
        GetCloseButton().Enabled = CanClose();
        GetCloseButton().Visible = ShouldShowCloseButton();
        GetAutoHideButton().Visible = ShouldShowAutoHideButton();
        GetOptionsButton().Visible = rvj();
        GetCloseButton().RefreshHover();
        GetAutoHideButton().RefreshHover();
        GetOptionsButton().RefreshHover();
        // Visibility changes shift the following buttons, so layout must run after them.
        LayoutButtons();
    }

    private void LayoutButtons()
    {
        System.Drawing.Rectangle clientRectangle = base.ClientRectangle;
        int width = GetCloseButton().GetBaseImage().Width;
        int height = GetCloseButton().GetBaseImage().Height;
        System.Drawing.Size size = new System.Drawing.Size(width, height);
        // Uses the closeButton field directly; this is safe only because GetCloseButton above has
        // already created it.
        int x = clientRectangle.X + clientRectangle.Width - 5 - closeButton.Width;
        int num = clientRectangle.Y + 4;
        System.Drawing.Point location = new System.Drawing.Point(x, num);
        GetCloseButton().Bounds = DrawingHelpers.MirrorRectangle(this, new System.Drawing.Rectangle(location, size));
        // Each button steps left by one image width plus one pixel only when the one to its right
        // is visible, so hidden buttons leave no gap.
        if (ShouldShowCloseButton())
        {
            location.Offset(-(width + 1), 0);
        }
        GetAutoHideButton().Bounds = DrawingHelpers.MirrorRectangle(this, new System.Drawing.Rectangle(location, size));
        if (ShouldShowAutoHideButton())
        {
            location.Offset(-(width + 1), 0);
        }
        GetOptionsButton().Bounds = DrawingHelpers.MirrorRectangle(this, new System.Drawing.Rectangle(location, size));
    }

    private void OnCloseButtonClick(object A_0, EventArgs A_1)
    {
        naf().rji();
    }

    /// <summary>
    /// After toggling auto-hide, the active document is cleared and the panel is passed on when the
    /// new state requires it.
    /// </summary>
    private void OnAutoHideButtonClick(object A_0, EventArgs A_1)
    {
        ChartPanel panel = naf();
        panel.rjn(NavigationHelper.qfy(naf().riw()));
        if (NavigationHelper.fhh(naf().riw()))
        {
            naf().riq().dcx((ActiveDocument)null);
            naf().riu().qly().kku(naf());
        }
    }

    private void OnOptionsButtonClick(object A_0, EventArgs A_1)
    {
        // The menu opens at the cursor position in this control's coordinates.
        naf(PointToClient(Control.MousePosition));
    }

    protected override void OnRightToLeftChanged(EventArgs e)
    {
        base.OnRightToLeftChanged(e);
        PerformLayout();
    }

    protected override bool IsInteractive
    {
        get
        {
            return true;
        }
    }
}
