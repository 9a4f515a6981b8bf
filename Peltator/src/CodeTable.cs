/// <summary>
/// Holds fixed bit-width and scale constants plus a membership test: IsKnownCode returns true for
/// exactly the fourteen listed integers and false for every other value, including negatives.
/// </summary>
internal class CodeTable
{
	public const int ByteBits = 8;

	public const int NibbleBits = 4;

	public const int WordBits = 16;

	public const int DoubleWordBits = 32;

	public const int PercentScale = 100;

	public const int OctetBits = 8;

	public const int MillisecondScale = 1000;

	public const int LargeLimit = 9994;

	private CodeTable()
	{
	}

	public static bool IsKnownCode(int code)
	{
		switch (code)
		{
		case 0:
		case 1:
		case 3:
		case 5:
		case 8:
		case 11:
		case 13:
		case 15:
		case 18:
		case 21:
		case 23:
		case 25:
		case 28:
		case 31:
			return true;
		default:
			return false;
		}
	}
}
