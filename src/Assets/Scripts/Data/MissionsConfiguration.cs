/*
 * Reads the mission data for each solar system from a JSON array, adding entries in index order
 * until the first missing index.
 */
using System.Collections.Generic;
using SimpleJSON;

public class MissionsConfiguration
{
	public List<SolarSystemConfiguration> SolarSystems = new List<SolarSystemConfiguration>();

	public MissionsConfiguration(JSONNode p_data)
	{
		for (int i = 0; p_data[i] != null; i++)
			SolarSystems.Add(new SolarSystemConfiguration(p_data[i]));
	}
}
