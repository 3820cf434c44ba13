/*
 * Holds one pooled sprite's state: frame, positions, rotation, size, scale, colour, draw order,
 * parent and child ids, and tweens. reset reuses the object for a new sprite by reinitialising
 * every field and clearing the existing lists instead of allocating new ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class FSprite
{
	public bool alive;
	public bool visible;
	public FFrame frame;
	public Vector3 globalPos;
	public Vector3 localPos;
	public Vector3 rotation;
	public float width;
	public float height;
	public float scale;
	public Color color;
	public int order;
	public int parentId;
	public List<int> children = new List<int>();
	public List<FTween> tweens = new List<FTween>();

	public void reset(Vector3 pos, FFrame _frame)
	{
		alive = true;
		visible = true;
		frame = _frame;
		// The given pos becomes localPos and globalPos starts at zero; a parentId of -1 means
		// there is no parent.
		globalPos = Vector3.zero;
		localPos = pos;
		rotation = Vector3.zero;
		width = _frame.width;
		height = _frame.height;
		scale = 1f;
		color = Color.white;
		order = 0;
		parentId = -1;
		children.Clear();
		tweens.Clear();
	}
}
