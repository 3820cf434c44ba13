/*
 * A rectangle given by x, y, width and height, plus a horizontal flip flag and a Vector2 offset.
 * The constructor leaves flipX false and offset at zero.
 */
using UnityEngine;

public struct FFrame
{
	public float x;
	public float y;
	public float width;
	public float height;
	public bool flipX;
	public Vector2 offset;

	public FFrame(float _x, float _y, float _width, float _height)
	{
		x = _x;
		y = _y;
		width = _width;
		height = _height;
		flipX = false;
		offset = Vector2.zero;
	}
}
