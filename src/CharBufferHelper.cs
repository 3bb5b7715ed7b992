/// <summary>
/// Rents char arrays from an optional ArrayBuffer pool, or allocates fresh ones when the pool is
/// null. Read hands a previous array back to the pool before renting a new one.
/// </summary>
internal static class CharBufferHelper
{
	public static System.Char[] ToArray(ArrayBuffer<System.Char> buffer, System.Int32 len) {
		if ((buffer == null)) 
		{
			return new System.Char[len];
		}
		return buffer.Rent(len);
	}
	
	public static void Write(ArrayBuffer<System.Char> buffer, System.Char[] ret)
	{
		if ((buffer != null)) 
		{
			buffer.Return(ret);
		}
	}
	
	public static System.Char[] Read(ArrayBuffer<System.Char> buffer, System.Int32 len, System.Char[] ret) {
		if ((buffer == null)) 
		{
			return new System.Char[len];
		}
		if ((ret != null)) 
		{
			buffer.Return(ret);
		}
		return buffer.Rent(len);
	}
}
