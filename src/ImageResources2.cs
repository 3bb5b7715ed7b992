using System.Drawing;

/// <summary>
/// The masks the docking theme's images are built from (TileSetBuilder). The repository holds no image
/// resources, so each accessor gives a blank bitmap of the size its user draws: 32 pixels for the
/// panel-indicator tiles, 112 for the pane diamond, 16 for the caption and tab glyphs.
/// </summary>
internal static class ImageResources2
{
    internal static Bitmap Bitmap01()
    {
        return new Bitmap(112, 112);
    }

    internal static Bitmap Bitmap02()
    {
        return new Bitmap(3, 3);
    }

    internal static Bitmap Bitmap03()
    {
        return new Bitmap(32, 32);
    }

    internal static Bitmap Bitmap04()
    {
        return new Bitmap(32, 32);
    }

    internal static Bitmap Bitmap05()
    {
        return new Bitmap(32, 32);
    }

    internal static Bitmap Bitmap06()
    {
        return new Bitmap(32, 32);
    }

    internal static Bitmap Bitmap07()
    {
        return new Bitmap(32, 32);
    }

    internal static Bitmap Bitmap08()
    {
        return new Bitmap(32, 32);
    }

    internal static Bitmap Bitmap09()
    {
        return new Bitmap(32, 32);
    }

    internal static Bitmap Bitmap10()
    {
        return new Bitmap(32, 32);
    }

    internal static Bitmap Bitmap11()
    {
        return new Bitmap(32, 32);
    }

    internal static Bitmap Bitmap12()
    {
        return new Bitmap(32, 32);
    }

    internal static Bitmap Bitmap13()
    {
        return new Bitmap(112, 112);
    }

    internal static Bitmap Bitmap14()
    {
        return new Bitmap(16, 16);
    }

    internal static Bitmap Bitmap15()
    {
        return new Bitmap(16, 16);
    }

    internal static Bitmap Bitmap16()
    {
        return new Bitmap(16, 16);
    }

    internal static Bitmap Bitmap17()
    {
        return new Bitmap(16, 16);
    }

    internal static Bitmap Bitmap18()
    {
        return new Bitmap(16, 16);
    }

    internal static Bitmap Bitmap19()
    {
        return new Bitmap(16, 16);
    }

    internal static Bitmap Bitmap20()
    {
        return new Bitmap(16, 16);
    }

    internal static Bitmap Bitmap21()
    {
        return new Bitmap(32, 32);
    }

    internal static Bitmap Bitmap22()
    {
        return new Bitmap(32, 32);
    }

    internal static Bitmap Bitmap23()
    {
        return new Bitmap(32, 32);
    }

    internal static Bitmap Bitmap24()
    {
        return new Bitmap(32, 32);
    }

    internal static Bitmap Bitmap25()
    {
        return new Bitmap(32, 32);
    }
}
