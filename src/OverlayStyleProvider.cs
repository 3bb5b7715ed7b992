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
			this.fkf(Rectangle.Empty);
			this.fke().BackColor = ColorTranslator.FromHtml(StringTable.Lookup(1353998300));
			this.fke().HighlightColor(new Color?(ColorTranslator.FromHtml(StringTable.Lookup(1353998284))));
			this.fke().Opacity = 0.5;
			// The overlay is hidden until it is turned on.
			this.fke().ShowOverlay(false);
		}

		private OverlayForm overlay;

		private OverlayForm fke()
		{
			return this.overlay;
		}

		/// <summary>
		/// Moves the overlay onto the screen rectangle; an empty one hides it under an empty region.
		/// </summary>
		private void fkf(Rectangle bounds)
		{
			this.fke().Bounds = bounds;
			this.fke().Region = bounds == Rectangle.Empty ? new Region(Rectangle.Empty) : null;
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
				this.fkf(this.FloatWindowBounds);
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
				this.fkf(rect);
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
				this.fkf(rect);
			}
			else
			{
				this.fkf(Rectangle.Empty);
			}
		}

		protected override void OnClose()
		{
			this.fke().Close();
		}
	}
}
