/*
 * Builds a shop card for an upgrade category: a background, an item picture chosen by level, a
 * level label, a row of sub-level pips, and a buy button with a coin icon and price. The
 * constructor creates the pieces with empty text and then calls updateInfo, which also refreshes
 * them later. The buy button is its own entity, so hide, show and destroy handle it separately
 * from the card.
 */
using UnityEngine;

public class MenuUpgradeGadget : UiEntityBase
{
	private const float SCALE = 0.5f;
	private const float TEXT_SCALE = 1f;

	public MenuButton m_button;
	public FSpriteEngine m_spriteEngine;
	public int m_imageId = -1;

	private UpgradeGadgetCategory m_category;
	private FFontEngine m_fontEngine;
	private int m_levelTextId = -1;
	private int m_prizeTextId = -1;
	private int[] m_levelSpriteIds;

	public MenuUpgradeGadget(UpgradeGadgetCategory p_category, Vector2 p_pos, FEntityEngine p_entityEngine, FSpriteEngine p_spriteEngine, FFontEngine p_fontEngine, int p_level, int p_maxLevel, int p_prize, int p_subLevel, int p_maxSubLevel)
	{
		m_category = p_category;
		m_entityEngine = p_entityEngine;
		m_spriteEngine = p_spriteEngine;
		m_fontEngine = p_fontEngine;

		m_entityId = m_entityEngine.addEntity(EntityType.UiElement, p_pos);
		int backgroundId = m_entityEngine.createEntitySprite(m_entityId, m_spriteEngine, Vector3.zero, FrameData.get(SpriteFrame.SHOP_UPGRADE_BACKGROUND));
		m_spriteEngine.setSpriteScale(backgroundId, SCALE * Main.m_globalSizeScale);

		m_imageId = m_entityEngine.createEntitySprite(m_entityId, m_spriteEngine, new Vector3(0f, 40f, 0f) * Main.m_globalSizeScale, FrameData.get(getItemFrame(p_level)));
		m_spriteEngine.setSpriteScale(m_imageId, SCALE * Main.m_globalSizeScale);
		m_spriteEngine.setSpriteOrder(m_imageId, 100);

		// The level text is placed 5 scaled units below the card centre in absolute coordinates,
		// then attached to the card entity.
		m_levelTextId = m_fontEngine.createDropShadowString(string.Empty, p_pos + new Vector2(0f, -5f) * Main.m_globalSizeScale, TEXT_SCALE, Color.white, FAlign.CENTER, FAlign.CENTER);
		m_entityEngine.addEntitySprite(m_entityId, m_levelTextId, m_fontEngine.m_spriteEngine, true);

		// The pip count is fixed here. Later updateInfo calls light pips only across this array,
		// whatever maximum they pass.
		m_levelSpriteIds = new int[p_maxSubLevel];
		for (int i = 0; i < p_maxSubLevel; i++)
		{
			// Centres the row on the card: with 5 pips the x offsets are −28, −14, 0, 14 and 28
			// before global scaling.
			Vector3 offset = new Vector3((i - (p_maxSubLevel - 1) * 0.5f) * 14f, -25f, 0f) * Main.m_globalSizeScale;
			m_levelSpriteIds[i] = m_entityEngine.createEntitySprite(m_entityId, m_spriteEngine, offset, FrameData.get(SpriteFrame.SHOP_UPGRADE_LEVEL_OFF));
			m_spriteEngine.setSpriteScale(m_levelSpriteIds[i], SCALE * Main.m_globalSizeScale);
			m_spriteEngine.setSpriteOrder(m_levelSpriteIds[i], 100);
		}

		m_button = new MenuButton(FrameData.get(SpriteFrame.SHOP_BUY_UPGRADE_BUTTON), p_pos + new Vector2(0f, -60f) * Main.m_globalSizeScale, SCALE, m_entityEngine, m_spriteEngine);
		m_button.setPressedFrame(FrameData.get(SpriteFrame.SHOP_BUY_UPGRADE_BUTTON_CLICKED));
		m_button.addImage(FrameData.get(SpriteFrame.GEAR_SMALL_COIN), new Vector2(-25f, 0f) * Main.m_globalSizeScale, 1f, 100);
		m_prizeTextId = m_button.addShadowText(string.Empty, new Vector2(10f, 0f) * Main.m_globalSizeScale, TEXT_SCALE, m_fontEngine, FAlign.CENTER, FAlign.CENTER, Color.yellow);

		updateInfo(p_level, p_maxLevel, p_prize, p_subLevel, p_maxSubLevel);
	}

	private SpriteFrame getItemFrame(int p_level)
	{
		// The frame is looked up by member name: ARM at level 2 gives SHOP_BAT_2. A SpriteFrame
		// member must exist for every level passed.
		string prefix = (m_category == UpgradeGadgetCategory.ARM) ? "SHOP_BAT_" : "SHOP_JETPACK_";
		return EnumUtils.Str2Enum<SpriteFrame>(prefix + p_level);
	}

	public void updateInfo(int p_level, int p_maxLevel, int p_prize, int p_subLevel, int p_maxSubLevel)
	{
		m_spriteEngine.setSpriteFrame(m_imageId, FrameData.get(getItemFrame(p_level)));
		m_fontEngine.updateDropShadowString(m_levelTextId, Strings.get(StringID.SHOP_UPGRADES_LEVEL) + " " + p_level + "/" + p_maxLevel, TEXT_SCALE, Color.white, FAlign.CENTER, FAlign.CENTER);
		m_fontEngine.updateDropShadowString(m_prizeTextId, p_prize.ToString(), TEXT_SCALE, Color.yellow, FAlign.CENTER, FAlign.CENTER);
		for (int i = 0; i < m_levelSpriteIds.Length; i++)
		{
			// Pips with an index below the sub-level are lit: sub-level 3 of 5 lights the first
			// three.
			m_spriteEngine.setSpriteFrame(m_levelSpriteIds[i], FrameData.get((i < p_subLevel) ? SpriteFrame.SHOP_UPGRADE_LEVEL_ON : SpriteFrame.SHOP_UPGRADE_LEVEL_OFF));
		}
	}

	public void OnPoweredUp()
	{
		float scale = SCALE * Main.m_globalSizeScale;
		// Bounces the item picture from 1.3 times its normal scale back to normal over 0.3
		// seconds; the scale travels in the x component.
		m_spriteEngine.addTweenToSprite(m_imageId, TweenProperty.scale, TweenStyle.out_bounce, new Vector3(scale * 1.3f, 0f, 0f), new Vector3(scale, 0f, 0f), 0.3f, 0f);
	}

	public void hide()
	{
		m_entityEngine.setEntityVisibility(m_entityId, false);
		m_button.setVisibility(false);
	}

	public void show()
	{
		m_entityEngine.setEntityVisibility(m_entityId, true);
		m_button.setVisibility(true);
	}

	public override void destroy()
	{
		m_button.destroy();
		m_button = null;
		m_fontEngine.removeStringWithAnchor(m_levelTextId);
		m_entityEngine.removeEntity(m_entityId);
	}
}
