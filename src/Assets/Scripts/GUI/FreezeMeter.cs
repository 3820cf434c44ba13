/*
 * Shows the flying rabbid's temperature as white text "T: " followed by the temperature times 100,
 * truncated to an int. The constructor creates an entity with an empty string, and each update
 * reads m_gameScene's m_flyingRabbid and either rewrites the text or hides it when the temperature
 * is exactly zero.
 */
using UnityEngine;

public class FreezeMeter : UiEntityBase
{
	public FSpriteEngine m_spriteEngine;
	public FFontEngine m_fontEngine;
	Vector2 m_pos;
	float m_scale;
	int textSpriteId;
	GameScene m_scene;
	
	public FreezeMeter( Vector2 pos, FEntityEngine entityEngine, FSpriteEngine spriteEngine, FFontEngine fontEngine)
	{
		m_scene = Main.m_gameScene;
		m_spriteEngine = spriteEngine;
		m_entityEngine = entityEngine;
		m_fontEngine = fontEngine;
		
		// calc scale
		m_scale = 0.5f;
		float entityScale = m_scale * Main.m_globalSizeScale;
		
		// calc final position
		m_pos = pos;
		
		// create entity
		m_entityId = m_entityEngine.addEntity( EntityType.UiElement, m_pos );
		
		if(m_entityId >= 0)
		{
			// init entity
			m_entityEngine.initEntityLogic(m_entityId, this);
			
			textSpriteId = m_fontEngine.createString("", m_pos, 1f, FAlign.LEFT, FAlign.CENTER );
			m_entityEngine.addEntitySprite( m_entityId, textSpriteId, m_fontEngine.m_spriteEngine, true);
			m_fontEngine.setStringColor(textSpriteId, Color.white);
			
			m_entityEngine.setEntityPosition(m_entityId, m_pos);
			m_entityEngine.setEntityPhysicalScale( m_entityId, entityScale );
		}
	}

	public override void update()
	{
		// Read through the game scene captured in the constructor.
		float temperature = m_scene.m_flyingRabbid.m_temperature;

		if(textSpriteId >= 0)
		{
			if(temperature != 0)
			{
				// The int cast drops the fraction: 0.456 shows as "T: 45", and -0.456 as "T: -45".
				m_fontEngine.createString(textSpriteId, "T: " + ((int)(temperature * 100f)), 1f, FAlign.CENTER, FAlign.CENTER );
			}
			else
			{
				// Only an exact zero hides the text; any other value rewrites it.
				m_fontEngine.m_spriteEngine.setSpriteVisibility(textSpriteId, false, true);
			}
		}
	}
}
