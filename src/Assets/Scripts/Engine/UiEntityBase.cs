/// <summary>
/// Base for UI elements bound to one entity; m_entityId −1 means none, and destroy removes the
/// entity and resets the id to −1.
/// </summary>
public class UiEntityBase
{
	public FEntityEngine m_entityEngine;
	public int m_entityId = -1;

	public virtual void update()
	{
	}

	public virtual void handleTouch(TouchEventType type, bool inside, int touchId)
	{
	}

	public virtual void destroy()
	{
		m_entityEngine.removeEntity(m_entityId);
		m_entityId = -1;
	}
}
