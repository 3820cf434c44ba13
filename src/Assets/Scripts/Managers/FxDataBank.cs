using UnityEngine;

public class FxDataBank
{
	private static FxDataBank s_instance;

	private GameObject m_newItemFx;

	public static FxDataBank Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new FxDataBank();
			return s_instance;
		}
	}

	public void OnApplicationStarted()
	{
		m_newItemFx = Resources.Load("InGame/Fx/NewItemFx") as GameObject;
	}

	public void PlayNewItemFx(Vector3 p_position)
	{
		m_newItemFx.transform.position = p_position;
		m_newItemFx.active = true;
	}
}
