/// <summary>
/// Runs one current scene and swaps to a requested one at the start of the next updateLogic,
/// destroying the old scene before loading the new one.
/// </summary>
public class SceneManager
{
	public IScene m_currentScene;
	public bool m_sceneJustChanged;

	private IScene m_nextScene;

	public IScene getCurrentScene()
	{
		return m_currentScene;
	}

	public void changeScene(IScene scene)
	{
		m_nextScene = scene;
	}

	public void updateLogic()
	{
		if (m_nextScene != null)
		{
			IScene next = m_nextScene;
			m_nextScene = null;
			if (m_currentScene != null)
				m_currentScene.destroy();
			m_currentScene = next;
			m_currentScene.load();
			m_sceneJustChanged = true;
			// The swap frame skips the new scene's updateLogic; m_sceneJustChanged stays true
			// until the following updateVisuals clears it.
			return;
		}
		if (m_currentScene != null)
			m_currentScene.updateLogic();
	}

	public void updateVisuals()
	{
		if (m_currentScene != null)
			m_currentScene.updateVisuals();
		m_sceneJustChanged = false;
	}
}
