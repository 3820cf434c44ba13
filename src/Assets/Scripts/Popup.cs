/*
 * Value type bundling a popup's kind, texts, image, action, pause flag, pulse targets, callback
 * and box geometry.
 */
using System.Collections.Generic;
using UnityEngine;

public struct Popup
{
	public delegate void CallbackDelegate(bool p_beforeDisplay);

	public PopupType type;

	public string text;

	public string title;

	public string button1Text;

	public string button2Text;

	public string imageFilename;

	public int val;

	public PopupAction m_action;

	public bool m_pauseGameWhileDisplayed;

	/// <summary>
	/// Copying this struct copies the list references, so copies share and change the same lists.
	/// </summary>
	public List<int> m_pulseEntityIds;

	public List<FEntityEngine> m_pulseEntityEngines;

	public Popup.CallbackDelegate m_callback;

	public float m_boxPositionX;

	public float m_boxPositionY;

	public float m_boxWidth;

	public float m_boxHeight;
}
