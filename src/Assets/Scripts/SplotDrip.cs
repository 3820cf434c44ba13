/*
 * Value type holding one drip's alive flag, sprite ids, position, current and maximum height.
 */
using UnityEngine;

public struct SplotDrip
{
	public bool alive;

	public int tileSpriteId;

	public int endSpriteId;

	public Vector2 pos;

	public float curHeight;

	public float maxHeight;

	public float speed;

	public float wScale;
}
