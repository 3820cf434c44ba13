/// <summary>
/// Names the kinds of mission goal that MissionParameters pairs with a target.
/// </summary>
public enum MissionType
{
	REACH_DISTANCE,
	COLLECT_COINS,
	USE_BOOST
}
