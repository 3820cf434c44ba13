/*
 * Shows a banner with a mission title and a one-line goal near the top of the screen. It rests 90
 * scaled units below the top edge but starts 200 scaled units higher and hidden. animateIn reveals
 * it and slides it down; animateOut slides it back up without hiding it. refresh rewrites both
 * strings from the current mission and the failed flag.
 */
using UnityEngine;

public class MissionDescriptionBig : UiEntityBase
{
	private FFontEngine m_fontEngine;
	private int m_titleId = -1;
	private int m_textId = -1;
	private Vector2 m_pos;
	private bool m_isMissionFailed;

	public bool IsMissionFailed { get { return m_isMissionFailed; } set { m_isMissionFailed = value; } }

	public MissionDescriptionBig(FEntityEngine entityEngine, FSpriteEngine spriteEngine, FFontEngine fontEngine)
	{
		m_entityEngine = entityEngine;
		m_fontEngine = fontEngine;
		m_pos = new Vector2(0f, Screen.height * 0.5f - 90f * Main.m_globalSizeScale);

		m_entityId = m_entityEngine.addEntity(EntityType.UiElement, m_pos);
		m_entityEngine.initEntityLogic(m_entityId, this);
		int bgId = m_entityEngine.createEntitySprite(m_entityId, spriteEngine, Vector3.zero, FrameData.get(SpriteFrame.MISSION_PANEL_MIDDLE));
		// The background is stretched to 60% of the screen width and 60 scaled units of height.
		spriteEngine.setSpriteDimensions(bgId, Screen.width * 0.6f, 60f * Main.m_globalSizeScale);

		m_titleId = m_fontEngine.createString("", m_pos + new Vector2(0f, 12f * Main.m_globalSizeScale), 0.5f * Main.m_globalSizeScale, FAlign.CENTER, FAlign.CENTER);
		m_entityEngine.addEntitySprite(m_entityId, m_titleId, m_fontEngine.m_spriteEngine, true);
		m_textId = m_fontEngine.createString("", m_pos - new Vector2(0f, 12f * Main.m_globalSizeScale), 0.4f * Main.m_globalSizeScale, FAlign.CENTER, FAlign.CENTER);
		m_entityEngine.addEntitySprite(m_entityId, m_textId, m_fontEngine.m_spriteEngine, true);

		m_entityEngine.setEntityPosition(m_entityId, m_pos + new Vector2(0f, 200f * Main.m_globalSizeScale));
		m_entityEngine.setEntityVisibility(m_entityId, false);
	}

	public static string getDescription(MissionParameters p_mission)
	{
		StringID id = StringID.MD_FLY;
		if (p_mission.MissionType == MissionType.COLLECT_COINS)
			id = StringID.MD_COLLECT_COINS;
		else if (p_mission.MissionType == MissionType.USE_BOOST)
			id = StringID.MD_USE_BOOST_FOR;
		// The chosen string receives the mission's Target as its first format argument. Mission
		// types other than coin collecting and boost use fall back to MD_FLY.
		return string.Format(Strings.get(id), p_mission.Target);
	}

	public void refresh()
	{
		// Missions are shown 1-based: selectedMission 0 reads as Mission 1. A failed mission
		// replaces the whole title.
		string title = Strings.get(StringID.MISSION) + " " + (Main.selectedMission + 1);
		if (m_isMissionFailed)
			title = Strings.get(StringID.MISSION_FAILED);
		string text = getDescription(Missions.GetCurrentMissionParameters());

		m_fontEngine.createString(m_titleId, title, 0.5f * Main.m_globalSizeScale, FAlign.CENTER, FAlign.CENTER);
		m_fontEngine.createString(m_textId, text, 0.4f * Main.m_globalSizeScale, FAlign.CENTER, FAlign.CENTER);
		// Sets the entity's visibility to the value it already had, after the strings were
		// rewritten.
		m_entityEngine.setEntityVisibility(m_entityId, m_entityEngine.m_entities[m_entityId].visible);
		FDebug.Log(title + ": " + text);
	}

	public void animateIn()
	{
		m_entityEngine.setEntityVisibility(m_entityId, true);
		m_entityEngine.removeEntityTweens(m_entityId);
		m_entityEngine.addEntityTween(m_entityId, TweenProperty.position, TweenStyle.in_out_cubic, m_pos + new Vector2(0f, 200f * Main.m_globalSizeScale), m_pos, 0.25f, 0f);
	}

	public void animateOut(bool p_resetFailed)
	{
		// Clearing the flag lets the next refresh show the mission number again.
		if (p_resetFailed)
			m_isMissionFailed = false;
		m_entityEngine.removeEntityTweens(m_entityId);
		// Starts from the current position, so an interrupted animateIn reverses from where it
		// stopped.
		m_entityEngine.addEntityTween(m_entityId, TweenProperty.position, TweenStyle.in_quad, m_entityEngine.getEntityPosition(m_entityId), m_pos + new Vector2(0f, 200f * Main.m_globalSizeScale), 0.25f, 0f);
	}

	public override void destroy()
	{
		m_fontEngine.removeStringWithAnchor(m_titleId);
		m_fontEngine.removeStringWithAnchor(m_textId);
		m_entityEngine.removeEntity(m_entityId);
	}
}
