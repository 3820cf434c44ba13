/*
 * Keeps a fixed pool of entity slots and uses the slot index as the entity id. Each slot pairs a
 * GameObject transform with sprites from one or more sprite engines, optional logic and tweens.
 * Moving, fading, colouring or hiding an entity is passed on to its sprites. update first
 * dispatches the frame's touches and then runs each live entity's logic and tweens. Most methods
 * ignore ids that are dead or out of range.
 */
using UnityEngine;

public class FEntityEngine
{
	public FEntity[] m_entities;
	public Camera m_camera;

	/// <summary>
	/// The counter is static, so serials keep rising across all engine instances; a higher serial
	/// means the entity was created later.
	/// </summary>
	private static int s_serial;

	public FEntityEngine(int maxEntities, Camera camera, int layer)
	{
		m_camera = camera;
		m_entities = new FEntity[maxEntities];
		// Every slot starts as a dead entity, so lookups by index never meet null.
		for (int i = 0; i < maxEntities; i++)
			m_entities[i] = new FEntity();
	}

	private bool isAlive(int id)
	{
		return id >= 0 && id < m_entities.Length && m_entities[id].alive;
	}

	public int addEntity(EntityType type, Vector3 pos)
	{
		// Takes the first dead slot and replaces it with a fresh FEntity, so nothing carries over
		// from the previous occupant. Returns -1 when every slot is alive.
		for (int i = 0; i < m_entities.Length; i++)
		{
			if (!m_entities[i].alive)
			{
				FEntity entity = new FEntity();
				entity.alive = true;
				entity.serial = ++s_serial;
				entity.type = type;
				entity.visualData.m_transform = new GameObject("Entity " + i).transform;
				entity.visualData.m_transform.position = pos;
				m_entities[i] = entity;
				return i;
			}
		}
		FDebug.LogError("FEntityEngine: no free entity");
		return -1;
	}

	public void initEntityLogic(int id, UiEntityBase logic)
	{
		if (isAlive(id))
			m_entities[id].logic = logic;
	}

	public void removeEntity(int id)
	{
		if (!isAlive(id))
			return;
		FEntity entity = m_entities[id];
		// Each sprite is removed from the engine that owns it and the GameObject is destroyed. The
		// dead slot object stays in place until addEntity replaces it.
		entity.alive = false;
		foreach (FEntity.SpriteRef sprite in entity.sprites)
			sprite.engine.removeSprite(sprite.spriteId);
		entity.sprites.Clear();
		entity.tweens.Clear();
		entity.logic = null;
		GameObject.Destroy(entity.visualData.m_transform.gameObject);
	}

	public void addEntitySprite(int id, int spriteId, FSpriteEngine engine, bool inheritAlpha)
	{
		if (!isAlive(id) || spriteId < 0)
			return;
		// Stores the sprite's current world position as an offset from the entity and the entity
		// position as its global position. For example, a sprite at (10,5) on an entity at (4,1)
		// gets offset (6,4).
		Vector3 world = engine.getSpritePosition(spriteId);
		Vector3 entityPos = getEntityPosition(id);
		engine.setSpritePosition(spriteId, world - entityPos, false);
		engine.setSpriteGlobalPosition(spriteId, entityPos);
		FEntity.SpriteRef sprite = new FEntity.SpriteRef();
		sprite.engine = engine;
		sprite.spriteId = spriteId;
		sprite.inheritAlpha = inheritAlpha;
		m_entities[id].sprites.Add(sprite);
	}

	public int createEntitySprite(int id, FSpriteEngine engine, Vector3 localPos, FFrame frame)
	{
		if (!isAlive(id))
			return -1;
		// Creates the sprite at its world position so that addEntitySprite turns it back into
		// localPos as the offset.
		int spriteId = engine.addSprite(getEntityPosition(id) + localPos, frame);
		addEntitySprite(id, spriteId, engine, true);
		return spriteId;
	}

	public Vector3 getEntityPosition(int id)
	{
		return m_entities[id].visualData.m_transform.position;
	}

	public void setEntityPosition(int id, Vector3 pos)
	{
		if (!isAlive(id))
			return;
		FEntity entity = m_entities[id];
		entity.visualData.m_transform.position = pos;
		// Each sprite gets the new position as its global position and keeps its offset.
		foreach (FEntity.SpriteRef sprite in entity.sprites)
			sprite.engine.setSpriteGlobalPosition(sprite.spriteId, pos);
	}

	public void setEntityRotation(int id, Vector3 rotation)
	{
		if (isAlive(id))
			m_entities[id].visualData.m_transform.rotation = Quaternion.Euler(rotation);
	}

	public void setEntityPhysicalScale(int id, float scale)
	{
		if (!isAlive(id))
			return;
		// The scale is kept because scale tweens multiply by it.
		m_entities[id].physicalScale = scale;
		m_entities[id].visualData.m_transform.localScale = new Vector3(scale, scale, scale);
	}

	public void setEntityAlpha(int id, float alpha)
	{
		if (!isAlive(id))
			return;
		m_entities[id].alpha = alpha;
		// Only sprites attached with inheritAlpha follow the entity's alpha.
		foreach (FEntity.SpriteRef sprite in m_entities[id].sprites)
			if (sprite.inheritAlpha)
				sprite.engine.setSpriteAlpha(sprite.spriteId, alpha);
	}

	public void setEntityColor(int id, Color color)
	{
		if (!isAlive(id))
			return;
		foreach (FEntity.SpriteRef sprite in m_entities[id].sprites)
			sprite.engine.setSpriteColor(sprite.spriteId, color);
	}

	public void setEntityVisibility(int id, bool visible)
	{
		if (!isAlive(id))
			return;
		m_entities[id].visible = visible;
		foreach (FEntity.SpriteRef sprite in m_entities[id].sprites)
			sprite.engine.setSpriteVisibility(sprite.spriteId, visible, true);
	}

	public void addEntityTween(int id, TweenProperty property, TweenStyle style, Vector3 from, Vector3 to, float duration, float delay)
	{
		if (isAlive(id))
			m_entities[id].tweens.Add(new FTween(property, style, from, to, duration, delay));
	}

	public void removeEntityTweens(int id)
	{
		if (isAlive(id))
			m_entities[id].tweens.Clear();
	}

	public void removeEntityTweensWithProperty(int id, TweenProperty property)
	{
		if (isAlive(id))
			m_entities[id].tweens.RemoveAll(t => t.property == property);
	}

	public void update()
	{
		float time = Time.time;
		// Touches are copied first, so a handler that changes FTouchManager.m_touches does not
		// disturb this loop.
		foreach (Touch touch in FTouchManager.m_touches.ToArray())
			dispatchTouch(touch);
		for (int i = 0; i < m_entities.Length; i++)
		{
			FEntity entity = m_entities[i];
			if (entity.alive && entity.logic != null)
				entity.logic.update();
			// Aliveness is checked again because logic.update may have removed this entity.
			if (entity.alive && entity.tweens.Count > 0)
				FTween.advance(entity.tweens, time, i, applyTween);
		}
	}

	private void applyTween(int id, TweenProperty property, Vector3 value)
	{
		switch (property)
		{
			case TweenProperty.position:
				setEntityPosition(id, value);
				break;
			case TweenProperty.alpha:
				setEntityAlpha(id, value.x);
				break;
			case TweenProperty.rgb:
				// The rgb tween keeps the entity's current alpha.
				setEntityColor(id, new Color(value.x, value.y, value.z, m_entities[id].alpha));
				break;
			case TweenProperty.scale:
			case TweenProperty.child_scale:
			case TweenProperty.child_and_local_scale:
				// All three scale properties use only value.x times physicalScale; for example, a
				// tween value of 0.5 with physicalScale 2 gives a local scale of 1.
				m_entities[id].visualData.m_transform.localScale = new Vector3(value.x, value.x, value.x) * m_entities[id].physicalScale;
				break;
			default:
				// Any other property is applied as an Euler rotation.
				setEntityRotation(id, value);
				break;
		}
	}

	public bool isInsideTouchArea(int id, Vector2 screenPos)
	{
		FEntity entity = m_entities[id];
		// Projects the screen point at a depth of minus the camera's z, then tests it against a
		// box of touchData.size centred on the entity, edges included. Rotation and scale do not
		// affect the box.
		Vector3 p = m_camera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, -m_camera.transform.position.z));
		Vector3 center = entity.visualData.m_transform.position;
		Vector2 half = entity.touchData.size * 0.5f;
		return Mathf.Abs(p.x - center.x) <= half.x && Mathf.Abs(p.y - center.y) <= half.y;
	}

	private void dispatchTouch(Touch t)
	{
		if (t.phase == TouchPhase.Began)
		{
			// On Began, the entity chosen is the one with the highest serial among those that are
			// live, visible, touch-enabled and have logic, whose finger is free or is this one,
			// and whose box holds the point. Only that entity receives press.
			int top = -1;
			for (int i = 0; i < m_entities.Length; i++)
			{
				FEntity entity = m_entities[i];
				if (entity.alive && entity.visible && entity.logic != null && entity.touchData.enabled && (entity.touchData.fingerId < 0 || entity.touchData.fingerId == t.fingerId)
					&& (top < 0 || entity.serial > m_entities[top].serial) && isInsideTouchArea(i, t.position))
					top = i;
			}
			if (top < 0)
				return;
			FEntity.TouchData touch = m_entities[top].touchData;
			touch.fingerId = t.fingerId;
			touch.contactStartedInside = true;
			touch.isInside = true;
			m_entities[top].logic.handleTouch(TouchEventType.press, true, t.fingerId);
			return;
		}
		// Other phases go to every live entity with logic that is tracking this finger.
		for (int i = 0; i < m_entities.Length; i++)
		{
			FEntity entity = m_entities[i];
			FEntity.TouchData touch = entity.touchData;
			if (!entity.alive || entity.logic == null || touch.fingerId != t.fingerId)
				continue;
			bool inside = isInsideTouchArea(i, t.position);
			if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
			{
				// Tracking is cleared before the handler runs. The handler receives release if the
				// finger lifts inside the box and releaseOutside otherwise.
				bool started = touch.contactStartedInside;
				touch.fingerId = -1;
				touch.contactStartedInside = false;
				touch.isInside = false;
				if (started)
					entity.logic.handleTouch(inside ? TouchEventType.release : TouchEventType.releaseOutside, inside, t.fingerId);
			}
			else if (inside != touch.isInside)
			{
				touch.isInside = inside;
				entity.logic.handleTouch(inside ? TouchEventType.rollIn : TouchEventType.rollOut, inside, t.fingerId);
			}
		}
	}

	public void destroy()
	{
		// removeEntity skips dead slots, so only live entities are torn down.
		for (int i = 0; i < m_entities.Length; i++)
			removeEntity(i);
	}
}
