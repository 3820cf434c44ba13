/*
 * Keeps a fixed pool of AudioSource components on one host object and hands out pool slot indexes
 * as sound ids. playSound takes the first slot that is not playing. mute applies a shared mute
 * flag to non-music slots, and update recounts the playing slots.
 */
using UnityEngine;

public class FSoundEngine
{
	/// <summary>
	/// Incremented on each successful playSound and recomputed from isPlaying in update, so between
	/// updates it can still count sounds that have finished.
	/// </summary>
	public int m_soundsAlive;

	private AudioSource[] m_sources;
	private bool[] m_isMusic;
	private bool m_muted;

	public FSoundEngine(GameObject host, int maxSounds, int maxMusics)
	{
		m_sources = new AudioSource[maxSounds + maxMusics];
		m_isMusic = new bool[m_sources.Length];
		for (int i = 0; i < m_sources.Length; i++)
			m_sources[i] = host.AddComponent(typeof(AudioSource)) as AudioSource;
	}

	/// <summary>
	/// Returns the slot index, or -1 when clip is null or every source is busy. A slot is reused
	/// once its source stops, so a stored id can later point at another sound.
	/// </summary>
	public int playSound(AudioClip clip, float volume = 1f, bool loop = false, float delay = 0f, string tag = null, bool isMusic = false)
	{
		if (clip == null)
			return -1;
		for (int i = 0; i < m_sources.Length; i++)
		{
			if (m_sources[i].isPlaying)
				continue;
			m_sources[i].clip = clip;
			m_sources[i].loop = loop;
			// Music slots stay audible even while the engine is muted.
			m_sources[i].mute = m_muted && !isMusic;
			m_sources[i].volume = volume;
			m_isMusic[i] = isMusic;
			m_sources[i].PlayDelayed(delay);
			m_soundsAlive++;
			return i;
		}
		return -1;
	}

	public void setSoundVolume(int id, float volume)
	{
		if (id >= 0 && id < m_sources.Length)
			m_sources[id].volume = volume;
	}

	public void mute(bool muted, bool stopPlaying = true)
	{
		m_muted = muted;
		for (int i = 0; i < m_sources.Length; i++)
		{
			if (m_isMusic[i])
				continue;
			m_sources[i].mute = muted;
			if (muted && stopPlaying)
				m_sources[i].Stop();
		}
	}

	public void removeAllSounds()
	{
		for (int i = 0; i < m_sources.Length; i++)
		{
			m_sources[i].Stop();
		}
		m_soundsAlive = 0;
	}

	public void update()
	{
		int alive = 0;
		for (int i = 0; i < m_sources.Length; i++)
			if (m_sources[i].isPlaying)
				alive++;
		m_soundsAlive = alive;
	}
}
