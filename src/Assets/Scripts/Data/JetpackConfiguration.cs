/*
 * Reads the jetpack's maximum level from the node's "JetPackMaxLevel" key.
 */
using SimpleJSON;

public class JetpackConfiguration
{
	public int JetPackMaxLevel;

	public JetpackConfiguration(JSONNode p_data)
	{
		JetPackMaxLevel = p_data["JetPackMaxLevel"].AsInt;
	}
}
