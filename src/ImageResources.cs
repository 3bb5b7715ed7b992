using System.Drawing;

/// <summary>
/// The images of <see cref="PulseChart"/>'s mode selector. The repository holds no image resources, so each
/// accessor gives a blank bitmap of the tool strip's image size.
/// </summary>
internal static class ImageResources
{
    internal static Bitmap GetImageTwo()
    {
        return new Bitmap(16, 16);
    }

    internal static Bitmap GetImageNine()
    {
        return new Bitmap(16, 16);
    }
}
