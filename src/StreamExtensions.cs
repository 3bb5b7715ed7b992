/*
 * Copies the rest of source into destination in 32 KB chunks until Read returns zero.
 */
using System.IO;

internal static class StreamExtensions
{
	public static void CopyStream(this Stream source, Stream destination)
	{
		byte[] buffer = new byte[32768];
		int read;

		while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
		{
			destination.Write(buffer, 0, read);
		}
	}
}
