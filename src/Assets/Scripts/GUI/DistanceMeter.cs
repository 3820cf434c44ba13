/*
 * Shows the distance travelled in the game scene as a seven-digit counter on a panel sprite with a
 * "DISTANCE" label and an arm sprite. The entity starts 200 units above m_pos, so animateIn is
 * needed to slide it into view, and animateOut sends it back up. animateSideways moves the home
 * position itself, so later in and out tweens use the shifted spot. update rewrites the number
 * each frame.
 */
using UnityEngine;

public class DistanceMeter : UiEntityBase
{
	public FSpriteEngine m_spriteEngine;
	public FFontEngine m_fontEngine;
	Vector2 m_pos;
	float m_scale;
	int textFieldId;
	bool animatingOut = false;
	
	public DistanceMeter( Vector2 pos, FEntityEngine entityEngine, FSpriteEngine spriteEngine, FFontEngine fontEngine)
	{
		m_spriteEngine = spriteEngine;
		m_entityEngine = entityEngine;
		m_fontEngine = fontEngine;

		// calc scale
		m_scale = 0.6f;
		// Applied only after the sprites are added and the entity is moved off-screen.
		float entityScale = m_scale * Main.m_globalSizeScale;

		// calc final position
		m_pos = pos;

		// create entity
		m_entityId = m_entityEngine.addEntity( EntityType.UiElement, m_pos );
		
		if(m_entityId >= 0)
		{
			// init entity
			m_entityEngine.initEntityLogic(m_entityId, this);

			// create label sprite
			FFrame meterFrame = FrameData.get(SpriteFrame.DISTANCE_METER);
			m_entityEngine.createEntitySprite( m_entityId, m_spriteEngine, Vector3.zero, meterFrame );


			int textSpriteId;
			textSpriteId = m_fontEngine.createString("Distance".ToUpper(), m_pos + new Vector2(-80f, 25), 0.45f, FAlign.LEFT, FAlign.CENTER );
			m_entityEngine.addEntitySprite( m_entityId, textSpriteId, m_fontEngine.m_spriteEngine, true);
			m_fontEngine.setStringColor(textSpriteId, ToolBox.getDoubleColor(255, 160, 2, 255));
			
			textFieldId = m_fontEngine.createString("", m_pos + meterFrame.offset, 0.85f, FAlign.LEFT, FAlign.CENTER);
			m_entityEngine.addEntitySprite( m_entityId, textFieldId, m_fontEngine.m_spriteEngine, true);
			m_fontEngine.setStringColor(textFieldId, Colors.highscoreDisplayText);
			
			//Add arms
			FFrame armOne = FrameData.get(SpriteFrame.MENU_SCREEN_ARM_1);
			// Turned 90° and drawn behind the panel with order -20.
			int armSpriteId = m_entityEngine.createEntitySprite( m_entityId, m_spriteEngine, new Vector2(0, 55), armOne );
			m_spriteEngine.rotateSprite(armSpriteId, new Vector3(0,0,90));
			m_spriteEngine.setSpriteOrder(armSpriteId, -20);
			m_spriteEngine.setSpriteScale( armSpriteId, 0.8f );
			
			animatingOut = false;
			m_entityEngine.setEntityPosition(m_entityId, m_pos + new Vector2(0f, 200f));
			m_entityEngine.setEntityPhysicalScale( m_entityId, entityScale );
		}
		// The record add-on methods only flip this flag; recordSpriteId1 and recordSpriteId2 are
		// never set here.
		hasRecordAddOn = false;
	}
	
	public bool hasRecordAddOn;
	int recordSpriteId1;
	int recordSpriteId2;

	public void createRecordAddOn()
	{
		if(!hasRecordAddOn)
		{
			hasRecordAddOn = true;
		}
	}

	public void removeRecordAddOn()
	{
		if(hasRecordAddOn)
		{
			hasRecordAddOn = false;
		}
	}
	
	public void animateSideways(int dir)
	{
		// dir gives the direction and how many 50-unit steps to move; m_pos is updated so the
		// shift persists.
		Vector2 offset = new Vector2(50, 0) * dir * Main.m_globalSizeScale;
		Vector2 start = m_pos;
		Vector2 end = m_pos + offset;
		m_pos += offset;
		// A move to the right waits 0.2 s before starting; a move to the left starts at once.
		m_entityEngine.addEntityTween( m_entityId, TweenProperty.position, TweenStyle.in_out_cubic, start, end, 0.125f, dir > 0 ? 0.2f : 0f);
	}
	
	public void animateIn()
	{
		// Only an outgoing tween is cancelled, so a call during slide-in adds a second tween on
		// top of the first.
		if(animatingOut)
		{
			m_entityEngine.removeEntityTweens(m_entityId);
		}
		animatingOut = false;

		// Starts 100 scaled units above home, closer than the 200 used when off-screen.
		Vector2 start = m_pos + new Vector2(0f, 100f) * Main.m_globalSizeScale;
		Vector2 end = m_pos;
		m_entityEngine.addEntityTween( m_entityId, TweenProperty.position, TweenStyle.in_out_cubic, start, end, 0.25f, 0f);
	}

	public void animateOut()
	{
		m_entityEngine.removeEntityTweens(m_entityId);

		Vector2 start = m_pos;
		Vector2 end = m_pos + new Vector2(0f, 200f) * Main.m_globalSizeScale;
		m_entityEngine.addEntityTween( m_entityId, TweenProperty.position, TweenStyle.in_quad, start, end, 0.25f, 0f);

		animatingOut = true;
	}
	
	public override void update()
	{
		if (textFieldId >= 0)
		{
			float oldSpacing = m_fontEngine.m_charSpacingScale;
			// The spacing is set only for this string and restored so other strings on the shared
			// font engine keep theirs.
			m_fontEngine.m_charSpacingScale = 1.2f;
			// Rounds up and zero-pads to seven digits: 1234.2 becomes 1235 and shows as "0001235".
			m_fontEngine.createString(textFieldId, string.Format("{0:0000000}", (int)Mathf.Ceil(Main.m_gameScene.m_travelledDistance)), 0.9f, FAlign.LEFT, FAlign.CENTER );
			m_fontEngine.m_charSpacingScale = oldSpacing;
		}
	}
}
