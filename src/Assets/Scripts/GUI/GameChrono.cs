/*
 * Shows a chrono sprite with a time label centred on it, kept hidden until show is called. While
 * shown, each update rewrites the label from Timer.TimerValue as m:ss. It reuses the same string
 * id, so the text stays attached to the entity.
 */
using UnityEngine;

public class GameChrono : UiEntityBase
{
	private FFontEngine m_fontEngine;
	private int m_textId = -1;
	private bool m_isShown;

	public GameChrono(Vector2 pos, FEntityEngine entityEngine, FSpriteEngine spriteEngine, FFontEngine fontEngine)
	{
		m_entityEngine = entityEngine;
		m_fontEngine = fontEngine;

		m_entityId = m_entityEngine.addEntity(EntityType.UiElement, pos);
		m_entityEngine.initEntityLogic(m_entityId, this);
		m_entityEngine.createEntitySprite(m_entityId, spriteEngine, Vector3.zero, FrameData.get(SpriteFrame.MENU1_CHRONO_RABBIDS_ON));
		// Starts at 0:00. The scale, 0.8 × global scale / 2, matches the one update passes when
		// rewriting.
		m_textId = m_fontEngine.createString(ToolBox.getTimeStringFromSeconds(0f), pos, 0.8f * Main.m_globalSizeScale / 2, FAlign.CENTER, FAlign.CENTER);
		m_entityEngine.addEntitySprite(m_entityId, m_textId, m_fontEngine.m_spriteEngine, true);
		hide();
	}

	public void show()
	{
		m_isShown = true;
		m_entityEngine.setEntityVisibility(m_entityId, true);
	}

	public void hide()
	{
		m_isShown = false;
		m_entityEngine.setEntityVisibility(m_entityId, false);
	}

	public override void update()
	{
		if (m_isShown)
			m_fontEngine.createString(m_textId, ToolBox.getTimeStringFromSeconds(Timer.TimerValue), 0.8f * Main.m_globalSizeScale / 2, FAlign.CENTER, FAlign.CENTER);
	}

	public override void destroy()
	{
		m_fontEngine.removeStringWithAnchor(m_textId);
		m_entityEngine.removeEntity(m_entityId);
	}
}
