/// <summary>
/// Lifecycle SceneManager drives: load once, per-frame logic and visuals, then destroy.
/// </summary>
public interface IScene
{
	void load();
	void updateLogic();
	void updateVisuals();
	void destroy();
}
