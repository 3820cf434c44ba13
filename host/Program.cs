// Does Unity's part for the game: builds the scene (camera and the object carrying Main), drives the player
// loop of the Unity stand-in from an input script, and prints what a player would notice.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Holds the last printed scene/state name, so a line is printed only when it changes.
	/// </summary>
	private static string s_lastState = "";
	private static AudioSource s_music;
	/// <summary>
	/// Holds the music volume seen on the previous frame; -1 never matches a real volume.
	/// </summary>
	private static float s_musicVolume = -1f;
	/// <summary>
	/// Holds the last reported volume; it is reset to -1 when new music starts so that music's
	/// settled volume is reported again.
	/// </summary>
	private static float s_musicVolumeShown = -1f;

	public static int Main(string[] args)
	{
		string script = null;
		string prefs = null;
		bool online = false;
		// "--prefs" takes the next argument as its value; any other argument is the script path,
		// and the last one given wins.
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs")
				prefs = args[++i];
			else if (args[i] == "--online")
				online = true;
			else
				script = args[i];
		}

		PlayerLoop.reset();
		Screen.width = 960;
		Screen.height = 640;
		Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		// Without --prefs, the saved data goes to a new temporary file.
		PlayerPrefs.Open(prefs != null ? prefs : Path.GetTempFileName());
		AndroidJavaObject.s_report = report;
		MSDK.s_report = report;
		Mogenplus.MMPluginAndroid.s_report = report;
		AudioSource.s_onPlayStop = music;

		new GameObject("Main Camera").AddComponent(typeof(Camera));
		GameObject main = new GameObject("Main");
		main.AddComponent(typeof(global::Main));
		main.AddComponent(typeof(SharingManager));

		// No script argument, or "-", reads commands from standard input.
		TextReader input = script == null || script == "-" ? Console.In : new StreamReader(script);
		string line;
		while ((line = input.ReadLine()) != null)
		{
			// Splits the line on whitespace; blank lines and lines starting with '#' are skipped.
			string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#"))
				continue;
			switch (w[0])
			{
				case "wait":
					frames(int.Parse(w[1]));
					break;
				case "tap":
					touch(w, 1);
					break;
				case "hold":
					// "hold x y n" keeps the touch in Began for n frames, while "tap" keeps it for
					// 1.
					touch(w, int.Parse(w[3]));
					break;
				case "key":
					// Parses the key name ignoring case. The key is held for one frame, then
					// released, and one more frame runs so the release is seen.
					KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
					Input.pressKey(key);
					frames(1);
					Input.releaseKey(key);
					frames(1);
					break;
				case "pad":
					Input.setJoystickNames("Gamepad");
					break;
				case "pause":
				case "resume":
					PlayerLoop.sendToAll("OnApplicationPause", w[0] == "pause");
					frames(1);
					// The pause frame runs before the prefs are saved, so anything the game stores
					// while pausing is written too.
					if (w[0] == "pause")
						PlayerPrefs.Save();
					break;
				case "quit":
					quit();
					break;
				default:
					// An unknown command ends the run with exit code 1.
					Console.Error.WriteLine("unknown command: " + line);
					return 1;
			}
		}
		// Runs five more frames after the script so that late effects still show.
		frames(5);
		return 0;
	}

	private static void touch(string[] w, int heldFrames)
	{
		Vector2 pos = new Vector2(float.Parse(w[1]), float.Parse(w[2]));
		Input.setTouch(0, pos, TouchPhase.Began);
		frames(heldFrames);
		Input.setTouch(0, pos, TouchPhase.Ended);
		frames(1);
	}

	private static void frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			PlayerLoop.runFrame();
			printState();
			printMusicVolume();
			// When the game asks to quit, the same quit path as the script command runs.
			if (Application.isQuitting)
				quit();
		}
	}

	private static void printState()
	{
		if (global::Main.m_sceneManager == null || global::Main.m_sceneManager.getCurrentScene() == null)
			return;
		IScene scene = global::Main.m_sceneManager.getCurrentScene();
		StateMachine machine = null;
		if (scene == global::Main.m_menuScene)
			machine = global::Main.m_menuScene.m_stateMachine;
		else if (scene == global::Main.m_gameScene)
			machine = global::Main.m_gameScene.m_stateMachine;
		string name = scene.GetType().Name;
		if (machine != null && machine.getCurrentState() != null)
			name += "/" + machine.getCurrentState().GetType().Name;
		if (name != s_lastState)
			Console.WriteLine("[frame " + (Time.frameCount - 1) + "] " + name);
		s_lastState = name;
	}

	private static void report(string text)
	{
		Console.WriteLine("[frame " + Time.frameCount + "] " + text);
	}

	private static void music(AudioSource source, bool play)
	{
		string clip = source.clip != null ? source.clip.name : "";
		// Only these three clip names count as music. Any looping source is also reported, but
		// only music is tracked for its volume.
		bool music = clip == "BigBang_Main_FullMix" || clip == "Chili_WithoutVocals_01" || clip == "BigBang_Spacey_BassPulse64";
		if (source.loop || music)
			report("music " + (play ? "started " : "stopped ") + clip);
		if (music && play)
		{
			s_music = source;
			s_musicVolumeShown = -1f;
		}
		else if (source == s_music)
			s_music = null;
	}

	private static void printMusicVolume()
	{
		if (s_music == null || !s_music.isPlaying)
			return;
		// A volume is reported once it holds for two frames in a row and differs from the last one
		// shown. For example, 0.2, 0.5, 0.5 reports 0.5 on the third frame, so fades stay silent.
		if (s_music.volume == s_musicVolume && s_music.volume != s_musicVolumeShown)
		{
			report("music volume " + s_music.volume);
			s_musicVolumeShown = s_music.volume;
		}
		s_musicVolume = s_music.volume;
	}

	private static void quit()
	{
		// Notifies every object, saves the prefs and then exits with code 0.
		PlayerLoop.sendToAll("OnApplicationQuit");
		PlayerPrefs.Save();
		Environment.Exit(0);
	}
}
