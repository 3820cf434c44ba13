/*
 * Creates a UI entity with one sprite and a touch area sized from its frame, and lets callers
 * attach text strings that become part of that entity. Text ids and the font engines that own them
 * are kept in parallel lists, so destroy can release each string through its own engine before
 * removing the entity.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImageButton : UiEntityBase
{
	public FSpriteEngine m_spriteEngine;
	public int spriteId = -1;
	public float m_scale;
	public bool active = true;
	public Vector2 originalPosition;

	protected FFrame m_frame;
	protected List<int> m_textIds = new List<int>();
	protected List<FFontEngine> m_textEngines = new List<FFontEngine>();

	public ImageButton(FFrame frame, Vector2 pos, float scale, FEntityEngine entityEngine, FSpriteEngine spriteEngine, FAlign hAlign, FAlign vAlign, bool disableSound)
	{
		m_entityEngine = entityEngine;
		m_spriteEngine = spriteEngine;
		m_scale = scale;
		m_frame = frame;
		originalPosition = pos;

		m_entityId = m_entityEngine.addEntity(EntityType.UiElement, pos);
		// If the entity engine returns a negative id, no sprite or touch area is created. Touch
		// size is frame × scale × global scale: a 100×50 frame at scale 0.5 and global scale 2
		// gives 100×50.
		if (m_entityId >= 0)
		{
			m_entityEngine.initEntityLogic(m_entityId, this);
			spriteId = m_entityEngine.createEntitySprite(m_entityId, m_spriteEngine, Vector3.zero, frame);
			m_spriteEngine.setSpriteScale(spriteId, m_scale * Main.m_globalSizeScale);
			setTouchArea(new Vector2(frame.width, frame.height) * m_scale * Main.m_globalSizeScale);
		}
	}

	public ImageButton(FFrame frame, Vector2 pos, float scale, FEntityEngine entityEngine, FSpriteEngine spriteEngine)
		: this(frame, pos, scale, entityEngine, spriteEngine, FAlign.CENTER, FAlign.CENTER, false)
	{
	}

	public Vector2 touchSize
	{
		get { return m_entityEngine.m_entities[m_entityId].touchData.size; }
	}

	public void setTouchArea(Vector2 size)
	{
		FEntity.TouchData touchData = m_entityEngine.m_entities[m_entityId].touchData;
		touchData.size = size;
		touchData.enabled = true;
	}

	public void scaleTouchAreaBy(float factor)
	{
		// Scales the current area, so calls compound: 100×50 × 1.2 gives 120×60, and a second call
		// gives 144×72.
		setTouchArea(touchSize * factor);
	}

	public int addText(string text, Vector2 offset, float scale, FFontEngine fontEngine)
	{
		int textId = fontEngine.createString(text, originalPosition + offset, scale, FAlign.CENTER, FAlign.CENTER);
		registerText(textId, fontEngine, offset);
		return textId;
	}

	protected void registerText(int textId, FFontEngine fontEngine, Vector2 offset)
	{
		// A negative text id is ignored and nothing is attached.
		if (textId < 0)
			return;
		m_entityEngine.addEntitySprite(m_entityId, textId, fontEngine.m_spriteEngine, true);
		fontEngine.m_spriteEngine.setSpritePosition(textId, offset, true);
		m_textIds.Add(textId);
		m_textEngines.Add(fontEngine);
	}

	public override void destroy()
	{
		for (int i = 0; i < m_textIds.Count; i++)
			m_textEngines[i].removeStringWithAnchor(m_textIds[i]);
		m_textIds.Clear();
		m_textEngines.Clear();
		m_entityEngine.removeEntity(m_entityId);
	}
}
