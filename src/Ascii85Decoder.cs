using System;
using System.IO;

static class Ascii85Decoder {
	/// <summary>
	/// Place values for the five digits of a group, most significant first; adding 0.5 before the
	/// cast keeps rounding error in Math.Pow from losing a unit.
	/// </summary>
	readonly static uint[] powers = new uint[] { (uint)(Math.Pow(85, 4d) + 0.5d), (uint)(Math.Pow(85, 3d) + 0.5d), (uint)(Math.Pow(85, 2d) + 0.5d), 85, 1 };

	public static byte[] Decode(string text) {
		if (text == null) {
			throw new Exception();
		}

		// Five characters encode four bytes, so this is the expected output size; z groups may
		// still make the stream grow.
		MemoryStream memoryStream = new MemoryStream(text.Length * 4 / 5);

		try {
			// decode from ASCII85 as per http://en.wikipedia.org/wiki/Ascii85
			// z is a shorthand for 4 bytes of null which would otherwise be very common in binary data
			int count = 0;
			uint value = 0;

			foreach (char c in text) {
				// z only counts as a whole zero group between groups; inside a group it falls
				// through to the error branch because it is outside the digit range.
				if (c == 'z' && count == 0) {
					WriteGroup(memoryStream, value, 0);
				} else if (c >= '!' && c <= 'u') {
					// checked makes a group whose value exceeds 32 bits throw instead of wrapping.
					value = checked(value + (uint)(powers[count] * (c - '!')));

					count++;
					if (count == 5) {
						WriteGroup(memoryStream, value, 0);
						count = 0;
						value = 0;
					}
				} else {
					throw new Exception();
				}
			}

			// if we have some bytes left over at the end..
			if (count == 1) {
				// A single leftover character carries fewer than eight bits and cannot form a
				// byte, so it is rejected.
				throw new Exception();
			} else if (count > 1) {
				// Missing digits are filled with the highest digit 84 so truncation rounds up
				// correctly; two leftover characters then yield one byte.
				for (int i = count; i < 5; i++) {
					value = checked(value + 84u * powers[i]);
				}
				WriteGroup(memoryStream, value, 5 - count);
			}

			return memoryStream.ToArray();
		} finally {
			if (memoryStream != null) {
				memoryStream.Dispose();
			}
		}
	}

	/// <summary>
	/// Padding is the count of bytes to drop from the end: 0 writes all four, 3 writes only the top
	/// byte.
	/// </summary>
	static void WriteGroup(Stream stream, uint value, int padding) {
		stream.WriteByte((byte)(value >> 24));
		if (padding != 3) {
			stream.WriteByte((byte)(value >> 16));
			if (padding != 2) {
				stream.WriteByte((byte)(value >> 8));
				if (padding != 1) {
					stream.WriteByte((byte)value);
				}
			}
		}
	}
}
