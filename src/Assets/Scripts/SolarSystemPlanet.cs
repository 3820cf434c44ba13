/*
 * Plain struct of per-planet data: names, type, position, size, gravity fields, gas tank and
 * pickup counts.
 */
using UnityEngine;

public struct SolarSystemPlanet
{
	public string name;

	public string displayName;

	public string type;

	public Vector2 pos;

	public float size;

	public float gravity;

	public float gReach;

	public int gasTanks;

	public Vector2 gasTanksMinMaxDist;

	public int ducks;

	public int coins;
}
