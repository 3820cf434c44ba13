/*
 * Centres the main camera on the flying rabbid, pulled back by the zoom distance, and matches the
 * far clip plane to that distance.
 */
using UnityEngine;

public class GameCamera
{
	public float m_zoomDistance = 1500f;

	public void FollowFlyingRabbit()
	{
		FlyingRabbid rabbid = Main.m_gameScene.m_flyingRabbid;
		Main.m_mainCamTransform.position = new Vector3(rabbid.m_pos.x, rabbid.m_pos.y, -m_zoomDistance);
		Main.UpdateCameraFarClipPlane(m_zoomDistance);
	}
}
