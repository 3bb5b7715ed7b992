using System.Drawing;
using System.Linq;
using DockingComponents;

internal sealed partial class OverlayStyleProvider : IThemeProvider
{
	public LayoutTracker CreateTheme()
	{
		return new OverlayStyleProvider.OverlayStyle();
	}

	private sealed partial class OverlayStyle : LayoutTracker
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
	}
}
