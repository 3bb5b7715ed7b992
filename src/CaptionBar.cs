/*
 * Draws the caption strip of a WeifenLuo DockPanel Suite pane. It fills the background with the
 * theme's active or inactive caption palette and draws left, top and right borders. It then writes
 * the pane's caption text and draws a dotted separator in the space left after the text. The
 * close, auto-hide and options buttons are created lazily by their getters, which also attach the
 * tooltip and click handler and add the button as a child control, so any layout, paint or measure
 * call can be the one that creates them. RefreshButtons sets state and visibility from the pane,
 * then LayoutButtons packs the buttons leftward from the right edge.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using iSpindel_CalroVan;

/// <summary>
/// Designer toolbox hides this control; it is only built by code that passes a DockPane.
/// </summary>
[ToolboxItem(false)]
internal sealed class CaptionBar : DockPaneCaptionBase
{
    /// <summary>
    /// Created on first call to GetCloseButton. LayoutButtons reads this field directly, right
    /// after calling GetCloseButton, so the field is non-null there.
    /// </summary>
    private InertButtonBase closeButton;

    private InertButtonBase autoHideButton;

    private InertButtonBase optionsButton;

    private IContainer components;

    private ToolTip toolTip;

    /// <summary>
    /// Cached in static fields, so they are shared by every caption bar. Null means the resource
    /// has not been read yet.
    /// </summary>
    private static string closeToolTipText;

    private static string optionsToolTipText;

    private static string autoHideToolTipText;

    /// <summary>
    /// The tooltip is owned by the components container, which Dispose releases. No buttons exist
    /// until a getter first runs.
    /// </summary>
    public CaptionBar(DockPane A_0) : base(A_0)
    {
        SuspendLayout();
        components = new Container();
        toolTip = new ToolTip(GetComponents());
        ResumeLayout();
    }

    /// <summary>
    /// Base flags. GetTextFormat adds right-to-left alignment on top of these when needed.
    /// </summary>
    private static TextFormatFlags textFormat = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;

    private InertButtonBase GetCloseButton()
    {
        if (closeButton == null)
        {
            // The last three image slots are null here. The auto-hide button fills them with its
            // AutoHide images.
            closeButton = new ImageButton(this, DockPane.DockPanel.Theme.ImageService.DockPaneHover_Close, DockPane.DockPanel.Theme.ImageService.DockPane_Close, DockPane.DockPanel.Theme.ImageService.DockPanePress_Close, DockPane.DockPanel.Theme.ImageService.DockPaneActiveHover_Close, DockPane.DockPanel.Theme.ImageService.DockPaneActive_Close, null, null, null);
            toolTip.SetToolTip(this.closeButton, GetCloseToolTip());
            closeButton.Click += new EventHandler(OnCloseButtonClick);
            base.Controls.Add(this.closeButton);
        }
        return closeButton;
    }

    private InertButtonBase GetAutoHideButton()
    {
        if (this.autoHideButton == null)
        {
            autoHideButton = new ImageButton(this, DockPane.DockPanel.Theme.ImageService.DockPaneHover_Dock, DockPane.DockPanel.Theme.ImageService.DockPane_Dock, DockPane.DockPanel.Theme.ImageService.DockPanePress_Dock, DockPane.DockPanel.Theme.ImageService.DockPaneActiveHover_Dock, DockPane.DockPanel.Theme.ImageService.DockPaneActive_Dock, DockPane.DockPanel.Theme.ImageService.DockPaneActiveHover_AutoHide, DockPane.DockPanel.Theme.ImageService.DockPaneActive_AutoHide, DockPane.DockPanel.Theme.ImageService.DockPanePress_AutoHide);
            toolTip.SetToolTip(this.autoHideButton, GetAutoHideToolTip());
            autoHideButton.Click += new EventHandler(OnAutoHideButtonClick);
            base.Controls.Add(this.autoHideButton);
        }
        return autoHideButton;
    }

    private InertButtonBase GetOptionsButton()
    {
        if (this.optionsButton == null)
        {
            optionsButton = new ImageButton(this, DockPane.DockPanel.Theme.ImageService.DockPaneHover_Option, DockPane.DockPanel.Theme.ImageService.DockPane_Option, DockPane.DockPanel.Theme.ImageService.DockPanePress_Option, DockPane.DockPanel.Theme.ImageService.DockPaneActiveHover_Option, DockPane.DockPanel.Theme.ImageService.DockPaneActive_Option, null, null, null);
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
        return DockPane.DockPanel.Theme.Skin.DockPaneStripSkin.TextFont;
    }

    /// <summary>
    /// Reads the resource once per process. Later calls from any instance return the cached string.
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
        if (DockPane.IsActivated)
        {
            return DockPane.DockPanel.Theme.ColorPalette.ToolWindowCaptionActive.Text;
        }
        return DockPane.DockPanel.Theme.ColorPalette.ToolWindowCaptionInactive.Text;
    }

    private TextFormatFlags GetTextFormat()
    {
		if (base.RightToLeft == RightToLeft.No)
		{
			return textFormat;
		}
		// Any RightToLeft value other than No takes this branch, Inherit included.
		return textFormat | TextFormatFlags.RightToLeft | TextFormatFlags.Right;
    }

    protected override int MeasureHeight()
    {
        // Height is the larger of text height + 5 and close image height + 7. For example, a 13px
        // font gives 18 and a 15px image gives 22, so 22 is returned. Measuring can create the
        // close button.
        int val = GetTextFont().Height + 3 + 2;
        if (val < GetCloseButton().Image.Height + 4 + 3)
        {
            val = GetCloseButton().Image.Height + 4 + 3;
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
        // A collapsed or zero-size caption paints nothing.
        if (base.ClientRectangle.Width == 0 || base.ClientRectangle.Height == 0)
        {
            return;
        }
        System.Drawing.Rectangle clientRectangle = base.ClientRectangle;
        System.Drawing.Color borderColor = DockPane.DockPanel.Theme.ColorPalette.ToolWindowBorder;
        ToolWindowCaptionPalette val;
        if (DockPane.IsActivated)
        {
            val = DockPane.DockPanel.Theme.ColorPalette.ToolWindowCaptionActive;
        }
        else
        {
            val = DockPane.DockPanel.Theme.ColorPalette.ToolWindowCaptionInactive;
        }
        System.Drawing.SolidBrush solidBrush = DockPane.DockPanel.Theme.PaintingService.GetBrush(val.Background);
        A_0.FillRectangle(solidBrush, clientRectangle);
        // Borders go on the left, top and right only. The right line sits at Right - 1 because
        // Right is one past the last pixel.
        A_0.DrawLine(DockPane.DockPanel.Theme.PaintingService.GetPen(borderColor, 1), clientRectangle.Left, clientRectangle.Top, clientRectangle.Left, clientRectangle.Bottom);
        A_0.DrawLine(DockPane.DockPanel.Theme.PaintingService.GetPen(borderColor, 1), clientRectangle.Left, clientRectangle.Top, clientRectangle.Right, clientRectangle.Top);
        A_0.DrawLine(DockPane.DockPanel.Theme.PaintingService.GetPen(borderColor, 1), clientRectangle.Right - 1, clientRectangle.Top, clientRectangle.Right - 1, clientRectangle.Bottom);
        System.Drawing.Rectangle rectangle = clientRectangle;
        // The text area starts 2px in. It reserves a 5px right margin plus the close button width
        // + 6, whether or not that button is visible. For example, width 200 with a 15px close
        // button leaves 174, and a shown 15px auto-hide button then leaves 158.
        rectangle.X += 2;
        rectangle.Width -= 5;
        rectangle.Width -= 1 + GetCloseButton().Width + 5;
        if (ShouldShowAutoHideButton())
        {
            rectangle.Width -= GetAutoHideButton().Width + 1;
        }
        if (HasTabPageContextMenu)
        {
            rectangle.Width -= GetOptionsButton().Width + 1;
        }
        // Top inset of 3px and bottom inset of 2px.
        rectangle.Y += 3;
        rectangle.Height -= 5;
        TextRenderer.DrawText(A_0, DockPane.CaptionText, GetTextFont(), DrawHelper.RtlTransform(this, rectangle), val.Text, GetTextFormat());
        System.Drawing.Rectangle bounds = rectangle;
        // The separator starts 2px past the measured caption width and runs to the right end of
        // the text area, at full client height.
        System.Drawing.SizeF sizeF = A_0.MeasureString(DockPane.CaptionText, GetTextFont());
        int num = (int)sizeF.Width + 2;
        bounds.X += num;
        bounds.Width -= num;
        bounds.Height = base.ClientRectangle.Height;
        DrawDashedSeparator(A_0, bounds, val.Grip);
    }

    protected void DrawDashedSeparator(System.Drawing.Graphics A_0, System.Drawing.Rectangle A_1, System.Drawing.Color A_2)
    {
        // This exits when the caption already fills the text area and leaves zero or negative
        // width.
        if (A_1.Width <= 0 || A_1.Height <= 0)
        {
            return;
        }
        System.Drawing.Pen pen = DockPane.DockPanel.Theme.PaintingService.GetPen(A_2, 1);
        // 1px on and 3px off, which gives a dotted line.
        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Custom;
        pen.DashPattern = new float[2]
        {
            1f,
            3f
        };
        int num = A_1.Height / 2;
        A_0.DrawLine(pen, A_1.X + 2, num, A_1.X + A_1.Width - 2, num);
        A_0.DrawLine(pen, A_1.X, num - 2, A_1.X + A_1.Width, num - 2);
        A_0.DrawLine(pen, A_1.X, num + 2, A_1.X + A_1.Width, num + 2);
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
        // Buttons are positioned before the base layout runs.
        LayoutButtons();
        base.OnLayout(levent);
    }

    protected override void OnRefreshChanges()
    {
        RefreshButtons();
        Invalidate();
    }

    /// <summary>
    /// With no active content the close button is disabled. Otherwise the content's own CloseButton
    /// flag decides.
    /// </summary>
    private bool CanClose()
    {
        if (DockPane.ActiveContent == null)
        {
            return false;
        }
        return DockPane.ActiveContent.DockHandler.CloseButton;
    }

    private bool ShouldShowCloseButton()
    {
        if (DockPane.ActiveContent == null)
        {
            return false;
        }
        return DockPane.ActiveContent.DockHandler.CloseButtonVisible;
    }

    /// <summary>
    /// The auto-hide button is shown only while the pane is docked, not floating.
    /// </summary>
    private bool ShouldShowAutoHideButton()
    {
        return !DockPane.IsFloat;
    }

    /// <summary>
    /// Enabled and Visible are set first, each button refreshes its images, and then positions are
    /// recomputed.
    /// </summary>
    private void RefreshButtons()
    {
        GetCloseButton().Enabled = CanClose();
        GetCloseButton().Visible = ShouldShowCloseButton();
        GetAutoHideButton().Visible = ShouldShowAutoHideButton();
        GetOptionsButton().Visible = HasTabPageContextMenu;
        GetCloseButton().RefreshChanges();
        GetAutoHideButton().RefreshChanges();
        GetOptionsButton().RefreshChanges();
        LayoutButtons();
    }

    private void LayoutButtons()
    {
        System.Drawing.Rectangle clientRectangle = base.ClientRectangle;
        // Calling GetCloseButton first guarantees closeButton exists before it is read below. All
        // three buttons use the close image's size.
        int width = GetCloseButton().Image.Width;
        int height = GetCloseButton().Image.Height;
        System.Drawing.Size size = new System.Drawing.Size(width, height);
        // Close button at right - 5 - width, 4px down. For example, width 200 with a 15px button
        // puts it at x 180.
        int x = clientRectangle.X + clientRectangle.Width - 5 - closeButton.Width;
        int num = clientRectangle.Y + 4;
        System.Drawing.Point location = new System.Drawing.Point(x, num);
        GetCloseButton().Bounds = DrawHelper.RtlTransform(this, new System.Drawing.Rectangle(location, size));
        // Each later button moves left by image width + 1 only if the one to its right is shown.
        // In the example, auto-hide goes to 164 and options to 148. If close is hidden, auto-hide
        // takes 180.
        if (ShouldShowCloseButton())
        {
            location.Offset(-(width + 1), 0);
        }
        GetAutoHideButton().Bounds = DrawHelper.RtlTransform(this, new System.Drawing.Rectangle(location, size));
        if (ShouldShowAutoHideButton())
        {
            location.Offset(-(width + 1), 0);
        }
        GetOptionsButton().Bounds = DrawHelper.RtlTransform(this, new System.Drawing.Rectangle(location, size));
    }

    private void OnCloseButtonClick(object A_0, EventArgs A_1)
    {
        DockPane.CloseActiveContent();
    }

    private void OnAutoHideButtonClick(object A_0, EventArgs A_1)
    {
        DockPane panel = DockPane;
        // Toggles between docked and auto-hide state. On entering auto-hide, it clears the panel's
        // active auto-hide content and calls SwitchPaneWithFirstChild on the pane's nested pane
        // list.
        panel.DockState = NavigationHelper.ToggleAutoHide(DockPane.DockState);
        if (NavigationHelper.IsAutoHide(DockPane.DockState))
        {
            DockPane.DockPanel.ActiveAutoHideContent = null;
            DockPane.NestedDockingStatus.NestedPanes.SwitchPaneWithFirstChild(DockPane);
        }
    }

    private void OnOptionsButtonClick(object A_0, EventArgs A_1)
    {
        // The menu opens at the current cursor position, converted to this control's coordinates.
        ShowTabPageContextMenu(PointToClient(Control.MousePosition));
    }

    protected override void OnRightToLeftChanged(EventArgs e)
    {
        base.OnRightToLeftChanged(e);
        // Forces LayoutButtons to run again so the buttons move to the mirrored side.
        PerformLayout();
    }

    protected override bool CanDragAutoHide
    {
        get
        {
            return true;
        }
    }
}
