/*
 * Holds one consumable item's price, read as an integer from the node's "Prize" key.
 */
using SimpleJSON;

public class ConsumableItemConf
{
	public int Prize;

	public ConsumableItemConf(JSONNode p_data)
	{
		Prize = p_data["Prize"].AsInt;
	}
}
