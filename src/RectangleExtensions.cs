/*
 * Treats a Rectangle as empty when its width or height is zero.
 */
using System.Drawing;

internal static class RectangleExtensions
{
	public static bool IsEmpty(Rectangle rectangle)
	{
		if (rectangle.Width != 0)
		{
			return rectangle.Height == 0;
		}
		return true;
	}
}
