/*
 * A mission-summary star that starts in its off frame and switches on once, after a requested
 * delay.
 */
using UnityEngine;

public class RabbidStar : UiEntityBase
{
	private int m_number;
	private int m_spriteId;
	private FSpriteEngine m_spriteEngine;
	/// <summary>
	/// −1 means no switch-on has been requested.
	/// </summary>
	private float m_onTime = -1f;
	private bool m_isOn;

	public RabbidStar(int p_number, Vector2 p_pos)
	{
		m_number = p_number;
		m_entityEngine = Main.m_gameScene.m_uiEntityEngine;
		m_spriteEngine = Main.m_gameScene.m_uiSpriteEngine;

		m_entityId = m_entityEngine.addEntity(EntityType.UiElement, p_pos);
		m_entityEngine.initEntityLogic(m_entityId, this);
		m_spriteId = m_entityEngine.createEntitySprite(m_entityId, m_spriteEngine, Vector3.zero, FrameData.get(SpriteFrame.MENU1_MISSION_COMPLETE_RABBID_STAR_OFF));
		m_spriteEngine.setSpriteScale(m_spriteId, 0.5f * Main.m_globalSizeScale);
	}

	/// <summary>
	/// Calling again before the star lights reschedules it; after it lights, further requests have
	/// no effect.
	/// </summary>
	public void requestForOn(float p_delay)
	{
		m_onTime = Time.time + p_delay;
	}

	public override void update()
	{
		// Fires at most once: swaps to the on frame, plays the coin sound, and tells the summary
		// state which star lit.
		if (!m_isOn && m_onTime >= 0f && Time.time >= m_onTime)
		{
			m_isOn = true;
			m_spriteEngine.setSpriteFrame(m_spriteId, FrameData.get(SpriteFrame.MENU1_MISSION_COMPLETE_RABBID_STAR_ON));
			Main.m_soundEngine.playSound(AudioStorage.get(HSound.COLLECT_COIN), 1f);
			((SummaryState)Main.m_gameScene.state_summary).OnRabbidStarHighlighted(m_number);
		}
	}
}
