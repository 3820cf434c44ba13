/*
 * Creates one background entity far behind the scene and attaches the loaded space prefab to it.
 * The engine, entity id and bounds are kept for destroy and other readers.
 */
using UnityEngine;

public static class SpaceVisuals
{
	public static FEntityEngine EntityEngine;
	public static int SpaceEntityId = -1;
	public static Bounds CurrentBounds;

	public static void create(FEntityEngine entityEngine, Bounds bounds)
	{
		EntityEngine = entityEngine;
		SpaceEntityId = EntityEngine.addEntity(EntityType.UiElement, new Vector3(0f, 0f, 2000f));
		CurrentBounds = bounds;
		// The space prefab must already be loaded, because it is reparented onto the entity's
		// transform.
		Main.prefab_space.transform.parent = EntityEngine.m_entities[SpaceEntityId].visualData.m_transform;
	}

	public static void destroy()
	{
		EntityEngine.removeEntity(SpaceEntityId);
		SpaceEntityId = -1;
	}
}
