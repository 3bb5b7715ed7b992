using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

internal sealed partial class OverlayStyleProvider : DockPanelExtender.IDockOutlineFactory
{
	public DockOutlineBase CreateDockOutline()
	{
		return new OverlayStyleProvider.OverlayStyle();
	}

	private sealed partial class OverlayStyle : DockOutlineBase
	{
		/// <summary>
		/// Builds the docking overlay: an empty starting bounds, colours read from the string
		/// table, and half opacity.
		/// </summary>
		public OverlayStyle()
		{
			this.overlay = new OverlayForm();
			this.SetOverlayBounds(Rectangle.Empty);
			this.GetOverlay().BackColor = ColorTranslator.FromHtml(StringTable.Lookup(1353998300));
			this.GetOverlay().HighlightColor(new Color?(ColorTranslator.FromHtml(StringTable.Lookup(1353998284))));
			this.GetOverlay().Opacity = 0.5;
			// The overlay is hidden until it is turned on.
			this.GetOverlay().ShowOverlay(false);
		}

		private OverlayForm overlay;

		private OverlayForm GetOverlay()
		{
			return this.overlay;
		}

		/// <summary>
		/// Moves the overlay onto the screen rectangle; an empty one hides it under an empty region.
		/// </summary>
		private void SetOverlayBounds(Rectangle bounds)
		{
			this.GetOverlay().Bounds = bounds;
			this.GetOverlay().Region = bounds == Rectangle.Empty ? new Region(Rectangle.Empty) : null;
		}

		/// <summary>
		/// Covers where the dragged content would land: the float bounds, a side of the dock area,
		/// or a half of the target pane (all of it when it joins the pane as a tab).
		/// </summary>
		protected override void OnShow()
		{
			if (this.SameAsOldValue)
			{
				return;
			}
			if (!this.FloatWindowBounds.IsEmpty)
			{
				this.SetOverlayBounds(this.FloatWindowBounds);
			}
			else if (this.DockTo is DockPanel area)
			{
				Rectangle rect = area.RectangleToScreen(area.ClientRectangle);
				if (this.Dock == DockStyle.Left || this.Dock == DockStyle.Right)
				{
					rect.Width /= 4;
				}
				else if (this.Dock == DockStyle.Top || this.Dock == DockStyle.Bottom)
				{
					rect.Height /= 4;
				}
				if (this.Dock == DockStyle.Right)
				{
					rect.X = area.RectangleToScreen(area.ClientRectangle).Right - rect.Width;
				}
				else if (this.Dock == DockStyle.Bottom)
				{
					rect.Y = area.RectangleToScreen(area.ClientRectangle).Bottom - rect.Height;
				}
				this.SetOverlayBounds(rect);
			}
			else if (this.DockTo is DockPane pane)
			{
				Rectangle rect = pane.DisplayingRectangle;
				if (this.Dock == DockStyle.Right)
				{
					rect.X += rect.Width / 2;
				}
				if (this.Dock == DockStyle.Bottom)
				{
					rect.Y += rect.Height / 2;
				}
				if (this.Dock == DockStyle.Left || this.Dock == DockStyle.Right)
				{
					rect.Width -= rect.Width / 2;
				}
				if (this.Dock == DockStyle.Top || this.Dock == DockStyle.Bottom)
				{
					rect.Height -= rect.Height / 2;
				}
				rect.Location = pane.PointToScreen(rect.Location);
				this.SetOverlayBounds(rect);
			}
			else
			{
				this.SetOverlayBounds(Rectangle.Empty);
			}
		}

		protected override void OnClose()
		{
			this.GetOverlay().Close();
		}
	}
}
