/*
 * Builds five single-AES cascade stages from a password and salt, all keyed from one shared
 * derive-bytes stream, then passes data through them with the direction alternating at each stage.
 * Decryption walks the stages backwards with the opposite directions, so it undoes encryption.
 * Static helpers pack integers little-endian and round lengths up to 4-byte boundaries.
 */
using System.Security.Cryptography;

internal abstract class CascadeCipher
{
	private readonly SymmetricAlgorithm[] algorithms;

	public CascadeCipher(byte[] password, byte[] salt)
	{
		// Every stage draws its key and then its IV from this one stream in turn, so changing the
		// stage count or the order of the two GetBytes calls changes every derived value.
		FallbackDeriveBytes deriveBytes = new FallbackDeriveBytes(password, salt, 1);
		SymmetricAlgorithm[] stages = new SymmetricAlgorithm[5];
		for (int i = 0; i < 5; i++)
		{
			CascadeCipher2 stage = new CascadeCipher2(new SymmetricAlgorithm[1]
			{
				new AesManaged()
			});
			stage.Key = deriveBytes.GetBytes(stage.KeySize / 8);
			stage.IV = deriveBytes.GetBytes(stage.GetFirstBlockSize() / 8);
			stages[i] = stage;
		}
		algorithms = stages;
	}

	protected static int Align(int length)
	{
		// Rounds up to a multiple of 4: 5 gives (8/4)*4 = 8, 8 stays 8 and 0 stays 0.
		int aligned = (length + 3) / 4 * 4;
		return aligned;
	}

	public static int AlignWithHeader(int length)
	{
		// Adds 4 bytes for a header before rounding: 5 gives Align(9) = 12.
		int aligned = Align(length + 4);
		return aligned;
	}

	protected static byte[] ToBytes(long value)
	{
		byte[] buffer = new byte[8];
		WriteInt64(value, buffer, 0);
		return buffer;
	}

	/// <summary>
	/// Writes little-endian, lowest byte at offset, so 0x0102 is written as 02 01 followed by six
	/// zero bytes.
	/// </summary>
	protected static void WriteInt64(long value, byte[] buffer, int offset)
	{
		buffer[offset] = (byte)value;
		buffer[offset + 1] = (byte)(value >> 8);
		buffer[offset + 2] = (byte)(value >> 16);
		buffer[offset + 3] = (byte)(value >> 24);
		buffer[offset + 4] = (byte)(value >> 32);
		buffer[offset + 5] = (byte)(value >> 40);
		buffer[offset + 6] = (byte)(value >> 48);
		buffer[offset + 7] = (byte)(value >> 56);
	}

	protected static int ReadInt32(byte[] buffer, int offset)
	{
		int value = buffer[offset] | (buffer[offset + 1] << 8) | (buffer[offset + 2] << 16) | (buffer[offset + 3] << 24);
		return value;
	}

	protected static void WriteInt32(int value, byte[] buffer, int offset)
	{
		buffer[offset] = (byte)value;
		buffer[offset + 1] = (byte)(value >> 8);
		buffer[offset + 2] = (byte)(value >> 16);
		buffer[offset + 3] = (byte)(value >> 24);
	}

	protected byte[] Transform(byte[] data, bool encrypt)
	{
		if (encrypt)
		{
			SymmetricAlgorithm[] stages = algorithms;
			foreach (SymmetricAlgorithm stage in stages)
			{
				if (encrypt)
				{
					using ICryptoTransform encryptor = stage.CreateEncryptor();
					data = encryptor.TransformFinalBlock(data, 0, data.Length);
				}
				else
				{
					using ICryptoTransform decryptor = stage.CreateDecryptor();
					data = decryptor.TransformFinalBlock(data, 0, data.Length);
				}
				// Flipping after each stage makes the forward pass encrypt, decrypt, encrypt,
				// decrypt, encrypt over stages 0 to 4.
				encrypt = !encrypt;
			}
		}
		else
		{
			// Starts at stage 4 with decrypt, then encrypts at 3, decrypts at 2, encrypts at 1 and
			// decrypts at 0, which is the exact inverse of the forward sequence.
			for (int i = 4; i >= 0; i--)
			{
				SymmetricAlgorithm stage = algorithms[i];
				if (encrypt)
				{
					using (ICryptoTransform encryptor = stage.CreateEncryptor())
					{
						data = encryptor.TransformFinalBlock(data, 0, data.Length);
					}
				}
				else
				{
					using ICryptoTransform decryptor = stage.CreateDecryptor();
					data = decryptor.TransformFinalBlock(data, 0, data.Length);
				}
				encrypt = !encrypt;
			}
		}
		return data;
	}
}
