/// <summary>
/// Describes one shop gear entry with a name, icon, id, type and quantity. Which constructor is
/// called decides whether the entry has a numeric price or a preformatted price string; the other
/// one is left as 0 or empty.
/// </summary>
public class GearItem
{
	public string name;
	public float prize;
	public string formatedPrize;
	public SpriteFrame icon;
	public GearId id;
	public GearType type;
	public int quantity;

	public GearItem(string p_name, float p_prize, SpriteFrame p_icon, GearId p_id, GearType p_type, int p_quantity)
	{
		name = p_name;
		prize = p_prize;
		formatedPrize = string.Empty;
		icon = p_icon;
		id = p_id;
		type = p_type;
		quantity = p_quantity;
	}

	public GearItem(string p_name, string p_formatedPrize, SpriteFrame p_icon, GearId p_id, GearType p_type, int p_quantity)
	{
		name = p_name;
		prize = 0f;
		formatedPrize = p_formatedPrize;
		icon = p_icon;
		id = p_id;
		type = p_type;
		quantity = p_quantity;
	}
}
