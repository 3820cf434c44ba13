/*
 * Shows a shop button leading to the in-game gear shop, and moves to the game once a popup has
 * appeared and then closed; exit stops the button's blinking and destroys it.
 */
using UnityEngine;

public class TutorialImageState : State
{
	private GameScene m_scene;
	private MenuButton m_shopButton;
	/// <summary>
	/// Keeps the state from leaving before any popup has appeared.
	/// </summary>
	private bool m_popupSeen;

	public MenuButton ShopButton { get { return m_shopButton; } }

	public override void enter(IStatedObject _parent)
	{
		m_scene = Main.m_gameScene;
		m_popupSeen = false;
		float gs = Main.m_globalSizeScale;
		m_shopButton = new MenuButton(FrameData.get(SpriteFrame.MENU1_SHOP_BUTTON), new Vector2(-Screen.width * 0.5f + 40f * gs, Screen.height * 0.5f - 130f * gs), 0.5f, m_scene.m_uiEntityEngine, m_scene.m_uiSpriteEngine);
		m_shopButton.setVisibility(GearShop.IsShopActive());
	}

	public override void execute()
	{
		m_scene.m_gameCamera.FollowFlyingRabbit();
		if (m_shopButton.isVisible && m_shopButton.wasReleased)
		{
			GearShop.m_selectedCategory = 0;
			m_scene.m_stateMachine.changeState(m_scene.state_inGameGear);
			return;
		}
		if (UiNotifications.popupOnScreen)
		{
			m_popupSeen = true;
		}
		else if (m_popupSeen)
		{
			m_scene.m_stateMachine.changeState(m_scene.state_game);
		}
	}

	public override void exit()
	{
		m_shopButton.Blink(false);
		m_shopButton.destroy();
		FTouchManager.flushTouches();
	}
}
