using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
internal sealed partial class DockFactory : DockingComponents.IDropTargetFactory
{
    /// <summary>
    /// Each drop target is a new picture box for one dock side, drawn from the component's metrics.
    /// </summary>
    public DockArea.DropTarget __n94becc93af9394b52419b047(DockStyle dockStyle, ThemedToolStripComponent component)
    {
        return new DockFactory.DockIconPictureBox(dockStyle, component);
    }
    [ToolboxItem(false)]
    private sealed partial class DockIconPictureBox : PictureBox, DockArea.DropTarget, DockArea.IHoverable
    {
        /// <summary>
        /// The alt images are read from the same metric getters as the primary ones, so both sets
        /// start out identical.
        /// </summary>
        private Image image1;
        private Image image2;
        private Image image3;
        private Image image4;
        private Image image5;
        private Image altImage1;
        private Image altImage2;
        private Image altImage3;
        private Image altImage4;
        private Image altImage5;
        private DockStyle dockStyle;
        private DockStyle activeDockStyle;
        private bool active;
        public DockIconPictureBox(DockStyle dockStyle, ThemedToolStripComponent component)
        {
            this.image1 = component.GetMetrics().__n8899c0b89f5b67549197490a();
            this.image2 = component.GetMetrics().__nea789f914b93ff5093fd184f();
            this.image3 = component.GetMetrics().__nfdf43c81efec5722287956a0();
            this.image4 = component.GetMetrics().__n54fa248cdc17895ab56d32ba();
            this.image5 = component.GetMetrics().__nd60c4d94884a2f37597414da();
            this.altImage1 = component.GetMetrics().__n8899c0b89f5b67549197490a();
            this.altImage2 = component.GetMetrics().__nea789f914b93ff5093fd184f();
            this.altImage3 = component.GetMetrics().__nfdf43c81efec5722287956a0();
            this.altImage4 = component.GetMetrics().__n54fa248cdc17895ab56d32ba();
            this.altImage5 = component.GetMetrics().__nd60c4d94884a2f37597414da();
            this.dockStyle = dockStyle;
            // AutoSize makes the box take the size of its image, so Width and Height below follow
            // the current image.
            base.SizeMode = PictureBoxSizeMode.AutoSize;
            // The first image is set in the constructor, so the size is known before the box is
            // placed.
            base.Image = this.sdg();
        }
        /// <summary>
        /// The DropTarget members are implemented explicitly and pass straight through to the
        /// control's own properties.
        /// </summary>
        Point DockArea.DropTarget.Location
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
        bool DockArea.DropTarget.Visible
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
        int DockArea.DropTarget.Width
        {
            get
            {
                return base.Width;
            }
        }
        int DockArea.DropTarget.Height
        {
            get
            {
                return base.Height;
            }
        }
    }
}
