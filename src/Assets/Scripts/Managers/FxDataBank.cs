/*
 * A lazily created singleton that loads one effect prefab from Resources and spawns copies of it
 * at given positions.
 */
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
		// Must run before PlayNewItemFx; Resources.Load returns null when nothing exists at the
		// path.
		m_newItemFx = Resources.Load("InGame/Fx/NewItemFx") as GameObject;
	}

	public void PlayNewItemFx(Vector3 p_position)
	{
		GameObject fx = (GameObject)Object.Instantiate(m_newItemFx, p_position, Quaternion.identity);
		fx.active = true;
	}
}
