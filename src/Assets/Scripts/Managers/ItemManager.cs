/*
 * Lazily created singleton keeping a list of activated consumable items. Activating the same id
 * twice adds it twice.
 */
using System.Collections.Generic;

public class ItemManager
{
	private static ItemManager s_instance;

	public List<ConsumableItemId> m_activeItems = new List<ConsumableItemId>();

	public static ItemManager Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new ItemManager();
			return s_instance;
		}
	}

	public void Activate(ConsumableItemId p_id)
	{
		m_activeItems.Add(p_id);
	}
}
