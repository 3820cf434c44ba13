/*
 * Reads one solar system's maximum bat level and its missions, taking mission entries in order
 * until the first missing index.
 */
using System.Collections.Generic;
using SimpleJSON;

public class SolarSystemConfiguration
{
	public int MaxBatLevel;
	public List<MissionParameters> Missions = new List<MissionParameters>();

	public SolarSystemConfiguration(JSONNode p_data)
	{
		MaxBatLevel = p_data["MaxBatLevel"].AsInt;
		JSONNode missions = p_data["Missions"];
		for (int i = 0; missions[i] != null; i++)
			Missions.Add(new MissionParameters(missions[i]));
	}
}
