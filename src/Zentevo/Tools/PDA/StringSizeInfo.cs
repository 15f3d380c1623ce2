namespace Zentevo.Tools.PDA
{
	public class StringSizeInfo
	{
		/// <summary>
		/// A byte count for display: "1,234 bytes".
		/// </summary>
		public static string B(long bytes)
		{
			return bytes.ToString("N0") + (bytes == 1 ? " byte" : " bytes");
		}
	}
}
