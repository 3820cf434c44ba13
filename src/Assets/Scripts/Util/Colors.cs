/*
 * Keeps the game's shared UI colors as static fields. They start as default Color values, which
 * are transparent black, and get their real values only when initialize runs. Every field is
 * assigned there, most of them through ToolBox.getDoubleColor from four integers between 0 and
 * 255. initialize must therefore be called before any screen reads these fields.
 */
using UnityEngine;

public static class Colors
{
	/// <summary>
	/// baseColor and halfColor are the only two colors built here directly from 0..1 float
	/// components, grey at 0.5 and at 0.25.
	/// </summary>
	public static Color baseColor;
	public static Color halfColor;
	public static Color menuGreenText;
	public static Color menuGreenTextDark;
	public static Color menuGreenTextDarkPressed;
	public static Color menuPlayText;
	public static Color menuPlayTextPressed;
	public static Color menuPlayBg;
	public static Color menuButtonBg;
	public static Color menuButtonBgPressed;
	public static Color upgradeButtonText;
	public static Color upgradeBlocksLight;
	public static Color upgradeBlocksDark;
	public static Color freeUpgradeNumberText;
	public static Color planetLockedText;
	public static Color gray;
	public static Color tutTextColor;
	public static Color hsGadgetDarkText;
	public static Color UPG_level_count_text;
	public static Color UPG_level_count_text_total;
	public static Color UPG_prize_text;
	public static Color UPG_coin_count_text;
	public static Color starcount;
	public static Color solarSystemName;
	public static Color solarSystemStars;
	public static Color missionDesc;
	public static Color gearBought;
	public static Color gearSelected;
	public static Color missionTextBig;
	public static Color missionTextSmall;
	public static Color highscoreDisplayText;
	public static Color raceTextBlue;
	public static Color raceTime;
	public static Color debTextGreen;
	public static Color debTextGrey;
	public static Color debRaceBlue;
	public static Color debRaceYellow;
	public static Color coinCounterText;

	/// <summary>
	/// This reads no state of its own, so a second call just assigns the same values again. Several
	/// fields share inputs: menuGreenText and upgradeBlocksLight use the same four numbers, and
	/// missionDesc, missionTextBig, missionTextSmall and raceTime all use 238, 255, 185, 255. Each
	/// still holds its own Color, since Color is a struct.
	/// </summary>
	public static void initialize()
	{
		Colors.baseColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		Colors.halfColor = new Color(0.25f, 0.25f, 0.25f, 1f);
		Colors.menuGreenText = ToolBox.getDoubleColor(60, 240, 48, 255);
		Colors.upgradeBlocksLight = ToolBox.getDoubleColor(60, 240, 48, 255);
		Colors.upgradeBlocksDark = ToolBox.getDoubleColor(15, 60, 12, 255);
		Colors.menuPlayText = ToolBox.getDoubleColor(13, 101, 58, 255);
		Colors.menuPlayTextPressed = ToolBox.getDoubleColor(76, 212, 146, 255);
		Colors.menuPlayBg = ToolBox.getDoubleColor(153, 246, 213, 255);
		Colors.menuGreenTextDark = ToolBox.getDoubleColor(53, 87, 27, 255);
		Colors.menuGreenTextDarkPressed = ToolBox.getDoubleColor(161, 202, 29, 255);
		Colors.menuButtonBg = ToolBox.getDoubleColor(209, 234, 130, 255);
		Colors.menuButtonBgPressed = ToolBox.getDoubleColor(225, 255, 205, 255);
		Colors.upgradeButtonText = ToolBox.getDoubleColor(255, 229, 53, 255);
		Colors.freeUpgradeNumberText = ToolBox.getDoubleColor(220, 200, 30, 255);
		// This is the only getDoubleColor call here whose fourth argument is not 255; it passes
		// 128.
		Colors.planetLockedText = ToolBox.getDoubleColor(0, 0, 0, 128);
		Colors.gray = ToolBox.getDoubleColor(190, 190, 190, 255);
		Colors.tutTextColor = ToolBox.getDoubleColor(161, 255, 42, 255);
		Colors.hsGadgetDarkText = ToolBox.getDoubleColor(23, 27, 21, 255);
		Colors.UPG_level_count_text = ToolBox.getDoubleColor(254, 159, 253, 255);
		Colors.UPG_level_count_text_total = ToolBox.getDoubleColor(233, 31, 250, 255);
		// UPG_prize_text and solarSystemName use Unity's built-in Color.yellow and Color.white as
		// they are, not getDoubleColor.
		Colors.UPG_prize_text = Color.yellow;
		Colors.solarSystemName = Color.white;
		Colors.solarSystemStars = ToolBox.getDoubleColor(186, 255, 19, 255);
		Colors.UPG_coin_count_text = ToolBox.getDoubleColor(255, 255, 142, 255);
		Colors.starcount = ToolBox.getDoubleColor(215, 255, 30, 255);
		Colors.missionDesc = ToolBox.getDoubleColor(238, 255, 185, 255);
		Colors.gearBought = ToolBox.getDoubleColor(94, 255, 109, 255);
		Colors.gearSelected = ToolBox.getDoubleColor(0, 127, 14, 255);
		Colors.missionTextBig = ToolBox.getDoubleColor(238, 255, 185, 255);
		Colors.missionTextSmall = ToolBox.getDoubleColor(238, 255, 185, 255);
		Colors.highscoreDisplayText = ToolBox.getDoubleColor(230, 251, 130, 255);
		Colors.raceTextBlue = ToolBox.getDoubleColor(154, 251, 255, 255);
		Colors.raceTime = ToolBox.getDoubleColor(238, 255, 185, 255);
		Colors.debTextGreen = ToolBox.getDoubleColor(54, 118, 0, 255);
		Colors.debTextGrey = ToolBox.getDoubleColor(85, 84, 89, 255);
		Colors.debRaceBlue = ToolBox.getDoubleColor(204, 231, 238, 255);
		Colors.debRaceYellow = ToolBox.getDoubleColor(247, 254, 99, 255);
		Colors.coinCounterText = ToolBox.getDoubleColor(255, 223, 0, 255);
	}
}
