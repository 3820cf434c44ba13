/*
 * Keeps mission progress in PlayerPrefs under keys built from one-based system and mission
 * numbers, and reads the current mission's parameters from GameDataBank. SetWonStars records a
 * result for the selected mission: it keeps the best star count and a replay counter for each star
 * count. It also stores the latest result and the improvement in static fields for later reads.
 */
using UnityEngine;

public static class Missions
{
	public static int missionCount;
	public static int RealWonStars;

	private static int s_wonStars;

	public static void load(int p_system)
	{
		missionCount = GameDataBank.Instance.MissionsConfiguration.SolarSystems[p_system].Missions.Count;
	}

	public static string getMissionIdString(int p_system, int p_mission)
	{
		// The indices are zero-based and the key uses one-based numbers; for example, system 0 and
		// mission 2 give "Mission_1_3".
		return "Mission_" + (p_system + 1) + "_" + (p_mission + 1);
	}

	public static int GetWonStars(int p_system, int p_mission)
	{
		return PlayerPrefs.GetInt(getMissionIdString(p_system, p_mission) + "_wonStars", 0);
	}

	public static int getReplayCount(int p_system, int p_mission, int p_maxStars)
	{
		int count = 0;
		// Adds up the replay counters for each star count from 1 to p_maxStars, so a result of
		// zero stars is never counted.
		for (int stars = 1; stars <= p_maxStars; stars++)
			count += PlayerPrefs.GetInt(getMissionIdString(p_system, p_mission) + "_replayedCount_" + stars, 0);
		return count;
	}

	public static int getWonStarsCount()
	{
		return s_wonStars;
	}

	public static MissionParameters GetCurrentMissionParameters()
	{
		return GameDataBank.Instance.MissionsConfiguration.SolarSystems[Main.selectedSolarSystem].Missions[Main.selectedMission];
	}

	public static void SetWonStars(int p_stars)
	{
		string id = getMissionIdString(Main.selectedSolarSystem, Main.selectedMission);
		int bestStars = PlayerPrefs.GetInt(id + "_wonStars", 0);
		s_wonStars = p_stars;
		// RealWonStars holds only the improvement over the saved best. For example, a best of 1
		// and a result of 3 give 2, and a result at or below the best gives 0.
		RealWonStars = Mathf.Max(0, p_stars - bestStars);
		if (p_stars > 0)
			PlayerPrefs.SetInt(id + "_replayedCount_" + p_stars, PlayerPrefs.GetInt(id + "_replayedCount_" + p_stars, 0) + 1);
		if (p_stars > bestStars)
			PlayerPrefs.SetInt(id + "_wonStars", p_stars);
	}
}
