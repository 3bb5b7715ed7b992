/*
 * Renders an element into a bitmap of set pixel size and writes it as PNG. Render fills the
 * background, draws the element through a GraphicsRenderer and stamps the resolution on the
 * bitmap. Export saves that bitmap to a stream and disposes it, and SaveToFile wraps Export around
 * a newly created file.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal sealed class ImageExporter : ExporterBase
{
	private int width;

	private int height;

	private double resolution;

	private ArgbColor background;

	public ImageExporter()
	{
		// Defaults: 700 by 400 pixels, white background, 96 dpi.
		this.SetWidth(700);
		this.SetHeight(400);
		this.SetBackground(NamedColors.White);
		this.SetResolution(96f);
	}

	public int GetWidth()
	{
		return this.width;
	}

	public void SetWidth(int value)
	{
		this.width = value;
	}

	public int GetHeight()
	{
		return this.height;
	}

	public void SetHeight(int value)
	{
		this.height = value;
	}

	public double GetResolution()
	{
		return this.resolution;
	}

	public void SetResolution(double value)
	{
		this.resolution = value;
	}

	public ArgbColor GetBackground()
	{
		return this.background;
	}

	public void SetBackground(ArgbColor value)
	{
		this.background = value;
	}

	public static void SaveToFile(Element2 element, string path, int width, int height, ArgbColor background, double resolution)
	{
		ImageExporter exporter = new ImageExporter();
		exporter.SetWidth(width);
		exporter.SetHeight(height);
		exporter.SetBackground(background);
		exporter.SetResolution(resolution);
		// File.Create overwrites any existing file at path.
		using (FileStream stream = File.Create(path))
		{
			exporter.Export(element, stream);
		}
	}

	public void Export(Element2 element, Stream stream)
	{
		using (Bitmap image = this.Render(element))
		{
			image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
		}
	}

	public Bitmap Render(Element2 element)
	{
		// The caller owns the returned bitmap and must dispose it, as Export does.
		Bitmap bitmap = new Bitmap(this.GetWidth(), this.GetHeight());
		using (Graphics graph = Graphics.FromImage(bitmap))
		{
			ArgbColor background = this.GetBackground();
			if (background.IsVisible())
			{
				using (Brush brush = GraphicsHelper.ToGdiBrush(this.GetBackground()))
				{
					graph.FillRectangle(brush, 0, 0, this.GetWidth(), this.GetHeight());
				}
			}
			using (GraphicsRenderer renderer = new GraphicsRenderer(graph))
			{
				renderer.SetActive(false);
				element.Update(true);
				element.Render(renderer, this.GetWidth(), this.GetHeight());
			}
			// Only the stored dpi changes; the pixel size stays width by height.
			bitmap.SetResolution((float)this.GetResolution(), (float)this.GetResolution());
		}
		return bitmap;
	}
}
