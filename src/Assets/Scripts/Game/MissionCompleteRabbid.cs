/*
 * Holds a hidden object attached to the mission-complete camera at an offset. playAnimation only
 * activates it, and destroy removes it.
 */
using UnityEngine;

public class MissionCompleteRabbid
{
	private GameObject m_gameObject;

	public MissionCompleteRabbid(Vector3 p_pos, int p_starCount)
	{
		m_gameObject = new GameObject("Mission Complete Rabbid " + p_starCount);
		m_gameObject.transform.parent = Main.m_missionCompleteCam.transform;
		m_gameObject.transform.position = Main.m_missionCompleteCam.transform.position + p_pos;
		m_gameObject.active = false;
	}

	public void playAnimation()
	{
		m_gameObject.active = true;
	}

	public void destroy()
	{
		GameObject.Destroy(m_gameObject);
	}
}
