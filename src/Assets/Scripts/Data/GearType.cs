/// <summary>
/// Tells selectable gear entries apart from coin entries in GearItem.type.
/// </summary>
public enum GearType
{
	SELECTABLE,
	COINS
}
