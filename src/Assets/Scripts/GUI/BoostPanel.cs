/*
 * Builds a small purchase panel of two consumable item buttons and a buy button, all created
 * hidden with the first item selected. Each item button shows its price from the game data bank
 * and uses its selected frame as the pressed frame, so highlighting it marks the selection. update
 * turns a released item button into the new selection. Reacting to the buy button is left to
 * callers through BuyButton and SelectedItem.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoostPanel
{
	private Dictionary<ConsumableItemId, MenuButton> m_menuButtons = new Dictionary<ConsumableItemId, MenuButton>();
	private MenuButton m_buyButton;
	private ConsumableItemId m_selectedItem = ConsumableItemId.BOOST_ROCKET1;
	private bool m_isShown;

	public bool IsShown { get { return m_isShown; } }
	public Dictionary<ConsumableItemId, MenuButton> MenuButtons { get { return m_menuButtons; } }
	public MenuButton BuyButton { get { return m_buyButton; } }
	public ConsumableItemId SelectedItem { get { return m_selectedItem; } }

	public BoostPanel(FEntityEngine entityEngine, FSpriteEngine spriteEngine, FFontEngine fontEngine)
	{
		float gs = Main.m_globalSizeScale;
		// Items sit 50 units either side of centre and 20 up, scaled by the global size scale;
		// with scale 2 the rocket sits at (-100, 40).
		addItem(ConsumableItemId.BOOST_ROCKET1, SpriteFrame.IGS_ITEM_BOOST_ROCKET1, SpriteFrame.IGS_ITEM_BOOST_ROCKET1_SELECTED, new Vector2(-50f * gs, 20f * gs), entityEngine, spriteEngine, fontEngine);
		addItem(ConsumableItemId.BLACK_HOLE, SpriteFrame.IGS_ITEM_BLACK_HOLE, SpriteFrame.IGS_ITEM_BLACK_HOLE_SELECTED, new Vector2(50f * gs, 20f * gs), entityEngine, spriteEngine, fontEngine);

		m_buyButton = new MenuButton(FrameData.get(SpriteFrame.IGS_BUY_BUTTON), new Vector2(0f, -40f * gs), 0.5f, entityEngine, spriteEngine);
		m_buyButton.addText(Strings.get(StringID.P_BUY), Vector2.zero, 0.5f * gs, fontEngine);

		// The default item is highlighted before hiding, so the panel is already consistent when
		// show is first called.
		SelectItem(m_selectedItem);
		hide();
	}

	private void addItem(ConsumableItemId p_item, SpriteFrame p_frame, SpriteFrame p_selectedFrame, Vector2 p_pos, FEntityEngine entityEngine, FSpriteEngine spriteEngine, FFontEngine fontEngine)
	{
		MenuButton button = new MenuButton(FrameData.get(p_frame), p_pos, 0.5f, entityEngine, spriteEngine);
		button.setPressedFrame(FrameData.get(p_selectedFrame));
		int prize = GameDataBank.Instance.ConsumableItemsConfiguration.GetConsumableItemConf(p_item).Prize;
		button.addText(prize.ToString(), new Vector2(0f, -25f * Main.m_globalSizeScale), 0.5f * Main.m_globalSizeScale, fontEngine);
		// Dictionary.Add throws on a duplicate key, so each item id can be added only once.
		m_menuButtons.Add(p_item, button);
	}

	public void SelectItem(ConsumableItemId p_item)
	{
		m_selectedItem = p_item;
		foreach (KeyValuePair<ConsumableItemId, MenuButton> item in m_menuButtons)
		{
			// Highlighting is exclusive: every other button is reset, so only the chosen item
			// shows its selected frame.
			item.Value.setHighlightedBackground(item.Key == p_item);
		}
	}

	public void show()
	{
		m_isShown = true;
		setVisibility(true);
	}

	public void hide()
	{
		m_isShown = false;
		setVisibility(false);
	}

	private void setVisibility(bool p_visible)
	{
		foreach (MenuButton button in m_menuButtons.Values)
		{
			button.setVisibility(p_visible);
		}
		m_buyButton.setVisibility(p_visible);
	}

	public void update()
	{
		// If several item buttons report a release in the same frame, the last one enumerated
		// becomes the selection.
		foreach (KeyValuePair<ConsumableItemId, MenuButton> item in m_menuButtons)
		{
			if (item.Value.wasReleased)
			{
				SelectItem(item.Key);
			}
		}
	}

	public void destroy()
	{
		foreach (MenuButton button in m_menuButtons.Values)
		{
			button.destroy();
		}
		m_menuButtons.Clear();
		m_buyButton.destroy();
	}
}
