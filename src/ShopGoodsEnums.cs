/// <summary>
/// app_market.csv rewardType values of store products, as InAppManager.GetInAppId takes them
/// (ints): 2 a character, 9 its soul gem.
/// </summary>
public class ShopGoodsEnums
{
	public static class GoodsType
	{
		public const int CHARACTER = 2;
		public const int SOULGEM = 9;
	}
}
