/// <summary>
/// Holds compile-time constants: a logging flag and an alternate-store purchase flag, both off, and
/// the game's two store page addresses.
/// </summary>
public static class GameData
{
	public const bool LOG = false;
	public const bool USE_AMAZON_IAP = false;
	public const string APPSTORE_PURCHASE_PAGE_AMAZON = "http://www.amazon.com/gp/mas/dl/android?p=com.valdemex.rabbids.bigbang.mm";
	public const string APPSTORE_PURCHASE_PAGE_GOOGLE = "https://play.google.com/store/apps/details?id=com.valdemex.rabbids.bigbang.mm";
}
