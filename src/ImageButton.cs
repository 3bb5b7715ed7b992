/*
 * Supplies the bitmaps that an InertButtonBase paints for a dock pane caption button, choosing
 * among them from the pane's state each time a property is read. An activated pane selects the
 * hover set of images, and an auto-hide pane selects the checked variants within that set and for
 * the pressed image.
 */
using System.ComponentModel;
using System.Drawing;

[ToolboxItem(false)]
internal sealed class ImageButton : InertButtonBase
{
	private Bitmap normalImage;

	private Bitmap baseImage;

	private Bitmap baseHoverImage;

	private Bitmap pressedImage;

	private Bitmap normalHoverImage;

	private Bitmap normalHoverCheckedImage;

	private Bitmap baseHoverCheckedImage;

	private Bitmap pressedCheckedImage;

	private DockPaneCaptionBase state;

	public ImageButton(DockPaneCaptionBase state, Bitmap normalImage, Bitmap baseImage, Bitmap pressedImage, Bitmap normalHoverImage, Bitmap baseHoverImage, Bitmap normalHoverCheckedImage = null, Bitmap baseHoverCheckedImage = null, Bitmap pressedCheckedImage = null)
	{
		this.state = state;
		this.normalImage = normalImage;
		this.baseImage = baseImage;
		this.pressedImage = pressedImage;
		this.normalHoverImage = normalHoverImage;
		this.baseHoverImage = baseHoverImage;
		// A checked image that is not supplied falls back to its unchecked counterpart, so a
		// checked branch returns null only when the unchecked image is null too.
		this.normalHoverCheckedImage = (normalHoverCheckedImage ?? normalHoverImage);
		this.baseHoverCheckedImage = (baseHoverCheckedImage ?? baseHoverImage);
		this.pressedCheckedImage = (pressedCheckedImage ?? pressedImage);
		this.RefreshChanges();
	}

	private DockPaneCaptionBase GetState()
	{
		return this.state;
	}

	public bool IsChecked()
	{
		return this.GetState().DockPane.IsAutoHide;
	}

	public bool IsHovered2()
	{
		return this.GetState().DockPane.IsActivated;
	}

	public override Bitmap Image
	{
		get
		{
			// Example: an inactive pane returns baseImage whatever its auto-hide state, while an
			// active auto-hide pane returns baseHoverCheckedImage.
			if (!this.IsHovered2())
			{
				return this.baseImage;
			}
			if (this.IsChecked())
			{
				return this.baseHoverCheckedImage;
			}
			return this.baseHoverImage;
		}
	}

	public override Bitmap HoverImage
	{
		get
		{
			if (!this.IsHovered2())
			{
				return this.normalImage;
			}
			if (this.IsChecked())
			{
				return this.normalHoverCheckedImage;
			}
			return this.normalHoverImage;
		}
	}

	public override Bitmap PressImage
	{
		get
		{
			// The pressed image ignores activation and depends only on auto-hide.
			if (this.IsChecked())
			{
				return this.pressedCheckedImage;
			}
			return this.pressedImage;
		}
	}
}
