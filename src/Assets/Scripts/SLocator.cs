/*
 * Value type for a placed locator: name, type, position, size, polyline, angle, power and mission
 * ids.
 */
using System.Collections.Generic;
using UnityEngine;

public struct SLocator
{
	public string name;

	public string type;

	public string missionName;

	public int count;

	public Vector2 pos;

	public Vector2 size;

	public Vector2[] polylinePoints;

	public float angle;

	public float power;

	public float random;

	public List<int> m_missionIds;
}
