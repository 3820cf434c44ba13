/*
 * Turns upgrade levels into gear tiers and loads the bat, rocket pack, hat and upgrade-screen
 * prefabs into static fields. A tier comes either from the player's saved selection, stored as a
 * GearId offset from the tier-0 id, or from a stat level in Options compared against the step
 * tables in Config. The same step tables give the level within a tier and the price of the next
 * upgrade.
 */
using UnityEngine;

public static class RabbidItems
{
	private const string PREFAB_PATH = "InGame/Characters/";

	public static GameObject s_batPrefab;
	public static GameObject s_rocketPackPrefab;
	public static GameObject s_hatPrefab;
	public static GameObject s_upgradeScreenRabbitPrefab;

	private static int getItemLevel(int p_level, int[] p_steps)
	{
		int itemLevel = 0;
		for (int i = 1; i < p_steps.Length; i++)
		{
			if (p_level >= p_steps[i])
			{
				itemLevel = i;
			}
		}
		return itemLevel;
	}

	public static int getBatItemLevel(bool p_selected)
	{
		if (p_selected)
		{
			// The saved GearId minus GEAR_BAT gives the tier, so GEAR_BAT itself is tier 0.
			return PlayerPrefs.GetInt("SelectedBat", (int)GearId.GEAR_BAT) - (int)GearId.GEAR_BAT;
		}
		return getItemLevel(Options.stat_powerLevel, Config.batItemSteps);
	}

	public static int getRocketItemLevel(bool p_selected)
	{
		if (p_selected)
		{
			return PlayerPrefs.GetInt("SelectedRocket", (int)GearId.GEAR_ROCKET) - (int)GearId.GEAR_ROCKET;
		}
		return getItemLevel(Options.stat_rocketLevel, Config.rocketItemSteps);
	}

	public static int getCurrentBatLevel()
	{
		// Gives the level within the current tier, counted from 1; with steps {0,5,10}, power
		// level 7 gives 7-5+1 = 3.
		return Options.stat_powerLevel - Config.batItemSteps[getBatItemLevel(false)] + 1;
	}

	public static int getCurrentRocketLevel()
	{
		return Options.stat_rocketLevel - Config.rocketItemSteps[getRocketItemLevel(false)] + 1;
	}

	public static int getNextBatPrize()
	{
		return Config.batUpgradePrize[getBatItemLevel(false)];
	}

	public static int getNextRocketPrize()
	{
		return Config.rocketUpgradePrize[getRocketItemLevel(false)];
	}

	public static void setPlayerSelectedBat(GearId p_bat)
	{
		PlayerPrefs.SetInt("SelectedBat", (int)p_bat);
	}

	public static void setPlayerSelectedRocket(GearId p_rocket)
	{
		PlayerPrefs.SetInt("SelectedRocket", (int)p_rocket);
	}

	public static void setPlayerSelectedHat(GearId p_hat)
	{
		PlayerPrefs.SetInt("SelectedHat", (int)p_hat);
	}

	public static GearId getPlayerSelectedHat()
	{
		return (GearId)PlayerPrefs.GetInt("SelectedHat", (int)GearId.BLING_NO_HAT);
	}

	public static void loadBatPrefab(int p_level)
	{
		s_batPrefab = Resources.Load(PREFAB_PATH + "Bats/Bat_" + p_level) as GameObject;
	}

	public static void loadRocketPackPrefab(int p_level)
	{
		s_rocketPackPrefab = Resources.Load(PREFAB_PATH + "RocketPacks/RocketPack_" + p_level) as GameObject;
	}

	public static void loadHatPrefab(GearId p_hat)
	{
		s_hatPrefab = Resources.Load(PREFAB_PATH + "Hats/" + p_hat) as GameObject;
	}

	public static void loadUpgradeScreenRabbit()
	{
		s_upgradeScreenRabbitPrefab = Resources.Load(PREFAB_PATH + "UpgradeScreenRabbit") as GameObject;
	}
}
