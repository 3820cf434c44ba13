/*
 * Builds a price table for consumable items by looking up each ConsumableItemId name as a key in
 * the JSON node, skipping names the node lacks.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public class ConsumableItemsConfiguration
{
	private Dictionary<ConsumableItemId, ConsumableItemConf> m_items = new Dictionary<ConsumableItemId, ConsumableItemConf>();

	public ConsumableItemsConfiguration(JSONNode p_data)
	{
		foreach (ConsumableItemId id in Enum.GetValues(typeof(ConsumableItemId)))
		{
			if (p_data[id.ToString()] != null)
				m_items[id] = new ConsumableItemConf(p_data[id.ToString()]);
		}
	}

	public ConsumableItemConf GetConsumableItemConf(ConsumableItemId p_id)
	{
		// An id with no entry throws KeyNotFoundException; UNKNOWN has an entry only if the data
		// contains that key.
		return m_items[p_id];
	}
}
