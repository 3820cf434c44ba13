/*
 * Builds the static solarSystems array from the Data/SolarSystems JSON resource, with one
 * SolarSystem and its planets for each entry. Each system's mission count comes from GameDataBank
 * at the same index. The mission data must therefore list at least as many systems as this
 * resource does.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public static class SolarSystems
{
	public static SolarSystem[] solarSystems;

	public static void loadSolarSystemData()
	{
		JSONNode data = JSON.Parse(((TextAsset)Resources.Load("Data/SolarSystems")).text);
		List<SolarSystem> list = new List<SolarSystem>();
		for (int i = 0; data[i] != null; i++)
		{
			SolarSystem system = new SolarSystem();
			system.name = data[i]["name"].Value;
			system.size = toVector2(data[i]["size"]);
			system.startPlanet = data[i]["startPlanet"].AsInt;
			system.neededStarCount = data[i]["neededStarCount"].AsInt;
			system.missionCount = GameDataBank.Instance.MissionsConfiguration.SolarSystems[i].Missions.Count;
			List<SolarSystemPlanet> planets = new List<SolarSystemPlanet>();
			// Planets are read in order until the first missing index, so a system may end up with
			// none.
			for (int j = 0; data[i]["planets"][j] != null; j++)
			{
				JSONNode p = data[i]["planets"][j];
				SolarSystemPlanet planet = new SolarSystemPlanet();
				planet.name = p["name"].Value;
				planet.displayName = p["displayName"].Value;
				planet.type = p["type"].Value;
				planet.pos = toVector2(p["pos"]);
				planet.size = p["size"].AsInt;
				planet.gravity = p["gravity"].AsInt;
				planet.gReach = p["gReach"].AsInt;
				planet.gasTanks = p["gasTanks"].AsInt;
				planet.gasTanksMinMaxDist = toVector2(p["gasTanksMinMaxDist"]);
				planet.ducks = p["ducks"].AsInt;
				planet.coins = p["coins"].AsInt;
				planets.Add(planet);
			}
			system.planet = planets.ToArray();
			system.planetCount = system.planet.Length;
			list.Add(system);
		}
		solarSystems = list.ToArray();
	}

	private static Vector2 toVector2(JSONNode p_node)
	{
		// Reads the first two elements as integers and ignores any further elements.
		return new Vector2(p_node[0].AsInt, p_node[1].AsInt);
	}
}
