/*
 * Packs and unpacks 32-bit integers and 64-bit doubles in byte arrays by shifting bytes
 * explicitly. The result therefore does not depend on the machine's byte order. The signed and
 * double readers are built on the unsigned 32-bit readers. The writers mirror the readers.
 */
namespace System
{
	/// <summary>
	/// Reads and writes numbers in byte buffers in big-endian (BE) or little-endian (LE) order,
	/// independent of the machine's byte order.
	/// </summary>
	internal static class NumberKonvert
	{
		public static uint BufferBEtoUInt32(byte[] buffer, int index)
		{
			// The first byte is the most significant. For example, bytes 00 00 01 02 give 0x102 =
			// 258.
			return ((uint)buffer[index] << 24) | ((uint)buffer[index + 1] << 16) | ((uint)buffer[index + 2] << 8) | buffer[index + 3];
		}

		public static uint BufferLEtoUInt32(byte[] buffer, int index)
		{
			// The first byte is the least significant. For example, bytes 02 01 00 00 give 258.
			return ((uint)buffer[index + 3] << 24) | ((uint)buffer[index + 2] << 16) | ((uint)buffer[index + 1] << 8) | buffer[index];
		}

		public static int BufferBEtoInt32(byte[] buffer, int index)
		{
			// The cast keeps the bit pattern, so values above int.MaxValue come out negative.
			return (int)BufferBEtoUInt32(buffer, index);
		}

		public static int BufferLEtoInt32(byte[] buffer, int index)
		{
			return (int)BufferLEtoUInt32(buffer, index);
		}

		public static double BufferLEtoDouble(byte[] buffer, int index)
		{
			ulong low = BufferLEtoUInt32(buffer, index);
			ulong high = BufferLEtoUInt32(buffer, index + 4);
			// The first four bytes form the low half of the IEEE 754 bit pattern and the next four
			// the high half. This matches a little-endian double in eight bytes.
			return BitConverter.Int64BitsToDouble((long)((high << 32) | low));
		}

		public static void UInt32ToBufferBE(byte[] buffer, int index, uint value)
		{
			buffer[index] = (byte)(value >> 24);
			buffer[index + 1] = (byte)(value >> 16);
			buffer[index + 2] = (byte)(value >> 8);
			buffer[index + 3] = (byte)value;
		}

		public static void UInt32ToBufferLE(byte[] buffer, int index, uint value)
		{
			buffer[index] = (byte)value;
			buffer[index + 1] = (byte)(value >> 8);
			buffer[index + 2] = (byte)(value >> 16);
			buffer[index + 3] = (byte)(value >> 24);
		}

		public static void DoubleToBufferLE(byte[] buffer, int index, double value)
		{
			ulong bits = (ulong)BitConverter.DoubleToInt64Bits(value);
			// The low 32 bits are written first, so BufferLEtoDouble at the same index reads the
			// value back.
			UInt32ToBufferLE(buffer, index, (uint)bits);
			UInt32ToBufferLE(buffer, index + 4, (uint)(bits >> 32));
		}
	}
}
