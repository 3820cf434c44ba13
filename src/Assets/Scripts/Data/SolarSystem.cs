/*
 * Plain struct holding planet and locator arrays, each paired with a separate count field.
 */
using UnityEngine;

public struct SolarSystem
{
	public int startPlanet;
	public Vector2 size;
	public SolarSystemPlanet[] planet;
	public int planetCount;
	public SLocator[] locators;
	public int locatorCount;
	public string name;
	public int neededStarCount;
	public int missionCount;
}
