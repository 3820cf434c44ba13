/*
 * Reads the bat's maximum level and its minimum and maximum force from a JSON node. Each value is
 * read as an integer and stored as a float.
 */
using SimpleJSON;

public class BatConfiguration
{
	public float BatMaxLevel;
	public float BatForceMin;
	public float BatForceMax;

	public BatConfiguration(JSONNode p_data)
	{
		BatMaxLevel = p_data["BatMaxLevel"].AsInt;
		BatForceMin = p_data["BatForceMin"].AsInt;
		BatForceMax = p_data["BatForceMax"].AsInt;
	}
}
