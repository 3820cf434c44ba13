/*
 * Loads the game's JSON configuration from the Data/GameDataBank text resource on the first access
 * of Instance. It splits that configuration into mission, bat, jetpack, prize and consumable
 * sections, and each section object parses its own node.
 */
using SimpleJSON;
using UnityEngine;

public class GameDataBank
{
	private static GameDataBank s_instance;

	public MissionsConfiguration MissionsConfiguration;
	public BatConfiguration BatConfiguration;
	public JetpackConfiguration JetpackConfiguration;
	public PrizesConfiguration PrizesConfiguration;
	public ConsumableItemsConfiguration ConsumableItemsConfiguration;

	public static GameDataBank Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new GameDataBank();
			return s_instance;
		}
	}

	private GameDataBank()
	{
		// The resource is read only here, so later parts of the game see the values as they were
		// at first access.
		JSONNode data = JSON.Parse(((TextAsset)Resources.Load("Data/GameDataBank")).text);
		MissionsConfiguration = new MissionsConfiguration(data["Missions"]);
		BatConfiguration = new BatConfiguration(data["Bat"]);
		JetpackConfiguration = new JetpackConfiguration(data["Jetpack"]);
		PrizesConfiguration = new PrizesConfiguration(data["Prizes"]);
		ConsumableItemsConfiguration = new ConsumableItemsConfiguration(data["ConsumableItems"]);
	}
}
