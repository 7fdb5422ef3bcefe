/// <summary>
/// market_sale_list.csv category of an item (MarketItem.GetItemType()): 4 is an emoticon.
/// </summary>
public enum Market_Type
{
	EMOTICON = 4,
}
