/*
 * Holds the refill-fuel prices, first read from the JSON array and later replaced by store data.
 */
using System.Collections.Generic;
using SimpleJSON;

public class PrizesConfiguration
{
	public int[] RefillFuelPrizes;

	public PrizesConfiguration(JSONNode p_data)
	{
		List<int> prizes = new List<int>();
		for (int i = 0; p_data["RefillFuelPrizes"][i] != null; i++)
			prizes.Add(p_data["RefillFuelPrizes"][i].AsInt);
		RefillFuelPrizes = prizes.ToArray();
	}

	public void OnPrizesInformationsUpdated()
	{
		// A store item named REFILL_FUEL_1, REFILL_FUEL_2 and so on replaces the price at index 0,
		// 1 and so on. Other names are ignored, and the loop stops at the first entry without a
		// name.
		JSONNode store = Main.s_prizesInformations["store"]["secondary_store"];
		for (int i = 0; store[i]["name"] != null; i++)
		{
			for (int j = 0; j < RefillFuelPrizes.Length; j++)
			{
				if (store[i]["name"].Value == "REFILL_FUEL_" + (j + 1))
					RefillFuelPrizes[j] = store[i]["price"]["amount"].AsInt;
			}
		}
	}
}
