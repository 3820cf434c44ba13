/*
 * Shows a star icon with the stored star count right-aligned 20 scaled units to its left; the
 * count is read once, at construction.
 */
using UnityEngine;

public class StarCounter : UiEntityBase
{
	private FFontEngine m_fontEngine;
	private int m_textId;

	public StarCounter(Vector2 pos, FEntityEngine entityEngine, FSpriteEngine spriteEngine, FFontEngine fontEngine)
	{
		m_entityEngine = entityEngine;
		m_fontEngine = fontEngine;
		m_entityId = entityEngine.addEntity(EntityType.UiElement, pos);
		int starId = entityEngine.createEntitySprite(m_entityId, spriteEngine, Vector3.zero, FrameData.get(SpriteFrame.STAR_BIG));
		spriteEngine.setSpriteScale(starId, 0.5f * Main.m_globalSizeScale);
		m_textId = fontEngine.createString(Options.stat_starCount.ToString(), pos + new Vector2(-20f, 0f) * Main.m_globalSizeScale, 0.5f * Main.m_globalSizeScale, FAlign.RIGHT, FAlign.CENTER);
		entityEngine.addEntitySprite(m_entityId, m_textId, fontEngine.m_spriteEngine, true);
	}

	public override void destroy()
	{
		// The base destroy sets m_entityId to −1, so a second call returns here without touching
		// the engines.
		if (m_entityId < 0)
			return;
		m_fontEngine.removeStringWithAnchor(m_textId);
		base.destroy();
	}
}
