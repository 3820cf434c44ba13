/*
 * Starts the whole game inside the test process and drives it frame by frame. Input is simulated
 * across two frames, and the current state is read back by name from the active scene's state
 * machine.
 */
using System.IO;
using UnityEngine;

public class GameHarness
{
	public GameHarness(string prefsFile = null)
	{
		// Main's scene fields are static and outlive a test, so the previous test's scene is
		// destroyed first.
		if (Main.m_sceneManager != null && Main.m_sceneManager.getCurrentScene() != null)
			Main.m_sceneManager.getCurrentScene().destroy();
		PlayerLoop.reset();
		Screen.width = 960;
		Screen.height = 640;
		// A new temporary file gives empty preferences unless the caller passes a file to reuse.
		PlayerPrefs.Open(prefsFile != null ? prefsFile : Path.GetTempFileName());
		new GameObject("Main Camera").AddComponent(typeof(Camera));
		GameObject main = new GameObject("Main");
		main.AddComponent(typeof(Main));
		main.AddComponent(typeof(SharingManager));
	}

	public void runFrames(int n)
	{
		for (int i = 0; i < n; i++)
			PlayerLoop.runFrame();
	}

	public void tap(float x, float y)
	{
		Vector2 pos = new Vector2(x, y);
		Input.setTouch(0, pos, TouchPhase.Began);
		runFrames(1);
		Input.setTouch(0, pos, TouchPhase.Ended);
		runFrames(1);
	}

	public void key(KeyCode key)
	{
		Input.pressKey(key);
		runFrames(1);
		Input.releaseKey(key);
		runFrames(1);
	}

	public string currentStateName()
	{
		IScene scene = Main.m_sceneManager != null ? Main.m_sceneManager.getCurrentScene() : null;
		StateMachine machine = null;
		// Only the menu and game scenes are checked for a state machine; any other scene gives
		// null.
		if (scene == Main.m_menuScene)
			machine = Main.m_menuScene.m_stateMachine;
		else if (scene == Main.m_gameScene)
			machine = Main.m_gameScene.m_stateMachine;
		if (scene == null || machine == null || machine.getCurrentState() == null)
			return null;
		return machine.getCurrentState().GetType().Name;
	}

	public bool runUntil(string stateName, int maxFrames)
	{
		// The name is checked before each frame, so no frame runs if the state is already current.
		// The result is checked once more after the last frame.
		for (int i = 0; i < maxFrames && currentStateName() != stateName; i++)
			runFrames(1);
		return currentStateName() == stateName;
	}
}
