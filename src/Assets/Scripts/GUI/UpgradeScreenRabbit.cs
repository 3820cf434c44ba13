/*
 * Builds the rabbid model shown on the upgrade screen and makes it tappable. A touch entity is
 * registered with the given engine, and an empty model object gets bat, rocket pack and hat child
 * objects named after the current item prefabs. The switch and UpdateHat methods rebuild a single
 * child after an upgrade. Each tap release raises BwaCounter and plays a voice sound. MoveTo keeps
 * the model and its touch area together.
 */
using UnityEngine;

public class UpgradeScreenRabbit : UiEntityBase
{
	private static readonly Vector2 TOUCH_SIZE = new Vector2(60f, 80f);
	private const float BODY_HEIGHT = 40f;

	private GameObject m_model;
	private GameObject m_bat;
	private GameObject m_rocketPack;
	private GameObject m_hat;
	private int m_bwaCounter;

	public int BwaCounter
	{
		get { return m_bwaCounter; }
		set { m_bwaCounter = value; }
	}

	public UpgradeScreenRabbit(FEntityEngine p_entityEngine, FEntityEngine p_touchEntityEngine, bool p_inGame)
	{
		// Only the touch entity engine is kept, and p_entityEngine is not read.
		m_entityEngine = p_touchEntityEngine;
		m_entityId = m_entityEngine.addEntity(EntityType.UiElement, Vector3.zero);
		m_entityEngine.initEntityLogic(m_entityId, this);
		FEntity.TouchData touchData = m_entityEngine.m_entities[m_entityId].touchData;
		// The 60x80 touch box is scaled by the global size scale, like the entity position in
		// MoveTo.
		touchData.size = TOUCH_SIZE * Main.m_globalSizeScale;
		touchData.enabled = true;

		m_model = new GameObject(RabbidItems.s_upgradeScreenRabbitPrefab.name);
		m_bat = createItem(RabbidItems.s_batPrefab);
		m_rocketPack = createItem(RabbidItems.s_rocketPackPrefab);
		UpdateHat(false);
	}

	private GameObject createItem(GameObject p_prefab)
	{
		GameObject item = new GameObject(p_prefab.name);
		item.transform.parent = m_model.transform;
		item.transform.position = m_model.transform.position;
		return item;
	}

	public void switchBatItem()
	{
		Object.Destroy(m_bat);
		m_bat = createItem(RabbidItems.s_batPrefab);
	}

	public void switchRocketPackItem()
	{
		Object.Destroy(m_rocketPack);
		m_rocketPack = createItem(RabbidItems.s_rocketPackPrefab);
	}

	public void UpdateHat(bool p_tryOn)
	{
		if (m_hat != null)
		{
			Object.Destroy(m_hat);
			m_hat = null;
		}
		// The old hat is always removed, and a new one is added only when a hat prefab is loaded,
		// so a null prefab leaves the rabbid bare.
		if (RabbidItems.s_hatPrefab != null)
		{
			m_hat = createItem(RabbidItems.s_hatPrefab);
		}
	}

	public void MoveTo(Vector3 p_pos)
	{
		m_model.transform.position = p_pos;
		// The touch area is centred BODY_HEIGHT above the model's position, and the whole point is
		// scaled. With a global scale of 2, a move to (10, 0) puts the touch entity at (20, 80).
		m_entityEngine.setEntityPosition(m_entityId, new Vector3(p_pos.x, p_pos.y + BODY_HEIGHT, 0f) * Main.m_globalSizeScale);
	}

	public override void handleTouch(TouchEventType type, bool inside, int touchId)
	{
		if (type == TouchEventType.release)
		{
			m_bwaCounter++;
			Main.m_soundEngine.playSound(AudioStorage.get(HSound.VOX_RAB_BWA_98FR), 1f);
		}
	}

	public override void destroy()
	{
		// The hat may be absent, so only it is null-checked. The model is destroyed last, after
		// its children.
		m_entityEngine.removeEntity(m_entityId);
		if (m_hat != null)
		{
			Object.Destroy(m_hat);
		}
		Object.Destroy(m_rocketPack);
		Object.Destroy(m_bat);
		Object.Destroy(m_model);
	}
}
