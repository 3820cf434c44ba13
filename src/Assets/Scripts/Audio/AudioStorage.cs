/*
 * Loads sound clips into an array indexed by the HSound enum and runs a single music track through
 * the shared sound engine. The music calls (playMusic, playFirstMusic, the fade calls, and the
 * one-slot queue that enqueueMusic fills) mostly set static state. updateAudio, which has to be
 * called repeatedly, does the actual work: it eases the applied volume toward a target, finishes
 * fade-to-stop requests, runs timed volume dips and starts the queued track. playingMusicId is the
 * shared flag for whether music is running, with -1 meaning none. loadSounds has to run before get
 * or any play call, because an empty slot is passed to the engine as null.
 */
using UnityEngine;

public static class AudioStorage
{
	public const int MAX_FILES = 100;
	/// <summary>
	/// There is one slot per HSound value, indexed by its integer value, so every HSound used here
	/// must convert to 0..99 or the indexing throws. Slots stay null until loadSounds fills them,
	/// and they are null again after flushSounds.
	/// </summary>
	public static AudioClip[] clips = new AudioClip[MAX_FILES];
	/// <summary>
	/// This holds the sound engine id of the current music, or -1 when none is playing. stopMusic
	/// resets it. It stays -1 when music is switched off in the options, because playMusic then
	/// never calls the engine.
	/// </summary>
	public static int playingMusicId = -1;
	public static HSound lastPlayedMusic;
	/// <summary>
	/// This is the volume the current track was requested at. A timed dip from fadeMusicForPeriod
	/// scales this value, and the target is set back to it when the dip ends.
	/// </summary>
	public static float lastPlayedMusicVolume = 1f;
	/// <summary>
	/// This is the volume last sent to the engine. updateAudio moves it toward musicTargetVolume,
	/// so changing the target gives a gradual change rather than a jump.
	/// </summary>
	private static float musicVolume;
	private static float musicTargetVolume;
	/// <summary>
	/// These hold the countdown state for fadeMusicForPeriod. The timer runs from the requested
	/// tick count down to zero, one step per updateAudio call, and each fade window is a fifth of
	/// the period.
	/// </summary>
	private static int fadeMusicFadeTicks = 0;
	private static int fadeMusicTimer = 0;
	private static int fadeMusicPeriodTicks = 0;
	private static bool fadeMusicPeriodRunning = false;
	/// <summary>
	/// Set once the intro track has been started. Nothing in this class clears it, so every later
	/// playFirstMusic call goes straight to the loop track.
	/// </summary>
	private static bool firstMusicAlreadyPlayed = false;
	/// <summary>
	/// This is a request to stop the music once the fade reaches zero. updateAudio only acts on it
	/// while the target is exactly 0.
	/// </summary>
	private static bool hasToStop = false;
	/// <summary>
	/// This is a one-slot queue for the next track. A new enqueueMusic call overwrites whatever was
	/// waiting, and m_isNextMusic says whether the slot is filled.
	/// </summary>
	private static HSound m_nextMusicToPlay;
	private static string m_nextMusicTag;
	private static float m_nextMusicVolume;
	private static bool m_nextMusicLoop;
	private static bool m_isNextMusic = false;

	/// <summary>
	/// Writing false here cancels a pending fadeMusicToStop, which leaves the music playing with a
	/// target volume of 0.
	/// </summary>
	public static bool HasToStop
	{
		get
		{
			return hasToStop;
		}
		set
		{
			hasToStop = value;
		}
	}

	/// <summary>
	/// Setting this directly skips the music-off check that setMusicVolume applies.
	/// </summary>
	public static float MusicTargetVolume
	{
		get
		{
			return musicTargetVolume;
		}
		set
		{
			musicTargetVolume = value;
		}
	}

	public static bool IsNextMusic
	{
		get
		{
			return m_isNextMusic;
		}
	}

	/// <summary>
	/// Resources.Load takes a path relative to a Resources folder, without the file extension. A
	/// missing asset, or one that is not an AudioClip, leaves the slot null and logs an error
	/// instead of throwing.
	/// </summary>
	public static void insertAudioClip(HSound id, string file)
	{
		clips[(int)id] = (UnityEngine.Resources.Load(file) as AudioClip);
		if (clips[(int)id] == null)
		{
			FDebug.LogError("Loading audio clip failed: " + file);
		}
	}

	/// <summary>
	/// Returns null for a slot that was never loaded or failed to load. playMusic hands that result
	/// to the sound engine without checking it.
	/// </summary>
	public static AudioClip get(HSound id)
	{
		return clips[(int)id];
	}

	/// <summary>
	/// A different track stops the current one first. The same track already running returns early
	/// without touching the volumes. Only the target volume is set, so updateAudio eases the engine
	/// volume toward it. With music switched off nothing plays, but the track and volume are still
	/// recorded.
	/// </summary>
	public static void playMusic(HSound music, float volume, string tag, bool loop = false)
	{
		if (music != AudioStorage.lastPlayedMusic)
		{
			AudioStorage.stopMusic();
		}
		// This point is reached with a live id only when the same track was requested again, since
		// any different track was stopped above.
		if (playingMusicId != -1)
		{
			return;
		}
		if (Options.pref_musicOn)
		{
			AudioStorage.playingMusicId = Main.m_soundEngine.playSound(AudioStorage.get(music), 0f, loop, 0f, tag, true);
		}
		AudioStorage.lastPlayedMusicVolume = volume;
		AudioStorage.musicTargetVolume = volume;
		AudioStorage.lastPlayedMusic = music;
	}

	/// <summary>
	/// Plays the intro once, then hands over to a looping track. The first call starts firstMusic
	/// at volume 1 without looping and queues loopMusic at 0.2, which updateAudio starts once the
	/// engine reports no live sounds. Later calls start loopMusic directly. The call returns early
	/// when music is off, so the intro flag is not used up then.
	/// </summary>
	public static void playFirstMusic(HSound firstMusic, HSound loopMusic, float volume, string tag)
	{
		AudioStorage.stopMusic();
		if (AudioStorage.playingMusicId != -1 || !Options.pref_musicOn)
		{
			return;
		}
		if (AudioStorage.firstMusicAlreadyPlayed)
		{
			AudioStorage.stopMusic();
			AudioStorage.playMusic(loopMusic, 0.2f, "loopMusic", true);
		}
		else
		{
			AudioStorage.playMusic(firstMusic, 1f, tag, false);
			AudioStorage.firstMusicAlreadyPlayed = true;
			AudioStorage.enqueueMusic(loopMusic, 0.2f, "loopMusic", true);
		}
	}

	/// <summary>
	/// Only records the request. updateAudio starts the track either when a fade-to-stop completes
	/// or when the engine has no live sounds at all.
	/// </summary>
	public static void enqueueMusic(HSound music, float volume, string tag, bool loop)
	{
		AudioStorage.m_nextMusicToPlay = music;
		AudioStorage.m_nextMusicVolume = volume;
		AudioStorage.m_nextMusicTag = tag;
		AudioStorage.m_nextMusicLoop = loop;
		AudioStorage.m_isNextMusic = true;
	}

	/// <summary>
	/// A running fadeMusicForPeriod recomputes the target on each call and resets it to
	/// lastPlayedMusicVolume when it ends, replacing the value set here.
	/// </summary>
	public static void setMusicVolume(float volume)
	{
		if (Options.pref_musicOn)
		{
			AudioStorage.musicTargetVolume = volume;
		}
		else
		{
			AudioStorage.musicTargetVolume = 0f;
		}
	}

	/// <summary>
	/// Fades out instead of cutting the sound. updateAudio eases the volume down and calls
	/// stopMusic once it is within 0.01 of 0.
	/// </summary>
	public static void fadeMusicToStop()
	{
		AudioStorage.musicTargetVolume = 0f;
		AudioStorage.hasToStop = true;
	}

	/// <summary>
	/// The queued track starts in the same updateAudio call that stops the old one. It begins from
	/// the near-zero musicVolume left by the fade, so it fades back in.
	/// </summary>
	public static void fadeMusicToStopAndPlay(HSound music, float volume, string tag, bool loop)
	{
		AudioStorage.fadeMusicToStop();
		AudioStorage.enqueueMusic(music, volume, tag, loop);
	}

	public static void stopMusic()
	{
		if (AudioStorage.playingMusicId >= 0)
		{
			// Calls the engine's removeAllSounds rather than stopping only playingMusicId.
			Main.m_soundEngine.removeAllSounds();
			AudioStorage.playingMusicId = -1;
		}
	}

	/// <summary>
	/// Starts a timed dip lasting ticks updateAudio calls, with a window of ticks / 5 at each end
	/// of the countdown. For ticks = 100, the windows are timer 80..100 and 0..20. Integer division
	/// makes both windows zero-wide for ticks below 5. The call is ignored when no music is
	/// playing, and a new call restarts the countdown.
	/// </summary>
	public static void fadeMusicForPeriod(int ticks)
	{
		if (AudioStorage.playingMusicId >= 0)
		{
			AudioStorage.fadeMusicTimer = ticks;
			AudioStorage.fadeMusicPeriodTicks = ticks;
			AudioStorage.fadeMusicFadeTicks = ticks / 5;
			AudioStorage.fadeMusicPeriodRunning = true;
		}
	}

	public static void restoreMusicVolume()
	{
		// On the next updateAudio a running dip ends: the timer drops to -1, passes the <= 0
		// check, and the target returns to lastPlayedMusicVolume.
		AudioStorage.fadeMusicTimer = 0;
	}

	/// <summary>
	/// The three stages run in this order on each call: easing or stopping, the timed dip, then
	/// starting a queued track.
	/// </summary>
	public static void updateAudio()
	{
		if (AudioStorage.playingMusicId >= 0)
		{
			float volumeDelta = AudioStorage.musicVolume - AudioStorage.musicTargetVolume;
			// Eases by 6% of the remaining gap per call. Going from 1 toward 0, the volume is 0.94
			// after one call and drops under 0.01 after 75 calls.
			if (Mathf.Abs(volumeDelta) >= 0.01f)
			{
				AudioStorage.musicVolume -= volumeDelta * 0.06f;
				Main.m_soundEngine.setSoundVolume(AudioStorage.playingMusicId, AudioStorage.musicVolume);
			}
			else if (AudioStorage.musicTargetVolume == 0f && AudioStorage.hasToStop)
			{
				// The fade-to-stop has reached near zero, so the music is stopped. Any queued
				// track is then started, and its stored volume becomes the target.
				AudioStorage.hasToStop = false;
				AudioStorage.stopMusic();
				if (AudioStorage.m_isNextMusic)
				{
					AudioStorage.playMusic(AudioStorage.m_nextMusicToPlay, 0f, AudioStorage.m_nextMusicTag, AudioStorage.m_nextMusicLoop);
					AudioStorage.musicTargetVolume = AudioStorage.m_nextMusicVolume;
					AudioStorage.m_isNextMusic = false;
				}
			}
			else
			{
				// Within 0.01 of the target, the volume snaps to it exactly, and the engine is
				// sent that value on every such call.
				AudioStorage.musicVolume = AudioStorage.musicTargetVolume;
				Main.m_soundEngine.setSoundVolume(AudioStorage.playingMusicId, AudioStorage.musicVolume);
			}
		}
		if (AudioStorage.fadeMusicPeriodRunning)
		{
			if (AudioStorage.playingMusicId < 0)
			{
				// Music stopped during the dip, so the dip is dropped without restoring the
				// target.
				AudioStorage.fadeMusicPeriodRunning = false;
			}
			else
			{
				// The fade-out factor uses the window at the top of the countdown and the fade-in
				// factor the window at the bottom. While the fade-in factor is above zero it alone
				// scales lastPlayedMusicVolume; otherwise the fade-out factor does.
				float fadeOutFactor = ToolBox.getPositionBetween(AudioStorage.fadeMusicTimer, AudioStorage.fadeMusicPeriodTicks - AudioStorage.fadeMusicFadeTicks, AudioStorage.fadeMusicPeriodTicks);
				float fadeInFactor = 1f - ToolBox.getPositionBetween(AudioStorage.fadeMusicTimer, 0f, AudioStorage.fadeMusicFadeTicks);
				if (fadeInFactor > 0f)
				{
					fadeOutFactor = 1f;
				}
				AudioStorage.musicTargetVolume = AudioStorage.lastPlayedMusicVolume * (fadeInFactor > 0f ? fadeInFactor : 1f) * fadeOutFactor;
				AudioStorage.fadeMusicTimer--;
				if (AudioStorage.fadeMusicTimer <= 0)
				{
					AudioStorage.musicTargetVolume = AudioStorage.lastPlayedMusicVolume;
					AudioStorage.fadeMusicPeriodRunning = false;
				}
			}
		}
		// This is the second way a queued track starts, and it also covers the intro-to-loop
		// handover. The live-sound count covers every sound, so any effect still playing delays
		// the queued track, and a looping track holds it back for as long as it plays.
		if (AudioStorage.m_isNextMusic && Main.m_soundEngine.m_soundsAlive == 0)
		{
			AudioStorage.playMusic(AudioStorage.m_nextMusicToPlay, 0f, AudioStorage.m_nextMusicTag, AudioStorage.m_nextMusicLoop);
			// playMusic set the target to 0 because 0f was passed in, so the stored volume
			// replaces it here and the first stage eases toward it.
			AudioStorage.musicTargetVolume = AudioStorage.m_nextMusicVolume;
			AudioStorage.m_isNextMusic = false;
		}
	}

	public static void loadSounds()
	{
		// Each HSound value is bound to the path written beside it, and the file name need not
		// match the enum name: LAPIN_ACTION_PETE_COURT02 loads the court03 file. Calling this
		// again reloads and overwrites every slot listed.
		AudioStorage.insertAudioClip(HSound.BIGBANG_MAIN_FULLMIX, "Audio/mp3/BigBang_Main_FullMix");
		AudioStorage.insertAudioClip(HSound.CHILI_WITHOUTVOCALS_01, "Audio/mp3/Chili_WithoutVocals_01");
		AudioStorage.insertAudioClip(HSound.BIGBANG_SPACEY_BASSPULSE64, "Audio/mp3/BigBang_Spacey_BassPulse64");
		AudioStorage.insertAudioClip(HSound.SFX_BATHIT_BAGUETTE_01, "Audio/wav/SFX_BatHit_Baguette_01");
		AudioStorage.insertAudioClip(HSound.SFX_BATHIT_GENERIC_01, "Audio/wav/SFX_BatHit_Generic_01");
		AudioStorage.insertAudioClip(HSound.SFX_BATHIT_GUITAR_03, "Audio/wav/SFX_BatHit_Guitar_03");
		AudioStorage.insertAudioClip(HSound.SFX_BATHIT_FISH_03, "Audio/wav/SFX_BatHit_Fish_03");
		AudioStorage.insertAudioClip(HSound.SFX_BATHIT_GOLF_01, "Audio/wav/SFX_BatHit_Golf_01");
		AudioStorage.insertAudioClip(HSound.SFX_BATHIT_SAUSAGE_01, "Audio/wav/SFX_BatHit_Sausage_01");
		AudioStorage.insertAudioClip(HSound.SFX_BATHIT_TENNIS_01, "Audio/wav/SFX_BatHit_Tennis_01");
		AudioStorage.insertAudioClip(HSound.SFX_BATHIT_TOILETPLUNGER_01, "Audio/wav/SFX_BatHit_ToiletPlunger_01");
		AudioStorage.insertAudioClip(HSound.SFX_BATHIT_PANNEAU_03, "Audio/wav/SFX_BatHit_Panneau_03");
		AudioStorage.insertAudioClip(HSound.LAPIN_ACTION_PETE_COURT01, "Audio/wav/lapin_action_pete_court01");
		AudioStorage.insertAudioClip(HSound.LAPIN_ACTION_PETE_COURT02, "Audio/wav/lapin_action_pete_court03");
		AudioStorage.insertAudioClip(HSound.LAPIN_ACTION_PETE_COURT03, "Audio/wav/lapin_action_pete_court04");
		AudioStorage.insertAudioClip(HSound.FLAMES_PHASE_1, "Audio/wav/flames_phase-1");
		AudioStorage.insertAudioClip(HSound.FLAMES_PHASE_2, "Audio/wav/flames_phase-2");
		AudioStorage.insertAudioClip(HSound.SFX_JETPACK_EMPTY_02, "Audio/wav/SFX_JetPack_Empty_02");
		AudioStorage.insertAudioClip(HSound.SFX_JETPACK_DIVERS_LOOP_02, "Audio/wav/SFX_JetPack_Divers_loop_02");
		AudioStorage.insertAudioClip(HSound.SFX_JETPACK_COLACAN_LOOP_02, "Audio/wav/SFX_JetPack_ColaCan_loop_02");
		AudioStorage.insertAudioClip(HSound.SFX_JETPACK_EXTINGUISH_LOOP_01, "Audio/wav/SFX_JetPack_Extinguish_loop_01");
		AudioStorage.insertAudioClip(HSound.SFX_JETPACK_HAIRDRYER_LOOP_02, "Audio/wav/SFX_JetPack_HairDryer_loop_02");
		AudioStorage.insertAudioClip(HSound.SFX_JETPACK_RUBBER_LOOP_02, "Audio/wav/SFX_JetPack_Rubber_loop_02");
		AudioStorage.insertAudioClip(HSound.SFX_JETPACK_SODA_LOOP_01, "Audio/wav/sfx_jetpack_soda_loop_01");
		AudioStorage.insertAudioClip(HSound.SFX_JETPACK_TURBINE_01, "Audio/wav/SFX_JetPack_Turbine_01");
		AudioStorage.insertAudioClip(HSound.COLLECT_ORB, "Audio/wav/collect_orb");
		AudioStorage.insertAudioClip(HSound.COLLECT_COIN, "Audio/wav/collect_coin");
		AudioStorage.insertAudioClip(HSound.COW_KICK_01, "Audio/wav/SFX_Cow_Hit_01");
		AudioStorage.insertAudioClip(HSound.EXPLOSION, "Audio/Wav/SFX_Bomb_explo_ah");
		AudioStorage.insertAudioClip(HSound.SFX_BLACKHOLE_LOOP, "Audio/Wav/SFX_BlackHole_Loop");
		AudioStorage.insertAudioClip(HSound.UI_NEWMISSION_01, "Audio/wav/UI_NewMission_01");
		AudioStorage.insertAudioClip(HSound.SFX_POPUP, "Audio/wav/sfx-popup");
		AudioStorage.insertAudioClip(HSound.BUTTON_SELECT_GALAXY, "Audio/wav/button_select_galaxy");
		AudioStorage.insertAudioClip(HSound.BUTTON, "Audio/Wav/button_select");
		AudioStorage.insertAudioClip(HSound.UI_UPGRADE_BAT_01, "Audio/wav/UI_Upgrade_Bat_01");
		AudioStorage.insertAudioClip(HSound.UI_UPGRADE_BAT_02, "Audio/wav/UI_Upgrade_Bat_02");
		AudioStorage.insertAudioClip(HSound.UI_UPGRADE_JETPACK_01, "Audio/wav/UI_Upgrade_JetPack_01");
		AudioStorage.insertAudioClip(HSound.UI_UPGRADE_JETPACK_02, "Audio/wav/UI_Upgrade_JetPack_02");
		AudioStorage.insertAudioClip(HSound.UI_INVALID_01, "Audio/wav/UI_Invalid_01");
		AudioStorage.insertAudioClip(HSound.ITEM_UPGRADE_1, "Audio/wav/item_upgrade-1");
		AudioStorage.insertAudioClip(HSound.ITEM_REWARD_GUITAR_002, "Audio/wav/item_reward_guitar_002");
		AudioStorage.insertAudioClip(HSound.STORE_BUY, "Audio/wav/store_buy");
		AudioStorage.insertAudioClip(HSound.CAT_FLY01, "Audio/wav/cat_fly01");
		AudioStorage.insertAudioClip(HSound.CAT_FLY02, "Audio/wav/cat_fly02");
		AudioStorage.insertAudioClip(HSound.CAT_FLY03, "Audio/wav/cat_fly03");
		AudioStorage.insertAudioClip(HSound.CAT_FLY04, "Audio/wav/cat_fly04");
		AudioStorage.insertAudioClip(HSound.VOX_RAB_HIT_01, "Audio/wav/VOX_Rab_Hit_01");
		AudioStorage.insertAudioClip(HSound.VOX_RAB_HIT_02, "Audio/wav/VOX_Rab_Hit_02");
		AudioStorage.insertAudioClip(HSound.VOX_RAB_HIT_03, "Audio/wav/VOX_Rab_Hit_03");
		AudioStorage.insertAudioClip(HSound.VOX_RAB_HIT_04, "Audio/wav/VOX_Rab_Hit_04");
		AudioStorage.insertAudioClip(HSound.SFX_COW_MOO_01, "Audio/wav/SFX_Cow_Moo_01");
		AudioStorage.insertAudioClip(HSound.VOIX_OH_01, "Audio/mp3/Voix_Oh_01");
		AudioStorage.insertAudioClip(HSound.VOIX_YEH_01, "Audio/mp3/Voix_Yeh_01");
		AudioStorage.insertAudioClip(HSound.VOIX_YEH_02, "Audio/mp3/Voix_Yeh_02");
		AudioStorage.insertAudioClip(HSound.VOX_RAB_BWA_98FR, "Audio/wav/VOX_Rab_Bwa_98fr");
		AudioStorage.insertAudioClip(HSound.CANNON_FIRE, "Audio/Wav/cannon_fire");
		AudioStorage.insertAudioClip(HSound.CANNON_LOOP, "Audio/Wav/cannon_rotating_loop");
		AudioStorage.insertAudioClip(HSound.DUCK_BOUNCE, "Audio/Wav/duck_bounce");
		AudioStorage.insertAudioClip(HSound.MISSION_COMPLETE_1_STAR, "Audio/mp3/1_Star_Total_Mix00");
		AudioStorage.insertAudioClip(HSound.MISSION_COMPLETE_2_STAR, "Audio/mp3/2_Star_Total_Mix00");
		AudioStorage.insertAudioClip(HSound.MISSION_COMPLETE_3_STAR, "Audio/mp3/3_Star_Total_Mix00");
		AudioStorage.insertAudioClip(HSound.MISSION_COMPLETE_WAIT, "Audio/Wav/wc_wait_02_Audio01");
		AudioStorage.insertAudioClip(HSound.PANEL_MOVE, "Audio/Wav/panel_move");
		AudioStorage.insertAudioClip(HSound.INVERSE_PLANET_SOUND, "Audio/Wav/planet_pulse_01");
		AudioStorage.insertAudioClip(HSound.UFO_SPIN, "Audio/Wav/ufo_spin");
	}

	public static void flushSounds()
	{
		// Only drops the array's references, so get returns null afterwards. It neither stops
		// playback nor unloads assets, and loadSounds must run again before any sound is played.
		for (int i = 0; i < MAX_FILES; i++)
		{
			if (AudioStorage.clips[i] != null)
			{
				AudioStorage.clips[i] = null;
			}
		}
	}
}
