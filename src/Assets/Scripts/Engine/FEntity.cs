/*
 * Holds one slot's state for FEntityEngine. This covers whether it is alive, a creation serial
 * that decides the topmost entity for touches, its logic and transform, its touch tracking, the
 * sprites attached to it and its tweens.
 */
using System.Collections.Generic;
using UnityEngine;

public class FEntity
{
	public class VisualData
	{
		public Transform m_transform;
	}

	public class TouchData
	{
		public bool enabled;
		public Vector2 size;
		/// <summary>
		/// A fingerId of -1 means no finger is tracking this entity.
		/// </summary>
		public int fingerId = -1;
		public bool contactStartedInside;
		public bool isInside;
	}

	public class SpriteRef
	{
		public FSpriteEngine engine;
		public int spriteId;
		public bool inheritAlpha;
	}

	public bool alive;
	public int serial;
	public EntityType type;
	public UiEntityBase logic;
	public float physicalScale = 1f;
	public float alpha = 1f;
	public bool visible = true;
	public VisualData visualData = new VisualData();
	public TouchData touchData = new TouchData();
	public List<SpriteRef> sprites = new List<SpriteRef>();
	public List<FTween> tweens = new List<FTween>();
}
