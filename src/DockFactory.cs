/*
 * Supplies the dock panel with a picture-box indicator for a given side: CreatePanelIndicator
 * builds a DockIconPictureBox for the DockStyle from the theme's image service. The box sizes
 * itself to its image and starts with the normal image for its side. Setting Status to its own
 * side switches to the active image set, and None switches back. HitTest reports the box's side
 * when a screen point falls inside it while it is visible. The explicit interface members pass
 * location, visibility and size straight through to the PictureBox.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
internal sealed partial class DockFactory : DockPanelExtender.IPanelIndicatorFactory
{
    public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle dockStyle, ThemeBase component)
    {
        return new DockFactory.DockIconPictureBox(dockStyle, component);
    }
    [ToolboxItem(false)]
    private sealed partial class DockIconPictureBox : PictureBox, DockPanel.IPanelIndicator
    {
        /// <summary>
        /// Normal images, one per side; only the one matching dockStyle is ever shown.
        /// </summary>
        private Image image1;
        private Image image2;
        private Image image3;
        private Image image4;
        private Image image5;
        /// <summary>
        /// Active images, shown while Status is the box's side; they come from the same
        /// image-service properties as the normal set.
        /// </summary>
        private Image altImage1;
        private Image altImage2;
        private Image altImage3;
        private Image altImage4;
        private Image altImage5;
        /// <summary>
        /// The side this box stands for, set only in the constructor.
        /// </summary>
        private DockStyle dockStyle;
        /// <summary>
        /// Either None or dockStyle, as the Status setter enforces.
        /// </summary>
        private DockStyle activeDockStyle;
        /// <summary>
        /// True exactly when activeDockStyle is not None.
        /// </summary>
        private bool active;
        public DockIconPictureBox(DockStyle dockStyle, ThemeBase component)
        {
            this.image1 = component.ImageService.DockIndicator_PanelLeft;
            this.image2 = component.ImageService.DockIndicator_PanelRight;
            this.image3 = component.ImageService.DockIndicator_PanelTop;
            this.image4 = component.ImageService.DockIndicator_PanelBottom;
            this.image5 = component.ImageService.DockIndicator_PanelFill;
            this.altImage1 = component.ImageService.DockIndicator_PanelLeft;
            this.altImage2 = component.ImageService.DockIndicator_PanelRight;
            this.altImage3 = component.ImageService.DockIndicator_PanelTop;
            this.altImage4 = component.ImageService.DockIndicator_PanelBottom;
            this.altImage5 = component.ImageService.DockIndicator_PanelFill;
            this.dockStyle = dockStyle;
            // AutoSize makes Width and Height follow the image, and the indicator interface
            // reports those values.
            base.SizeMode = PictureBoxSizeMode.AutoSize;
            // Comes after dockStyle is assigned, since the image choice depends on it.
            base.Image = this.GetNormalImage();
        }
        Point DockPanel.IPanelIndicator.Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        }
        bool DockPanel.IPanelIndicator.Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }
        int DockPanel.IPanelIndicator.Width
        {
            get
            {
                return base.Width;
            }
        }
        int DockPanel.IPanelIndicator.Height
        {
            get
            {
                return base.Height;
            }
        }
        Rectangle DockPanel.IPanelIndicator.Bounds
        {
            get
            {
                return base.Bounds;
            }
        }
        /// <summary>
        /// The side under the point while the box shows, else None.
        /// </summary>
        public DockStyle HitTest(Point pt)
        {
            // pt is in screen coordinates and is mapped into client space before the bounds test.
            return base.Visible && base.ClientRectangle.Contains(base.PointToClient(pt)) ? this.dockStyle : DockStyle.None;
        }
        /// <summary>
        /// None or the box's own side; the active images show while it is the box's side.
        /// </summary>
        public DockStyle Status
        {
            get
            {
                return this.activeDockStyle;
            }
            set
            {
                // Any side other than the box's own is rejected, so a box can't be marked active
                // for another side.
                if (value != this.dockStyle && value != DockStyle.None)
                {
                    throw new InvalidEnumArgumentException();
                }
                this.activeDockStyle = value;
                this.active = value != DockStyle.None;
                // Swaps the shown image at once: a Left box set to Left shows altImage1, and set
                // back to None shows image1.
                base.Image = this.active ? this.SelectImageForSide(this.altImage1, this.altImage2, this.altImage3, this.altImage4, this.altImage5) : this.GetNormalImage();
            }
        }
        private Image GetNormalImage()
        {
            return this.SelectImageForSide(this.image1, this.image2, this.image3, this.image4, this.image5);
        }
        private Image SelectImageForSide(Image left, Image right, Image top, Image bottom, Image fill)
        {
            // Styles other than the five sides, such as None, give no image.
            switch (this.dockStyle)
            {
                case DockStyle.Left:
                    return left;
                case DockStyle.Right:
                    return right;
                case DockStyle.Top:
                    return top;
                case DockStyle.Bottom:
                    return bottom;
                case DockStyle.Fill:
                    return fill;
                default:
                    return null;
            }
        }
    }
}
