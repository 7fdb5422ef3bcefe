/*
 * Builds the whole purchasable catalog that the Soomla store receives through the IStoreAssets
 * interface: 89 goods, no virtual currencies, no currency packs and no categories. Each good is
 * created once, in a static field initializer, from a name, a description, an item id and a
 * PurchaseWithMarket that ties it to a marketplace product id and a price. The string constants
 * supply those product ids, and each good's item id literal repeats the same text, so item id and
 * product id are equal for every entry. GetGoods gathers the static fields into a fresh array on
 * each call, and the other getters return empty arrays or a fixed version number.
 */
using UnityEngine;
using Soomla;
using Soomla.Store;

/// <summary>
/// This class is at the center of SOOMLA's economy.
/// - It supplies SOOMLA with two major things:
/// 1) The virtual items, currencies and categories
/// that are available in the game.
/// 2) Money-Store Mappings: The marketplace product
/// IDs that represent the virtual items in the store
/// </summary>
public class CashShopAssets : IStoreAssets
{
	/// <summary>
	/// Marketplace product ids for the character goods, one unbroken run from 101 to 180, which
	/// makes 80 constants. Each one is passed to PurchaseWithMarket as the product id of the
	/// matching CHAR_GOOD field. The number in the id is written into the string and is not
	/// computed anywhere. Because these are const, the compiler copies their values into any code
	/// that references them, so a changed value only reaches code that has been compiled again.
	/// </summary>
	public const string CHAR_GOOD_101_ID = "char_good_101";
	/// <summary>
	/// Every constant in this class follows one naming rule: its string is the constant's name in
	/// lower case with the _ID suffix dropped, so CHAR_GOOD_102_ID holds "char_good_102". The rule
	/// makes it easy to match a constant, its field and its id by eye, but the compiler does not
	/// enforce it, and a typo in either place goes unnoticed.
	/// </summary>
	public const string CHAR_GOOD_102_ID = "char_good_102";
	public const string CHAR_GOOD_103_ID = "char_good_103";
	public const string CHAR_GOOD_104_ID = "char_good_104";
	public const string CHAR_GOOD_105_ID = "char_good_105";
	public const string CHAR_GOOD_106_ID = "char_good_106";
	public const string CHAR_GOOD_107_ID = "char_good_107";
	public const string CHAR_GOOD_108_ID = "char_good_108";
	public const string CHAR_GOOD_109_ID = "char_good_109";
	public const string CHAR_GOOD_110_ID = "char_good_110";
	public const string CHAR_GOOD_111_ID = "char_good_111";
	public const string CHAR_GOOD_112_ID = "char_good_112";
	public const string CHAR_GOOD_113_ID = "char_good_113";
	public const string CHAR_GOOD_114_ID = "char_good_114";
	public const string CHAR_GOOD_115_ID = "char_good_115";
	public const string CHAR_GOOD_116_ID = "char_good_116";
	public const string CHAR_GOOD_117_ID = "char_good_117";
	public const string CHAR_GOOD_118_ID = "char_good_118";
	public const string CHAR_GOOD_119_ID = "char_good_119";
	public const string CHAR_GOOD_120_ID = "char_good_120";
	public const string CHAR_GOOD_121_ID = "char_good_121";
	public const string CHAR_GOOD_122_ID = "char_good_122";
	public const string CHAR_GOOD_123_ID = "char_good_123";
	public const string CHAR_GOOD_124_ID = "char_good_124";
	public const string CHAR_GOOD_125_ID = "char_good_125";
	public const string CHAR_GOOD_126_ID = "char_good_126";
	public const string CHAR_GOOD_127_ID = "char_good_127";
	public const string CHAR_GOOD_128_ID = "char_good_128";
	public const string CHAR_GOOD_129_ID = "char_good_129";
	public const string CHAR_GOOD_130_ID = "char_good_130";
	public const string CHAR_GOOD_131_ID = "char_good_131";
	public const string CHAR_GOOD_132_ID = "char_good_132";
	public const string CHAR_GOOD_133_ID = "char_good_133";
	public const string CHAR_GOOD_134_ID = "char_good_134";
	public const string CHAR_GOOD_135_ID = "char_good_135";
	public const string CHAR_GOOD_136_ID = "char_good_136";
	public const string CHAR_GOOD_137_ID = "char_good_137";
	public const string CHAR_GOOD_138_ID = "char_good_138";
	public const string CHAR_GOOD_139_ID = "char_good_139";
	public const string CHAR_GOOD_140_ID = "char_good_140";
	public const string CHAR_GOOD_141_ID = "char_good_141";
	public const string CHAR_GOOD_142_ID = "char_good_142";
	public const string CHAR_GOOD_143_ID = "char_good_143";
	public const string CHAR_GOOD_144_ID = "char_good_144";
	public const string CHAR_GOOD_145_ID = "char_good_145";
	public const string CHAR_GOOD_146_ID = "char_good_146";
	public const string CHAR_GOOD_147_ID = "char_good_147";
	public const string CHAR_GOOD_148_ID = "char_good_148";
	public const string CHAR_GOOD_149_ID = "char_good_149";
	public const string CHAR_GOOD_150_ID = "char_good_150";
	public const string CHAR_GOOD_151_ID = "char_good_151";
	public const string CHAR_GOOD_152_ID = "char_good_152";
	public const string CHAR_GOOD_153_ID = "char_good_153";
	public const string CHAR_GOOD_154_ID = "char_good_154";
	public const string CHAR_GOOD_155_ID = "char_good_155";
	public const string CHAR_GOOD_156_ID = "char_good_156";
	public const string CHAR_GOOD_157_ID = "char_good_157";
	public const string CHAR_GOOD_158_ID = "char_good_158";
	public const string CHAR_GOOD_159_ID = "char_good_159";
	public const string CHAR_GOOD_160_ID = "char_good_160";
	public const string CHAR_GOOD_161_ID = "char_good_161";
	public const string CHAR_GOOD_162_ID = "char_good_162";
	public const string CHAR_GOOD_163_ID = "char_good_163";
	public const string CHAR_GOOD_164_ID = "char_good_164";
	public const string CHAR_GOOD_165_ID = "char_good_165";
	public const string CHAR_GOOD_166_ID = "char_good_166";
	public const string CHAR_GOOD_167_ID = "char_good_167";
	public const string CHAR_GOOD_168_ID = "char_good_168";
	public const string CHAR_GOOD_169_ID = "char_good_169";
	public const string CHAR_GOOD_170_ID = "char_good_170";
	public const string CHAR_GOOD_171_ID = "char_good_171";
	public const string CHAR_GOOD_172_ID = "char_good_172";
	public const string CHAR_GOOD_173_ID = "char_good_173";
	public const string CHAR_GOOD_174_ID = "char_good_174";
	public const string CHAR_GOOD_175_ID = "char_good_175";
	public const string CHAR_GOOD_176_ID = "char_good_176";
	public const string CHAR_GOOD_177_ID = "char_good_177";
	public const string CHAR_GOOD_178_ID = "char_good_178";
	public const string CHAR_GOOD_179_ID = "char_good_179";
	public const string CHAR_GOOD_180_ID = "char_good_180";
	/// <summary>
	/// Ids for the two pack goods defined after the character run. A new id added here does nothing
	/// by itself: the store only sees a good when a static field uses the id and GetGoods lists
	/// that field, so all three must be added together.
	/// </summary>
	public const string MARKET_GOOD_001_ID = "market_good_001";
	public const string MARKET_GOOD_002_ID = "market_good_002";
	/// <summary>
	/// Ids for the six goods built as SingleUseVG further down. Their numbers only order the list.
	/// The number in an id cannot be used to work out its price, which is set separately in each
	/// field's PurchaseWithMarket call.
	/// </summary>
	public const string MARKET_GOLD_001_ID = "market_gold_001";
	public const string MARKET_GOLD_002_ID = "market_gold_002";
	public const string MARKET_GOLD_003_ID = "market_gold_003";
	public const string MARKET_GOLD_004_ID = "market_gold_004";
	public const string MARKET_GOLD_005_ID = "market_gold_005";
	public const string MARKET_GOLD_006_ID = "market_gold_006";
	/// <summary>
	/// The only id in the class with no numeric suffix. It backs MARKET_NOAD, the last entry that
	/// GetGoods returns.
	/// </summary>
	public const string MARKET_NOAD_ID = "market_noad";
	
	#region character shop
	
	/// <summary>
	/// The trailing comments name the constructor arguments in order: display name, description,
	/// item id, then the purchase type. The item id is written as the literal "char_good_101"
	/// rather than as CHAR_GOOD_101_ID. If one of them is changed without the other, the good's
	/// item id and its market product id drift apart. The object is created when the class is first
	/// used, and every GetGoods call returns this same instance.
	/// </summary>
	public static VirtualGood CHAR_GOOD_101 
	= new LifetimeVG (
			"CHARACTER 101",                                		  	 // name
			"CHARACTER 101_des",                         // description
			"char_good_101",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_101_ID, 0.99));

	/// <summary>
	/// Goods 102 to 180 repeat the pattern above, with only the number changed. The name is
	/// "CHARACTER" followed by the number, the description is that name with "_des" appended, and
	/// the price is always 0.99.
	/// </summary>
	public static VirtualGood CHAR_GOOD_102 
	= new LifetimeVG (
			"CHARACTER 102",                                		  	 // name
			"CHARACTER 102_des",                         // description
			"char_good_102",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_102_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_103 
	= new LifetimeVG (
			"CHARACTER 103",                                		  	 // name
			"CHARACTER 103_des",                         // description
			"char_good_103",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_103_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_104 
	= new LifetimeVG (
			"CHARACTER 104",                                		  	 // name
			"CHARACTER 104_des",                         // description
			"char_good_104",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_104_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_105 
	= new LifetimeVG (
			"CHARACTER 105",                                		  	 // name
			"CHARACTER 105_des",                         // description
			"char_good_105",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_105_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_106 
	= new LifetimeVG (
			"CHARACTER 106",                                		  	 // name
			"CHARACTER 106_des",                         // description
			"char_good_106",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_106_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_107 
	= new LifetimeVG (
			"CHARACTER 107",                                		  	 // name
			"CHARACTER 107_des",                         // description
			"char_good_107",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_107_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_108 
	= new LifetimeVG (
			"CHARACTER 108",                                		  	 // name
			"CHARACTER 108_des",                         // description
			"char_good_108",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_108_ID, 0.99));
	
	/// <summary>
	/// Static field initializers run in the order they are written, when the class is first
	/// touched. Here the order does not matter, because each initializer reads only const strings,
	/// which are fixed at compile time, and never reads another static field that might still be
	/// null.
	/// </summary>
	public static VirtualGood CHAR_GOOD_109 
	= new LifetimeVG (
			"CHARACTER 109",                                		  	 // name
			"CHARACTER 109_des",                         // description
			"char_good_109",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_109_ID, 0.99));

	public static VirtualGood CHAR_GOOD_110 
	= new LifetimeVG (
			"CHARACTER 110",                                		  	 // name
			"CHARACTER 110_des",                         // description
			"char_good_110",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_110_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_111 
	= new LifetimeVG (
			"CHARACTER 111",                                		  	 // name
			"CHARACTER 111_des",                         // description
			"char_good_111",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_111_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_112 
	= new LifetimeVG (
			"CHARACTER 112",                                		  	 // name
			"CHARACTER 112_des",                         // description
			"char_good_112",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_112_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_113 
	= new LifetimeVG (
			"CHARACTER 113",                                		  	 // name
			"CHARACTER 113_des",                         // description
			"char_good_113",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_113_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_114 
	= new LifetimeVG (
			"CHARACTER 114",                                		  	 // name
			"CHARACTER 114_des",                         // description
			"char_good_114",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_114_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_115 
	= new LifetimeVG (
			"CHARACTER 115",                                		  	 // name
			"CHARACTER 115_des",                         // description
			"char_good_115",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_115_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_116 
	= new LifetimeVG (
			"CHARACTER 116",                                		  	 // name
			"CHARACTER 116_des",                         // description
			"char_good_116",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_116_ID, 0.99));

	public static VirtualGood CHAR_GOOD_117 
	= new LifetimeVG (
			"CHARACTER 117",                                		  	 // name
			"CHARACTER 117_des",                         // description
			"char_good_117",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_117_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_118 
	= new LifetimeVG (
			"CHARACTER 118",                                		  	 // name
			"CHARACTER 118_des",                         // description
			"char_good_118",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_118_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_119 
	= new LifetimeVG (
			"CHARACTER 119",                                		  	 // name
			"CHARACTER 119_des",                         // description
			"char_good_119",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_119_ID, 0.99));
	
	/// <summary>
	/// The price is a double that is passed on exactly as written. This class neither rounds nor
	/// range-checks it, so a mistyped value such as 99 instead of 0.99 would reach the purchase
	/// object unchanged.
	/// </summary>
	public static VirtualGood CHAR_GOOD_120 
	= new LifetimeVG (
			"CHARACTER 120",                                		  	 // name
			"CHARACTER 120_des",                         // description
			"char_good_120",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_120_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_121 
	= new LifetimeVG (
			"CHARACTER 121",                                		  	 // name
			"CHARACTER 121_des",                         // description
			"char_good_121",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_121_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_122 
	= new LifetimeVG (
			"CHARACTER 122",                                		  	 // name
			"CHARACTER 122_des",                         // description
			"char_good_122",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_122_ID, 0.99));

	public static VirtualGood CHAR_GOOD_123 
	= new LifetimeVG (
			"CHARACTER 123",                                		  	 // name
			"CHARACTER 123_des",                         // description
			"char_good_123",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_123_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_124 
	= new LifetimeVG (
			"CHARACTER 124",                                		  	 // name
			"CHARACTER 124_des",                         // description
			"char_good_124",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_124_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_125 
	= new LifetimeVG (
			"CHARACTER 125",                                		  	 // name
			"CHARACTER 125_des",                         // description
			"char_good_125",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_125_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_126 
	= new LifetimeVG (
			"CHARACTER 126",                                		  	 // name
			"CHARACTER 126_des",                         // description
			"char_good_126",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_126_ID, 0.99));
	
	/// <summary>
	/// The name and description are literal strings stored as given. The "_des" text is itself the
	/// description value, and this class does no lookup or translation of either string.
	/// </summary>
	public static VirtualGood CHAR_GOOD_127 
	= new LifetimeVG (
			"CHARACTER 127",                                		  	 // name
			"CHARACTER 127_des",                         // description
			"char_good_127",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_127_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_128 
	= new LifetimeVG (
			"CHARACTER 128",                                		  	 // name
			"CHARACTER 128_des",                         // description
			"char_good_128",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_128_ID, 0.99));

	public static VirtualGood CHAR_GOOD_129 
	= new LifetimeVG (
			"CHARACTER 129",                                		  	 // name
			"CHARACTER 129_des",                         // description
			"char_good_129",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_129_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_130 
	= new LifetimeVG (
			"CHARACTER 130",                                		  	 // name
			"CHARACTER 130_des",                         // description
			"char_good_130",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_130_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_131 
	= new LifetimeVG (
			"CHARACTER 131",                                		  	 // name
			"CHARACTER 131_des",                         // description
			"char_good_131",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_131_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_132 
	= new LifetimeVG (
			"CHARACTER 132",                                		  	 // name
			"CHARACTER 132_des",                         // description
			"char_good_132",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_132_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_133 
	= new LifetimeVG (
			"CHARACTER 133",                                		  	 // name
			"CHARACTER 133_des",                         // description
			"char_good_133",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_133_ID, 0.99));

	public static VirtualGood CHAR_GOOD_134 
	= new LifetimeVG (
			"CHARACTER 134",                                		  	 // name
			"CHARACTER 134_des",                         // description
			"char_good_134",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_134_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_135 
	= new LifetimeVG (
			"CHARACTER 135",                                		  	 // name
			"CHARACTER 135_des",                         // description
			"char_good_135",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_135_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_136 
	= new LifetimeVG (
			"CHARACTER 136",                                		  	 // name
			"CHARACTER 136_des",                         // description
			"char_good_136",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_136_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_137 
	= new LifetimeVG (
			"CHARACTER 137",                                		  	 // name
			"CHARACTER 137_des",                         // description
			"char_good_137",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_137_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_138 
	= new LifetimeVG (
			"CHARACTER 138",                                		  	 // name
			"CHARACTER 138_des",                         // description
			"char_good_138",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_138_ID, 0.99));

	public static VirtualGood CHAR_GOOD_139 
	= new LifetimeVG (
			"CHARACTER 139",                                		  	 // name
			"CHARACTER 139_des",                         // description
			"char_good_139",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_139_ID, 0.99));
	
	/// <summary>
	/// These fields are public and not readonly, so any code can assign a different VirtualGood to
	/// one of them. GetGoods copies whatever reference each field holds when it is called, not
	/// necessarily the object created at start-up.
	/// </summary>
	public static VirtualGood CHAR_GOOD_140 
	= new LifetimeVG (
			"CHARACTER 140",                                		  	 // name
			"CHARACTER 140_des",                         // description
			"char_good_140",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_140_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_141 
	= new LifetimeVG (
			"CHARACTER 141",                                		  	 // name
			"CHARACTER 141_des",                         // description
			"char_good_141",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_141_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_142 
	= new LifetimeVG (
			"CHARACTER 142",                                		  	 // name
			"CHARACTER 142_des",                         // description
			"char_good_142",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_142_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_143 
	= new LifetimeVG (
			"CHARACTER 143",                                		  	 // name
			"CHARACTER 143_des",                         // description
			"char_good_143",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_143_ID, 0.99));

	public static VirtualGood CHAR_GOOD_144 
	= new LifetimeVG (
			"CHARACTER 144",                                		  	 // name
			"CHARACTER 144_des",                         // description
			"char_good_144",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_144_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_145 
	= new LifetimeVG (
			"CHARACTER 145",                                		  	 // name
			"CHARACTER 145_des",                         // description
			"char_good_145",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_145_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_146 
	= new LifetimeVG (
			"CHARACTER 146",                                		  	 // name
			"CHARACTER 146_des",                         // description
			"char_good_146",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_146_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_147 
	= new LifetimeVG (
			"CHARACTER 147",                                		  	 // name
			"CHARACTER 147_des",                         // description
			"char_good_147",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_147_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_148 
	= new LifetimeVG (
			"CHARACTER 148",                                		  	 // name
			"CHARACTER 148_des",                         // description
			"char_good_148",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_148_ID, 0.99));

	public static VirtualGood CHAR_GOOD_149 
	= new LifetimeVG (
			"CHARACTER 149",                                		  	 // name
			"CHARACTER 149_des",                         // description
			"char_good_149",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_149_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_150 
	= new LifetimeVG (
			"CHARACTER 150",                                		  	 // name
			"CHARACTER 150_des",                         // description
			"char_good_150",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_150_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_151 
	= new LifetimeVG (
			"CHARACTER 151",                                		  	 // name
			"CHARACTER 151_des",                         // description
			"char_good_151",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_151_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_152 
	= new LifetimeVG (
			"CHARACTER 152",                                		  	 // name
			"CHARACTER 152_des",                         // description
			"char_good_152",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_152_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_153 
	= new LifetimeVG (
			"CHARACTER 153",                                		  	 // name
			"CHARACTER 153_des",                         // description
			"char_good_153",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_153_ID, 0.99));

	public static VirtualGood CHAR_GOOD_154 
	= new LifetimeVG (
			"CHARACTER 154",                                		  	 // name
			"CHARACTER 154_des",                         // description
			"char_good_154",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_154_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_155 
	= new LifetimeVG (
			"CHARACTER 155",                                		  	 // name
			"CHARACTER 155_des",                         // description
			"char_good_155",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_155_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_156 
	= new LifetimeVG (
			"CHARACTER 156",                                		  	 // name
			"CHARACTER 156_des",                         // description
			"char_good_156",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_156_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_157 
	= new LifetimeVG (
			"CHARACTER 157",                                		  	 // name
			"CHARACTER 157_des",                         // description
			"char_good_157",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_157_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_158 
	= new LifetimeVG (
			"CHARACTER 158",                                		  	 // name
			"CHARACTER 158_des",                         // description
			"char_good_158",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_158_ID, 0.99));

	public static VirtualGood CHAR_GOOD_159 
	= new LifetimeVG (
			"CHARACTER 159",                                		  	 // name
			"CHARACTER 159_des",                         // description
			"char_good_159",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_159_ID, 0.99));
	
	/// <summary>
	/// To remove a good, delete its constant, its field and its line in GetGoods together. If only
	/// the GetGoods line is removed, the field is still constructed when the class loads, but the
	/// good is missing from the catalog the store receives.
	/// </summary>
	public static VirtualGood CHAR_GOOD_160 
	= new LifetimeVG (
			"CHARACTER 160",                                		  	 // name
			"CHARACTER 160_des",                         // description
			"char_good_160",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_160_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_161 
	= new LifetimeVG (
			"CHARACTER 161",                                		  	 // name
			"CHARACTER 161_des",                         // description
			"char_good_161",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_161_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_162 
	= new LifetimeVG (
			"CHARACTER 162",                                		  	 // name
			"CHARACTER 162_des",                         // description
			"char_good_162",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_162_ID, 0.99));

	public static VirtualGood CHAR_GOOD_163 
	= new LifetimeVG (
			"CHARACTER 163",                                		  	 // name
			"CHARACTER 163_des",                         // description
			"char_good_163",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_163_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_164 
	= new LifetimeVG (
			"CHARACTER 164",                                		  	 // name
			"CHARACTER 164_des",                         // description
			"char_good_164",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_164_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_165 
	= new LifetimeVG (
			"CHARACTER 165",                                		  	 // name
			"CHARACTER 165_des",                         // description
			"char_good_165",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_165_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_166 
	= new LifetimeVG (
			"CHARACTER 166",                                		  	 // name
			"CHARACTER 166_des",                         // description
			"char_good_166",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_166_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_167 
	= new LifetimeVG (
			"CHARACTER 167",                                		  	 // name
			"CHARACTER 167_des",                         // description
			"char_good_167",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_167_ID, 0.99));

	public static VirtualGood CHAR_GOOD_168 
	= new LifetimeVG (
			"CHARACTER 168",                                		  	 // name
			"CHARACTER 168_des",                         // description
			"char_good_168",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_168_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_169 
	= new LifetimeVG (
			"CHARACTER 169",                                		  	 // name
			"CHARACTER 169_des",                         // description
			"char_good_169",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_169_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_170 
	= new LifetimeVG (
			"CHARACTER 170",                                		  	 // name
			"CHARACTER 170_des",                         // description
			"char_good_170",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_170_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_171 
	= new LifetimeVG (
			"CHARACTER 171",                                		  	 // name
			"CHARACTER 171_des",                         // description
			"char_good_171",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_171_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_172 
	= new LifetimeVG (
			"CHARACTER 172",                                		  	 // name
			"CHARACTER 172_des",                         // description
			"char_good_172",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_172_ID, 0.99));

	public static VirtualGood CHAR_GOOD_173 
	= new LifetimeVG (
			"CHARACTER 173",                                		  	 // name
			"CHARACTER 173_des",                         // description
			"char_good_173",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_173_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_174 
	= new LifetimeVG (
			"CHARACTER 174",                                		  	 // name
			"CHARACTER 174_des",                         // description
			"char_good_174",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_174_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_175 
	= new LifetimeVG (
			"CHARACTER 175",                                		  	 // name
			"CHARACTER 175_des",                         // description
			"char_good_175",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_175_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_176 
	= new LifetimeVG (
			"CHARACTER 176",                                		  	 // name
			"CHARACTER 176_des",                         // description
			"char_good_176",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_176_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_177 
	= new LifetimeVG (
			"CHARACTER 177",                                		  	 // name
			"CHARACTER 177_des",                         // description
			"char_good_177",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_177_ID, 0.99));

	public static VirtualGood CHAR_GOOD_178 
	= new LifetimeVG (
			"CHARACTER 178",                                		  	 // name
			"CHARACTER 178_des",                         // description
			"char_good_178",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_178_ID, 0.99));
	
	public static VirtualGood CHAR_GOOD_179 
	= new LifetimeVG (
			"CHARACTER 179",                                		  	 // name
			"CHARACTER 179_des",                         // description
			"char_good_179",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_179_ID, 0.99));
	
	/// <summary>
	/// The last of the 80 character goods. GetGoods lists them in the same 101-to-180 order,
	/// followed by the market entries. Nothing enumerates the fields automatically, so that list
	/// must be kept in step by hand whenever a field is added or renamed.
	/// </summary>
	public static VirtualGood CHAR_GOOD_180 
	= new LifetimeVG (
			"CHARACTER 180",                                		  	 // name
			"CHARACTER 180_des",                         // description
			"char_good_180",                                         	 // item id
			new PurchaseWithMarket(CHAR_GOOD_180_ID, 0.99));

	/// <summary>
	/// Built as a LifetimeVG like the character goods, but priced 2.99. In Soomla, LifetimeVG is
	/// the good type for something owned rather than counted. MARKET_GOOD_002 below uses the same
	/// type and price and differs only in its id and text.
	/// </summary>
	public static VirtualGood MARKET_GOOD_001 
	= new LifetimeVG (
			"MARKET pack 001",                                		  	 // name
			"MARKET pack 001_des",                         // description
			"market_good_001",                                         	 // item id
			new PurchaseWithMarket(MARKET_GOOD_001_ID, 2.99));
	
	public static VirtualGood MARKET_GOOD_002 
	= new LifetimeVG (
			"MARKET pack 002",                                		  	 // name
			"MARKET pack 002_des",                         // description
			"market_good_002",                                         	 // item id
			new PurchaseWithMarket(MARKET_GOOD_002_ID, 2.99));

	/// <summary>
	/// The first entry built as SingleUseVG instead of LifetimeVG. In Soomla this type keeps a
	/// balance that each purchase adds to, so the six gold entries can be bought again and again.
	/// This class sets only name, description, id and price; it does not say what a purchase
	/// grants.
	/// </summary>
	public static VirtualGood MARKET_GOLD_001 
	= new SingleUseVG (
			"MARKET gold 001",                                		  	 // name
			"MARKET gold 001_des",                         // description
			"market_gold_001",                                         	 // item id
			new PurchaseWithMarket(MARKET_GOLD_001_ID, 1.99));
	
	public static VirtualGood MARKET_GOLD_002 
	= new SingleUseVG (
			"MARKET gold 002",                                		  	 // name
			"MARKET gold 002_des",                         // description
			"market_gold_002",                                         	 // item id
			new PurchaseWithMarket(MARKET_GOLD_002_ID, 4.99));
	
	public static VirtualGood MARKET_GOLD_003 
	= new SingleUseVG (
			"MARKET gold 003",                                		  	 // name
			"MARKET gold 003_des",                         // description
			"market_gold_003",                                         	 // item id
			new PurchaseWithMarket(MARKET_GOLD_003_ID, 9.99));
	
	/// <summary>
	/// The prices of the gold entries step up from 1.99 at 001 to 4.99, then 9.99, then 49.99 here.
	/// From 003 to 004 the price goes up roughly fivefold (9.99 × 5 = 49.95).
	/// </summary>
	public static VirtualGood MARKET_GOLD_004 
	= new SingleUseVG (
			"MARKET gold 004",                                		  	 // name
			"MARKET gold 004_des",                         // description
			"market_gold_004",                                         	 // item id
			new PurchaseWithMarket(MARKET_GOLD_004_ID, 49.99));
	
	public static VirtualGood MARKET_GOLD_005 
	= new SingleUseVG (
			"MARKET gold 005",                                		  	 // name
			"MARKET gold 005_des",                         // description
			"market_gold_005",                                         	 // item id
			new PurchaseWithMarket(MARKET_GOLD_005_ID, 99.99));

	public static VirtualGood MARKET_GOLD_006 
	= new SingleUseVG (
			"MARKET gold 006",                                		  	 // name
			"MARKET gold 006_des",                         // description
			"market_gold_006",                                         	 // item id
			new PurchaseWithMarket(MARKET_GOLD_006_ID, 99.99));

	/// <summary>
	/// Built as a LifetimeVG at 4.99, the same good type as the character entries, so it is owned
	/// once rather than counted up by repeat purchases. This class only declares the good and
	/// attaches no behaviour to owning it.
	/// </summary>
	public static VirtualGood MARKET_NOAD 
	= new LifetimeVG (
			"MARKET noad",                                		  	 // name
			"MARKET noad_des",                         // description
			"market_noad",                                         	 // item id
			new PurchaseWithMarket(MARKET_NOAD_ID, 4.99));

	#endregion
	
	/// <summary>
	/// Returns the fixed value 7 on every call. Nothing in this class derives it from the catalog,
	/// so changes to goods, prices or ids leave it at 7 unless this literal is edited as well.
	/// </summary>
	public int GetVersion() {
		return 7;
	}

	/// <summary>
	/// Returns a new empty array rather than null, so a caller that loops over the result sees zero
	/// currencies without needing a null check. With no VirtualCurrency defined, no good here is
	/// priced in virtual currency; each one uses PurchaseWithMarket instead.
	/// </summary>
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{};
	}
	
	/// <summary>
	/// Builds a new array on every call, so a caller may change the array without affecting later
	/// calls. Its elements, however, are the shared static instances, so a change to a good object
	/// is seen everywhere. The order is the 80 character goods (101 to 180), the two packs, the six
	/// gold goods and then MARKET_NOAD, 89 entries in all.
	/// </summary>
	public VirtualGood[] GetGoods() {
		// The comma after MARKET_NOAD is allowed by C# array-initializer syntax and adds no
		// element. Nothing here checks for repeats: a field listed twice would put the same
		// instance into the array twice, so item ids stay unique only if this list and the fields
		// are kept in step.
		return new VirtualGood[] {
			CHAR_GOOD_101,
			CHAR_GOOD_102,
			CHAR_GOOD_103,
			CHAR_GOOD_104,
			CHAR_GOOD_105,
			CHAR_GOOD_106,
			CHAR_GOOD_107,
			CHAR_GOOD_108,
			CHAR_GOOD_109,
			CHAR_GOOD_110,
			CHAR_GOOD_111,
			CHAR_GOOD_112,
			CHAR_GOOD_113,
			CHAR_GOOD_114,
			CHAR_GOOD_115,
			CHAR_GOOD_116,
			CHAR_GOOD_117,
			CHAR_GOOD_118,
			CHAR_GOOD_119,
			CHAR_GOOD_120,
			CHAR_GOOD_121,
			CHAR_GOOD_122,
			CHAR_GOOD_123,
			CHAR_GOOD_124,
			CHAR_GOOD_125,
			CHAR_GOOD_126,
			CHAR_GOOD_127,
			CHAR_GOOD_128,
			CHAR_GOOD_129,
			CHAR_GOOD_130,
			CHAR_GOOD_131,
			CHAR_GOOD_132,
			CHAR_GOOD_133,
			CHAR_GOOD_134,
			CHAR_GOOD_135,
			CHAR_GOOD_136,
			CHAR_GOOD_137,
			CHAR_GOOD_138,
			CHAR_GOOD_139,
			CHAR_GOOD_140,
			CHAR_GOOD_141,
			CHAR_GOOD_142,
			CHAR_GOOD_143,
			CHAR_GOOD_144,
			CHAR_GOOD_145,
			CHAR_GOOD_146,
			CHAR_GOOD_147,
			CHAR_GOOD_148,
			CHAR_GOOD_149,
			CHAR_GOOD_150,
			CHAR_GOOD_151,
			CHAR_GOOD_152,
			CHAR_GOOD_153,
			CHAR_GOOD_154,
			CHAR_GOOD_155,
			CHAR_GOOD_156,
			CHAR_GOOD_157,
			CHAR_GOOD_158,
			CHAR_GOOD_159,
			CHAR_GOOD_160,
			CHAR_GOOD_161,
			CHAR_GOOD_162,
			CHAR_GOOD_163,
			CHAR_GOOD_164,
			CHAR_GOOD_165,
			CHAR_GOOD_166,
			CHAR_GOOD_167,
			CHAR_GOOD_168,
			CHAR_GOOD_169,
			CHAR_GOOD_170,
			CHAR_GOOD_171,
			CHAR_GOOD_172,
			CHAR_GOOD_173,
			CHAR_GOOD_174,
			CHAR_GOOD_175,
			CHAR_GOOD_176,
			CHAR_GOOD_177,
			CHAR_GOOD_178,
			CHAR_GOOD_179,
			CHAR_GOOD_180,
			MARKET_GOOD_001,
			MARKET_GOOD_002,
			MARKET_GOLD_001,
			MARKET_GOLD_002,
			MARKET_GOLD_003,
			MARKET_GOLD_004,
			MARKET_GOLD_005,
			MARKET_GOLD_006,
			MARKET_NOAD,
		};
	}

	/// <summary>
	/// Empty like the currency list, because with no VirtualCurrency defined there is nothing for a
	/// currency pack to grant. A new empty array is returned on each call, never null.
	/// </summary>
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[]{};
	}

	/// <summary>
	/// No categories are returned, so no good here belongs to any VirtualCategory grouping. As with
	/// the other empty getters, callers receive an empty array rather than null.
	/// </summary>
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{};
	}
}
