/*
 * Shows the player's coin total, minus a display-only malus, as right-aligned drop-shadow text
 * with a coin icon to its left, plus an optional shop button that opens gear-shop category 2. The
 * constructor picks button or no button before placing the text, because that choice sets
 * m_offsetX, which both text and icon positions depend on. Each update polls Options.s_coins and
 * rebuilds the text when the shown value is stale. It also routes button or controller presses to
 * the gear state of the current scene and counts the malus down once RemoveCoinMalus arms it.
 * move() adds or removes the button and tweens the counter.
 */
using UnityEngine;

public class CoinCounter : UiEntityBase
{
	public FSpriteEngine m_spriteEngine;
	public FFontEngine m_fontEngine;
	public MenuButton m_button;

	Vector2 m_pos;
	float m_scale;

	int m_textSpriteId;
	int m_coinSpriteId;

	public bool IsNoConnectionPopupOpen { get { return m_isNoConnectionPopupOpen; } }
	bool m_isNoConnectionPopupOpen = false;

	int m_coins;

	FSpriteEngine m_shopSpriteEngine;

	/// <summary>
	/// Subtracted from Options.s_coins for display only, so the counter can lag behind the real
	/// total and then tick up to it.
	/// </summary>
	int m_fakeCoinsMalus = 0;
	/// <summary>
	/// Frames left before the malus starts draining; the default -1 never reaches zero, so draining
	/// stays off until RemoveCoinMalus sets it.
	/// </summary>
	int m_fakeCoinsMalusRemovalDelay = -1;
	public int FakeCoinsMalus { get { return m_fakeCoinsMalus; } set { m_fakeCoinsMalus = value; } }

	/// <summary>
	/// Horizontal shift for text and icon: 20 with the shop button, 50 without.
	/// </summary>
	float m_offsetX = 0;
	float m_afterZoomoffsetX;
	float m_afterZoomoffsetY;

	public CoinCounter( Vector2 pos, FEntityEngine entityEngine, FSpriteEngine spriteEngine, FFontEngine fontEngine, float delay, FSpriteEngine p_shopSpriteEngine, int p_fakeCoinsMalus = 0)
	{
		m_spriteEngine = spriteEngine;
		m_entityEngine = entityEngine;
		m_fontEngine = fontEngine;

		m_fakeCoinsMalus = p_fakeCoinsMalus;

		m_scale = 0.5f;

		// calc final position
		m_pos = pos;

		m_shopSpriteEngine = p_shopSpriteEngine;

		// With a controller connected, text, icon and button are nudged left by 5 and the button
		// by 10 on y, presumably to make room for the controller shortcut glyph.
		if (ControllerMapping.isControllerConnected())
		{
			m_afterZoomoffsetY = -10f;
			m_afterZoomoffsetX = -5f;
		}
		else
		{
			m_afterZoomoffsetY = 0;
			m_afterZoomoffsetX = 0f;			
		}

		// create entity
		m_entityId = m_entityEngine.addEntity( EntityType.UiElement, m_pos );

		if (m_entityId >= 0)
		{
			// init entity
			m_entityEngine.initEntityLogic(m_entityId, this);
			m_entityEngine.setEntityPhysicalScale( m_entityId, m_scale * Main.m_globalSizeScale );

			// Must run before the text is created, since it sets m_offsetX; false skips the text
			// update because no text sprite exists yet.
			if (GearShop.IsShopActive())
			{
				createShopButton(false);
			}
			else
			{
				removeShopButton(false);
			}

			// create text sprites
			m_coins = Options.s_coins - m_fakeCoinsMalus;
			string coinText = m_coins.ToString();
			// With no button and no controller the text sits at m_pos.x - 75 + 50 = m_pos.x - 25,
			// right-aligned so it grows leftwards.
			m_textSpriteId = m_fontEngine.createDropShadowString(coinText,
																m_pos + new Vector2( -75.0f + m_offsetX + m_afterZoomoffsetX, 0.0f ),
																1.0f,
																Colors.coinCounterText,
																FAlign.RIGHT,
																FAlign.CENTER);
			
			m_entityEngine.addEntitySprite( m_entityId, m_textSpriteId, m_fontEngine.m_spriteEngine, false);
			// Create a coin symbol
			m_coinSpriteId = m_entityEngine.createEntitySprite( m_entityId, m_spriteEngine, new Vector3(-m_fontEngine.getStringWidth(coinText, 1.0f) - 100f + m_offsetX + m_afterZoomoffsetX, 4), FrameData.get(SpriteFrame.COIN_BIG) );
			// The icon sits 100 units left of the text's left edge: for a 60-wide string with
			// offset 50 that is x = -60 - 100 + 50 = -110.
			m_spriteEngine.setSpriteScale(m_coinSpriteId, 0.8f);
			m_spriteEngine.setSpriteOrder(m_coinSpriteId, 1000);
		}
	}

	void createShopButton(bool p_updateOtherUiElements)
	{
		float buttonScale = 0.8f;

		// The button is a separate entity on the shop sprite engine, so it is moved and destroyed
		// alongside this entity rather than as part of it.
		m_button = new MenuButton(FrameData.get(SpriteFrame.SHOP_MORE_COINS_BUTTON), Vector2.zero, m_scale * buttonScale, m_entityEngine, m_shopSpriteEngine, FAlign.CENTER, FAlign.CENTER, false);
		
		FFrame shortcutFrame = FrameData.get(SpriteFrame.CONTROLLER_BUTTON_Y);
		Vector2 buttonShortcutPosition = new Vector2(m_button.touchSize.x/2 - shortcutFrame.width, -(m_button.touchSize.y/2-shortcutFrame.height/2));
		m_button.addControllerShortCut(shortcutFrame, buttonShortcutPosition);

		m_button.setPosition(m_pos + new Vector2( -18.0f + m_afterZoomoffsetX, 13.0f + m_afterZoomoffsetY) * m_scale * Main.m_globalSizeScale * buttonScale);
		// m_scale (0.5) times 2 cancels out, so the touch area is 480 by 66 times the global size
		// scale.
		m_button.setTouchArea(new Vector2(480f, 66f) * Main.m_globalSizeScale * m_scale * 2);
		if (ControllerMapping.isControllerConnected())
		{
			m_button.setPressedFrame(FrameData.get(SpriteFrame.SHOP_COINS_BUTTON_HIGHLIGHTED));
		}

		m_offsetX = 20;

		// Also called while the counter is live; the text and icon must then be shifted to match
		// the new m_offsetX.
		if (p_updateOtherUiElements)
		{
			updateCount();

			m_fontEngine.m_spriteEngine.setSpritePosition(m_textSpriteId, new Vector2( -75.0f + m_offsetX + m_afterZoomoffsetX, 0.0f ), true);
		}
	}

	void removeShopButton(bool p_updateOtherUiElements)
	{
		if (m_button != null)
		{
			m_button.destroy();
			m_button = null;
		}

		// Removing the button widens the offset from 20 to 50, shifting text and icon 30 units
		// right.
		m_offsetX = 50;

		if (p_updateOtherUiElements)
		{
			updateCount();

			m_fontEngine.m_spriteEngine.setSpritePosition(m_textSpriteId, new Vector2( -75.0f + m_offsetX + m_afterZoomoffsetX, 0.0f ), true);
		}
	}

	void updateCount()
	{
		m_coins = Options.s_coins - m_fakeCoinsMalus;
		string coinText = m_coins.ToString();
		m_fontEngine.updateDropShadowString(m_textSpriteId, coinText, 1.0f, Colors.coinCounterText, FAlign.RIGHT, FAlign.CENTER);
		// The icon is repositioned with each text change because the right-aligned string's width
		// decides where its left edge lands.
		m_spriteEngine.setSpritePosition(m_coinSpriteId, new Vector3(-m_fontEngine.getStringWidth(coinText, 1.0f) - 100f + m_offsetX + m_afterZoomoffsetX, 4), true);
	}

	public void wobble()
	{
		Main.m_soundEngine.playSound(AudioStorage.get(HSound.UI_INVALID_01), 1.0f);

		// fade
		m_entityEngine.removeEntityTweensWithProperty( m_entityId, TweenProperty.scale );
		// A 0.05 s grow to 1.2 followed by a 0.05 s shrink back, delayed 0.05 s so the two tweens
		// run back to back.
		m_entityEngine.addEntityTween( m_entityId, TweenProperty.scale, TweenStyle.in_quad, new Vector2( 1.0f, 0.0f ), new Vector2( 1.2f, 0.0f ), 0.05f, 0.0f );
		m_entityEngine.addEntityTween( m_entityId, TweenProperty.scale, TweenStyle.out_quad, new Vector2( 1.2f, 0.0f ), new Vector2( 1.0f, 0.0f ), 0.05f, 0.05f );
	}

	public void move(Vector2 offset, bool p_enableShopButton)
	{
		// The button is only added while the shop is active; removing it does not check that.
		if (p_enableShopButton && m_button == null && GearShop.IsShopActive())
		{
			createShopButton(true);
		}
		else if (!p_enableShopButton && m_button != null)
		{
			removeShopButton(true);
		}

		m_entityEngine.removeEntityTweensWithProperty( m_entityId, TweenProperty.position );
		// Starting from the current position lets an interrupted move continue smoothly instead of
		// jumping.
		Vector2 start = (Vector2)m_entityEngine.getEntityPosition( m_entityId );
		// The target is always relative to the unchanged home position, so offsets are absolute,
		// not cumulative.
		Vector2 end = m_pos + offset;
		m_entityEngine.addEntityTween( m_entityId, TweenProperty.position, TweenStyle.ease_in_out_back, start, end, 0.2f, 0.0f );

		if (m_button != null)
		{
			m_entityEngine.addEntityTween( m_button.m_entityId, TweenProperty.position, TweenStyle.ease_in_out_back, m_button.originalPosition, m_button.originalPosition + offset, 0.2f, 0.0f );
		}
	}
	
	public override void update()
	{
		if (m_coins != Options.s_coins - m_fakeCoinsMalus)
		{
			updateCount();
		}

		if (m_button != null && m_button.active)
		{
			// Fires on touch release, on Y held while another category is selected, or on the
			// one-shot controller flag.
			if  (m_button.wasReleased ||
				(GearShop.m_selectedCategory != 2 && ControllerMapping.isKeyDown("buttonY")) ||
				ControllerMapping.coinsControllReleased)
			{
				// Presses are ignored entirely while a notification popup is shown.
				if (UiNotifications.popupOnScreen == false)
				{
					m_button.playSound( ControllerMapping.isKeyDown("buttonY") || ControllerMapping.coinsControllReleased );
					// Clearing the flag keeps one controller release from opening the shop again
					// on the next frame.
					ControllerMapping.coinsControllReleased = false;
					ControllerMapping.selectedButton = "m_catButtons[2]";

					if (Main.m_sceneManager.getCurrentScene() == Main.m_menuScene)
					{
						// Category 2 is set before the state change so the gear state opens on it;
						// if already in that state only the tab switches.
						if (Main.m_menuScene.m_stateMachine.getCurrentState() != Main.m_menuScene.state_menuGear)
						{
							GearShop.m_selectedCategory = 2;
							Main.m_menuScene.m_stateMachine.changeState(Main.m_menuScene.state_menuGear);
						}
						else
						{
							GearShop.setActiveCategory(2);
						}
					}
					else if (Main.m_sceneManager.getCurrentScene() == Main.m_gameScene)
					{
						if (Main.m_gameScene.m_stateMachine.getCurrentState() != Main.m_gameScene.state_inGameGear)
						{
							GearShop.m_selectedCategory = 2;
							Main.m_gameScene.m_stateMachine.changeState(Main.m_gameScene.state_inGameGear);
						}
						else
						{
							GearShop.setActiveCategory(2);
						}
					}
				}
			}
		}

		if (m_fakeCoinsMalusRemovalDelay > 0)
		{
			m_fakeCoinsMalusRemovalDelay--;
		}

		// Once the delay has reached zero, every frame removes one malus coin with a sound until
		// it is gone; the next update then sees the changed difference and redraws the text.
		if (m_fakeCoinsMalusRemovalDelay == 0 && m_fakeCoinsMalus > 0)
		{
			m_fakeCoinsMalus--;
			Main.m_soundEngine.playSound(AudioStorage.get(HSound.COLLECT_COIN), 0.4f);
		}
	}

	public void RemoveCoinMalus(int p_delay)
	{
		// With a malus of 5 and a delay of 30, the malus drops on the 30th update and each of the
		// next four.
		m_fakeCoinsMalusRemovalDelay = p_delay;
	}

	public override void destroy()
	{
		// The button owns its own entity, so it has to be destroyed separately.
		if (m_button != null)
		{
			m_button.destroy();
			m_button = null;
		}

		m_entityEngine.removeEntity( m_entityId );
	}
}
