/*
 * Tracks named numeric statistics, either in memory for this session or persisted in PlayerPrefs.
 * It also times durations: StartTimerTracker notes the real time, and StopTimerTracker adds the
 * elapsed seconds to the field in the store that was chosen at start.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager
{
	public enum TrackingField
	{
		CollectedCoins,
		BoughtCoinCount,
		BoughtHelmetCount,
		BatUpgradeLevel,
		JetpackUpgradeLevel,
		StayedInShopWithoutBuyingDuration
	}

	private static AchievementManager s_instance;

	private Dictionary<TrackingField, float> m_sessionValues = new Dictionary<TrackingField, float>();
	private Dictionary<TrackingField, float> m_timerStarts = new Dictionary<TrackingField, float>();
	private Dictionary<TrackingField, bool> m_timerSessionOnly = new Dictionary<TrackingField, bool>();

	public static AchievementManager Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new AchievementManager();
			return s_instance;
		}
	}

	/// <summary>
	/// A session field that was never set reads as 0. Persisted fields use the key "Tracking_" plus
	/// the enum name, for example "Tracking_CollectedCoins".
	/// </summary>
	private float getTrackingField(TrackingField p_field, bool p_sessionOnly)
	{
		if (p_sessionOnly)
		{
			float value;
			m_sessionValues.TryGetValue(p_field, out value);
			return value;
		}
		return PlayerPrefs.GetFloat("Tracking_" + p_field);
	}

	public void TrackField(TrackingField p_field, float p_value, bool p_sessionOnly)
	{
		if (p_sessionOnly)
			m_sessionValues[p_field] = p_value;
		else
			PlayerPrefs.SetFloat("Tracking_" + p_field, p_value);
	}

	public void IncrementTrackingField(TrackingField p_field, float p_value, bool p_sessionOnly)
	{
		TrackField(p_field, getTrackingField(p_field, p_sessionOnly) + p_value, p_sessionOnly);
	}

	/// <summary>
	/// Start must come before Reset or Stop for the same field, because those read the dictionaries
	/// it fills. Real time is used, so time spent paused still counts.
	/// </summary>
	public void StartTimerTracker(TrackingField p_field, bool p_reset, bool p_sessionOnly)
	{
		if (p_reset)
			TrackField(p_field, 0f, p_sessionOnly);
		m_timerStarts[p_field] = Time.realtimeSinceStartup;
		m_timerSessionOnly[p_field] = p_sessionOnly;
	}

	public void ResetTimerTracker(TrackingField p_field)
	{
		TrackField(p_field, 0f, m_timerSessionOnly[p_field]);
		m_timerStarts[p_field] = Time.realtimeSinceStartup;
	}

	public void StopTimerTracker(TrackingField p_field)
	{
		// For example, starting at 10.0 s and stopping at 12.5 s adds 2.5 to the field. The start
		// entry is then removed, so a second Stop without a new Start fails.
		IncrementTrackingField(p_field, Time.realtimeSinceStartup - m_timerStarts[p_field], m_timerSessionOnly[p_field]);
		m_timerStarts.Remove(p_field);
	}
}
