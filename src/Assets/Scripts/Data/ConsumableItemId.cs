/// <summary>
/// Lists the consumable item ids; their names double as JSON keys in ConsumableItemsConfiguration.
/// </summary>
public enum ConsumableItemId
{
	UNKNOWN,
	BOOST_ROCKET1,
	BLACK_HOLE
}
