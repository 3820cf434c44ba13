/*
 * Shows a looping credits roll read from the "Credits" text resource. loadCredits must run before
 * any instance is built, since createContent reads the static lines. The constructor lays each
 * line out top-down in its own font engine, bakes them into one entity and tilts it 40° about x.
 * update then slides it along its tilted local y, fades it by depth and snaps it back to the start
 * when fully faded.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreditScroller : UiEntityBase
{	
	FFontEngine m_fontEngine;
	
	static string[] lines;
	
	public Vector3 m_pos;
	
	public CreditScroller(FEntityEngine entityEngine)
	{
		m_entityEngine = entityEngine;
		
		// This font engine is owned by the scroller and torn down in destroy.
		m_fontEngine = new FFontEngine(ResourcesDataBank.Instance.ChineseFontMaterial, 10000, Main.m_mainCam, 0, true, new FCrop(0, 0, 0, 0), ResourcesDataBank.Instance.ChineseFontProperties, null, false, 1.0f);
		m_fontEngine.m_charSpacingScale = 1.0f;
		m_fontEngine.setGlobalScale(0.6f);
		
		m_pos = Main.m_mainCamTransform.position + new Vector3(0, -50, 20);
		
		createContent();
		m_entityId = m_fontEngine.createEntityFromEngineAndClear( m_entityEngine, Vector2.zero );
		
		if(m_entityId >= 0)
		{
			// init entity
			m_entityEngine.initEntityLogic(m_entityId, this);
			m_entityEngine.setEntityPhysicalScale( m_entityId, 0.1f );
		}
		
		m_entityEngine.setEntityPosition(m_entityId, m_pos);
		m_entityEngine.setEntityRotation(m_entityId, new Vector3(40, 0, -1));
		m_entityEngine.update();
			
		// The engine update runs first so that position and rotation are applied before this
		// 45-unit local lift.
		m_entityEngine.m_entities[m_entityId].visualData.m_transform.Translate(0, 45, 0);
	}
	
	public static void loadCredits()
	{
		string[] splitter = {"\n"};
		TextAsset creditsFile = Resources.Load("Credits") as TextAsset;
		lines = creditsFile.text.Split(splitter, System.StringSplitOptions.None);
	}
	
	public float createContent()
	{
		Vector2 pos = Vector2.zero;
		
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i];
			
			Color color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			float size = 1.0f;
			
			if(line.StartsWith("<"))
			{
				// The tag is always the first three characters; unknown tags are stripped but keep
				// the default grey at size 1.
				string tag = line.Substring(0,3);
				line = line.Remove(0,3);
				
				if(tag.Equals("<m>")) // medium
				{
					size = 1.8f;
				}
				else if(tag.Equals("<g>")) // green
				{
					color = Colors.tutTextColor;
					size = 1.3f;
				}
			}
			
			
			// TrimEnd with no characters removes trailing white space, such as the \r left by
			// splitting CRLF text on \n.
			int sId = m_fontEngine.createString(line.TrimEnd(new char[] { }), pos, size, FAlign.CENTER, FAlign.CENTER);
			m_fontEngine.setStringColor(sId, color);
			
			// Spacing scales with size: a <m> line moves the cursor down 90, a plain one 50.
			pos.y -= 50*size;
		}
		
		return Mathf.Abs(pos.y);
	}
	
	public override void update()
	{
		// Transform.Translate defaults to local space, so this moves along the tilted axis and
		// also changes z.
		m_entityEngine.m_entities[m_entityId].visualData.m_transform.Translate(0, 0.2f, 0);
		
		Vector3 pos = m_entityEngine.m_entities[m_entityId].visualData.m_transform.position;
		float alpha = 1-ToolBox.getPositionBetween(pos.z, 700, 1800);
		
		// Alpha reaches zero at the far end of the fade range; resetting there makes the roll
		// loop.
		if(alpha == 0)
		{
			m_entityEngine.m_entities[m_entityId].visualData.m_transform.position = m_pos;
		}
		m_entityEngine.setEntityAlpha(m_entityId, alpha);
	}
	
	public override void destroy()
	{
		m_entityEngine.removeEntity( m_entityId );
		m_fontEngine.destroy();
		
		m_fontEngine = null;
	}
}
