/*
 * Bundles three integers, v1 to v3, into one value-type triangle record.
 */
using UnityEngine;

public struct Triangle
{
	public int v1;

	public int v2;

	public int v3;
}
