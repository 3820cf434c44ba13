/*
 * Keeps a shared title-screen model floating in front of the main camera. Each update places it at
 * a fixed screen offset plus a sine-wave bob, and show and hide switch its active flag.
 */
using UnityEngine;

public class TitleScreenFlyingRabbid : UiEntityBase
{
	private GameObject m_rabbid;
	private Vector2 m_position;
	private int m_ticks;

	public TitleScreenFlyingRabbid(Vector2 position)
	{
		m_position = position;
		// Registers with the menu scene's background entity engine so that the engine calls update
		// every tick. The model starts hidden until show is called.
		m_entityEngine = Main.m_menuScene.m_bgEntityEngine;
		m_entityId = m_entityEngine.addEntity(EntityType.UiElement, Vector3.zero);
		m_entityEngine.initEntityLogic(m_entityId, this);

		m_rabbid = Main.m_menuScene.prefab_titleScreenRabbid;
		hide();
	}

	public override void update()
	{
		m_ticks++;
		// The bob has an amplitude of 10 units and a period of 2π/0.05, about 126 ticks. The z of
		// 300 keeps the model ahead of the camera.
		m_rabbid.transform.position = Main.m_mainCamTransform.position + new Vector3(m_position.x, m_position.y + Mathf.Sin(m_ticks * 0.05f) * 10f, 300f);
	}

	public void show()
	{
		m_rabbid.active = true;
	}

	public void hide()
	{
		m_rabbid.active = false;
	}

	public override void destroy()
	{
		base.destroy();
		// Hides the model again because it is shared with the menu scene and is not destroyed
		// here.
		hide();
	}
}
