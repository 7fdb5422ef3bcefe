// Stands in for Unity IAP's obfuscated receipt keys (GooglePlayTangle, AppleTangle): they hold no keys.
namespace UnityEngine.Purchasing.Security
{
	public class GooglePlayTangle
	{
		public static byte[] Data() { return new byte[0]; }
	}

	public class AppleTangle
	{
		public static byte[] Data() { return new byte[0]; }
	}
}
