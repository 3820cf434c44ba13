/*
 * Reads one mission from a two-element JSON array: first the exact MissionType name, then the
 * integer target.
 */
using SimpleJSON;

public class MissionParameters
{
	public MissionType MissionType;
	public int Target;

	public MissionParameters(JSONNode p_data)
	{
		MissionType = EnumUtils.Str2Enum<MissionType>(p_data[0].Value);
		Target = p_data[1].AsInt;
	}
}
