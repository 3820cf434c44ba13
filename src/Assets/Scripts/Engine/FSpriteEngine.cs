/*
 * Manages a fixed-size pool of FSprite records addressed by array index, with parent and child
 * links, per-sprite tweens and visual properties. A sprite's world position is globalPos plus
 * localPos, where globalPos holds the parent's world position. setSpriteGlobalPosition pushes each
 * parent's new world position down to its children recursively. Color, alpha, visibility and order
 * also cascade to children, while scale, rotation, dimensions and frame apply to one sprite only.
 * update must be called each frame to step tweens with Time.time and write their values back
 * through the setters.
 */
using UnityEngine;

public class FSpriteEngine
{
	public FSprite[] m_sprites;
	public Material m_material;
	public Camera m_camera;
	public Vector3 m_offset;

	public FSpriteEngine(Material material, Camera camera, int layer, int maxSprites, float textureWidth, float textureHeight, bool isWorldSpace, bool isDynamic, Shader shader)
		: this(material, camera, layer, maxSprites, textureWidth, textureHeight, isWorldSpace, isDynamic)
	{
	}

	public FSpriteEngine(Material material, Camera camera, int layer, int maxSprites, float textureWidth, float textureHeight, bool isWorldSpace, bool isDynamic, Vector3 offset)
		: this(material, camera, layer, maxSprites, textureWidth, textureHeight, isWorldSpace, isDynamic)
	{
		m_offset = offset;
	}

	public FSpriteEngine(Material material, Camera camera, int layer, int maxSprites, float textureWidth, float textureHeight, bool isWorldSpace, bool isDynamic)
	{
		m_material = material;
		m_camera = camera;
		// Every slot gets its FSprite up front, so addSprite only reuses objects and never
		// allocates, and maxSprites fixes the capacity.
		m_sprites = new FSprite[maxSprites];
		for (int i = 0; i < maxSprites; i++)
			m_sprites[i] = new FSprite();
	}

	public int getMaxSprites()
	{
		return m_sprites.Length;
	}

	private bool isAlive(int id)
	{
		return id >= 0 && id < m_sprites.Length && m_sprites[id].alive;
	}

	/// <summary>
	/// Takes the first dead slot, so ids of removed sprites are handed out again. Logs an error and
	/// returns -1 when all slots are alive.
	/// </summary>
	public int addSprite(Vector3 pos, FFrame frame)
	{
		for (int i = 0; i < m_sprites.Length; i++)
		{
			if (!m_sprites[i].alive)
			{
				m_sprites[i].reset(pos, frame);
				return i;
			}
		}
		FDebug.LogError("FSpriteEngine: no free sprite");
		return -1;
	}

	public void attachSprite(int id, int parentId)
	{
		if (!isAlive(id) || !isAlive(parentId))
			return;
		FSprite sprite = m_sprites[id];
		// Example: a sprite at world (15,5) attached to a parent at (10,0) gets globalPos (10,0)
		// and localPos (5,5), so its on-screen position does not jump.
		Vector3 world = sprite.globalPos + sprite.localPos;
		// Unlinking from the old parent first keeps a sprite listed under at most one parent.
		if (isAlive(sprite.parentId))
			m_sprites[sprite.parentId].children.Remove(id);
		sprite.parentId = parentId;
		sprite.globalPos = getSpritePosition(parentId);
		sprite.localPos = world - sprite.globalPos;
		m_sprites[parentId].children.Add(id);
	}

	public void removeSprite(int id)
	{
		if (!isAlive(id))
			return;
		FSprite sprite = m_sprites[id];
		// Marked dead before the recursion, so the children skip unlinking from this parent, and
		// its list is cleared afterwards in one step.
		sprite.alive = false;
		foreach (int child in sprite.children.ToArray())
			removeSprite(child);
		if (isAlive(sprite.parentId))
			m_sprites[sprite.parentId].children.Remove(id);
		sprite.children.Clear();
		sprite.tweens.Clear();
	}

	public void setSpritePosition(int id, Vector3 pos, bool withChildren = true)
	{
		if (!isAlive(id))
			return;
		// pos is relative to the parent's position. With withChildren false, the children keep
		// their old globalPos until something propagates again.
		m_sprites[id].localPos = pos;
		if (withChildren)
			setSpriteGlobalPosition(id, m_sprites[id].globalPos);
	}

	public void setSpriteGlobalPosition(int id, Vector3 globalPos)
	{
		if (!isAlive(id))
			return;
		m_sprites[id].globalPos = globalPos;
		// Each child receives this sprite's full world position as its new globalPos, and the
		// recursion carries it down every level.
		foreach (int child in m_sprites[id].children)
			setSpriteGlobalPosition(child, getSpritePosition(id));
	}

	public Vector3 getSpritePosition(int id)
	{
		// Unlike the setters, this does no alive or range check, so an out-of-range id throws.
		return m_sprites[id].globalPos + m_sprites[id].localPos;
	}

	public void setSpriteDimensions(int id, float width, float height)
	{
		if (isAlive(id))
		{
			m_sprites[id].width = width;
			m_sprites[id].height = height;
		}
	}

	public void setSpriteScale(int id, float scale)
	{
		if (isAlive(id))
			m_sprites[id].scale = scale;
	}

	public void rotateSprite(int id, Vector3 rotation)
	{
		if (isAlive(id))
			m_sprites[id].rotation = rotation;
	}

	public void setSpriteColor(int id, Color color)
	{
		if (!isAlive(id))
			return;
		m_sprites[id].color = color;
		foreach (int child in m_sprites[id].children)
			setSpriteColor(child, color);
	}

	public void setSpriteAlpha(int id, float alpha)
	{
		if (!isAlive(id))
			return;
		// Only alpha changes, so children keep their own RGB.
		m_sprites[id].color.a = alpha;
		foreach (int child in m_sprites[id].children)
			setSpriteAlpha(child, alpha);
	}

	public void setSpriteVisibility(int id, bool visible, bool withChildren = true)
	{
		if (!isAlive(id))
			return;
		m_sprites[id].visible = visible;
		if (withChildren)
			foreach (int child in m_sprites[id].children)
				setSpriteVisibility(child, visible, true);
	}

	public void setSpriteOrder(int id, int order, bool withChildren = true)
	{
		if (!isAlive(id))
			return;
		m_sprites[id].order = order;
		if (withChildren)
			foreach (int child in m_sprites[id].children)
				setSpriteOrder(child, order, true);
	}

	public void setSpriteFrame(int id, FFrame frame)
	{
		if (isAlive(id))
			m_sprites[id].frame = frame;
	}

	public void addTweenToSprite(int id, TweenProperty property, TweenStyle style, Vector3 from, Vector3 to, float duration, float delay)
	{
		if (isAlive(id))
			m_sprites[id].tweens.Add(new FTween(property, style, from, to, duration, delay));
	}

	public void update()
	{
		// Tweens are timed against Time.time, so they follow Unity's scaled game clock.
		float time = Time.time;
		for (int i = 0; i < m_sprites.Length; i++)
		{
			FSprite sprite = m_sprites[i];
			if (sprite.alive && sprite.tweens.Count > 0)
				FTween.advance(sprite.tweens, time, i, applyTween);
		}
	}

	/// <summary>
	/// Routes a tween value to a setter. Position uses the full vector, while alpha and every scale
	/// variant use only value.x. rgb keeps the sprite's current alpha, and any other property is
	/// treated as a rotation.
	/// </summary>
	private void applyTween(int id, TweenProperty property, Vector3 value)
	{
		switch (property)
		{
			case TweenProperty.position:
				setSpritePosition(id, value, true);
				break;
			case TweenProperty.alpha:
				setSpriteAlpha(id, value.x);
				break;
			case TweenProperty.rgb:
				setSpriteColor(id, new Color(value.x, value.y, value.z, m_sprites[id].color.a));
				break;
			case TweenProperty.scale:
			case TweenProperty.child_scale:
			case TweenProperty.child_and_local_scale:
				setSpriteScale(id, value.x);
				break;
			default:
				rotateSprite(id, value);
				break;
		}
	}

	public GameObject cloneAsGameObject()
	{
		GameObject go = new GameObject("FSpriteEngine clone");
		// Returns a new empty GameObject placed at m_offset. No sprites are copied into it.
		go.transform.position = m_offset;
		return go;
	}

	public void clear()
	{
		for (int i = 0; i < m_sprites.Length; i++)
		{
			// Slots are only flagged dead and unlinked; their other fields stay until addSprite
			// resets them.
			m_sprites[i].alive = false;
			m_sprites[i].children.Clear();
			m_sprites[i].tweens.Clear();
		}
	}

	public void destroy()
	{
		clear();
		m_material = null;
	}
}
