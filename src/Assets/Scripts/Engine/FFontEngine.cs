/*
 * Draws text as fixed-width glyph sprites on its own sprite engine. Each string is identified by a
 * zero-size anchor sprite, and its glyphs are attached to that anchor as children. Drop-shadow
 * strings also get a shadow sprite for each glyph. Laying out a string again removes the old
 * glyphs and places new ones from the anchor's position, using the font's character width and line
 * height. createEntityFromEngineAndClear hands every anchor to an entity and then drops them from
 * the string table.
 */
using System.Collections.Generic;
using UnityEngine;

public class FFontEngine
{
	public class StringData
	{
		public string text;
		public float scale;
		public FAlign hAlign;
		public FAlign vAlign;
		public Color color = Color.white;
		public bool dropShadow;
		public List<int> glyphs = new List<int>();
		public List<int> shadowGlyphs = new List<int>();
	}

	/// <summary>
	/// The shadow colour is half-transparent black.
	/// </summary>
	private static readonly Color s_shadowColor = new Color(0f, 0f, 0f, 0.5f);

	public FSpriteEngine m_spriteEngine;
	public float m_charSpacingScale = 1f;
	public Dictionary<int, StringData> m_strings = new Dictionary<int, StringData>();

	private float m_globalScale = 1f;
	/// <summary>
	/// These defaults are used when the font properties give no charWidth or lineHeight.
	/// </summary>
	private float m_charWidth = 20f;
	private float m_lineHeight = 32f;

	public FFontEngine(Material material, int maxChars, Camera camera, int layer, bool isWorldSpace, FCrop crop, TextAsset fontProperties, Shader shader, bool isDynamic, float lineSpacing)
	{
		m_spriteEngine = new FSpriteEngine(material, camera, layer, maxChars, 1024, 1024, isWorldSpace, isDynamic, shader);
		if (fontProperties != null)
		{
			// Each line holds a key and a number separated by a space, parsed with the invariant
			// culture so a dot is the decimal separator. Short lines and unknown keys are skipped.
			foreach (string line in fontProperties.text.Split('\n'))
			{
				string[] parts = line.Trim().Split(' ');
				if (parts.Length < 2)
					continue;
				if (parts[0] == "charWidth")
					m_charWidth = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
				else if (parts[0] == "lineHeight")
					m_lineHeight = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}

	public FFontEngine(Material material, int maxChars, Camera camera, int layer, bool isWorldSpace, FCrop crop, TextAsset fontProperties)
		: this(material, maxChars, camera, layer, isWorldSpace, crop, fontProperties, null, true, 1f)
	{
	}

	public void setGlobalScale(float scale)
	{
		m_globalScale = scale;
	}

	public float getStringWidth(string text, float scale)
	{
		// Counts every character, spaces included; for example, 5 characters with charWidth 20,
		// scale 0.5 and the other factors at 1 give 50.
		return text.Length * m_charWidth * m_charSpacingScale * scale * m_globalScale;
	}

	public int createString(string text, Vector2 pos, float scale, FAlign hAlign = FAlign.LEFT, FAlign vAlign = FAlign.CENTER)
	{
		return addString(new StringData(), text, pos, scale, hAlign, vAlign);
	}

	private int addString(StringData data, string text, Vector2 pos, float scale, FAlign hAlign, FAlign vAlign)
	{
		// The anchor's sprite id becomes the string id; returns -1 when the sprite engine is full.
		int anchorId = m_spriteEngine.addSprite(pos, new FFrame(0, 0, 0, 0));
		if (anchorId < 0)
			return -1;
		m_strings[anchorId] = data;
		createString(anchorId, text, scale, hAlign, vAlign);
		return anchorId;
	}

	public void createString(int id, string text, float scale, FAlign hAlign, FAlign vAlign)
	{
		StringData data;
		if (!m_strings.TryGetValue(id, out data))
			return;
		// Removing the old glyph and shadow sprites first is what lets a second call replace the
		// text rather than add to it.
		foreach (int glyph in data.glyphs)
			m_spriteEngine.removeSprite(glyph);
		foreach (int glyph in data.shadowGlyphs)
			m_spriteEngine.removeSprite(glyph);
		data.glyphs.Clear();
		data.shadowGlyphs.Clear();
		data.text = text;
		data.scale = scale;
		data.hAlign = hAlign;
		data.vAlign = vAlign;
		m_spriteEngine.setSpriteVisibility(id, true, false);

		Vector3 anchor = m_spriteEngine.getSpritePosition(id);
		float width = getStringWidth(text, scale);
		float step = m_charWidth * m_charSpacingScale * scale * m_globalScale;
		float height = m_lineHeight * scale * m_globalScale;
		// The horizontal start is 0 for LEFT, minus half the width for CENTER and minus the full
		// width for RIGHT. The vertical offset is minus half a line for TOP, plus half a line for
		// BOTTOM and 0 otherwise.
		float x = hAlign == FAlign.CENTER ? -width * 0.5f : (hAlign == FAlign.RIGHT ? -width : 0f);
		float y = vAlign == FAlign.TOP ? -height * 0.5f : (vAlign == FAlign.BOTTOM ? height * 0.5f : 0f);
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == ' ')
				continue;
			// Glyph i is centred at x + step*(i+0.5). For example, CENTER with 4 characters and
			// step 20 gives x = -40 and centres at -30, -10, 10 and 30. Spaces keep their slot but
			// get no sprite.
			Vector3 glyphPos = anchor + new Vector3(x + step * (i + 0.5f), y, 0f);
			if (data.dropShadow)
				data.shadowGlyphs.Add(addGlyph(id, glyphPos + new Vector3(2f, -2f, 0.1f) * scale, scale, s_shadowColor));
			data.glyphs.Add(addGlyph(id, glyphPos, scale, data.color));
		}
	}

	private int addGlyph(int anchorId, Vector3 pos, float scale, Color color)
	{
		// Every glyph gets the same frame whatever the character, sized to the font's cell.
		int glyph = m_spriteEngine.addSprite(pos, new FFrame(0, 0, m_charWidth, m_lineHeight));
		if (glyph >= 0)
		{
			m_spriteEngine.setSpriteScale(glyph, scale * m_globalScale);
			m_spriteEngine.setSpriteColor(glyph, color);
			m_spriteEngine.attachSprite(glyph, anchorId);
		}
		return glyph;
	}

	public int createDropShadowString(string text, Vector2 pos, float scale, Color color, FAlign hAlign, FAlign vAlign)
	{
		StringData data = new StringData();
		data.dropShadow = true;
		data.color = color;
		return addString(data, text, pos, scale, hAlign, vAlign);
	}

	public void updateDropShadowString(int id, string text, float scale, Color color, FAlign hAlign, FAlign vAlign)
	{
		StringData data;
		if (!m_strings.TryGetValue(id, out data))
			return;
		data.color = color;
		// The colour is stored first because createString reads data.color for the new glyphs.
		createString(id, text, scale, hAlign, vAlign);
	}

	public void setStringColor(int id, Color color)
	{
		StringData data;
		if (!m_strings.TryGetValue(id, out data))
			return;
		data.color = color;
		// Only the main glyphs are recoloured; shadow glyphs keep their colour.
		foreach (int glyph in data.glyphs)
			m_spriteEngine.setSpriteColor(glyph, color);
	}

	public void setStringVisibility(int id, bool visible)
	{
		m_spriteEngine.setSpriteVisibility(id, visible, true);
	}

	public void removeStringWithAnchor(int id)
	{
		m_spriteEngine.removeSprite(id);
		m_strings.Remove(id);
	}

	public int createEntityFromEngineAndClear(FEntityEngine entityEngine, Vector2 pos)
	{
		int entityId = entityEngine.addEntity(EntityType.UiElement, pos);
		// Every anchor is attached to the new entity with inheritAlpha. The table is cleared even
		// when no entity could be created, so these strings can no longer be updated by id.
		if (entityId >= 0)
			foreach (int anchorId in m_strings.Keys)
				entityEngine.addEntitySprite(entityId, anchorId, m_spriteEngine, true);
		m_strings.Clear();
		return entityId;
	}

	public void update()
	{
		m_spriteEngine.update();
	}

	public void clear()
	{
		m_spriteEngine.clear();
		m_strings.Clear();
	}

	public void destroy()
	{
		// Clears the strings and sprites before destroying the sprite engine itself.
		clear();
		m_spriteEngine.destroy();
	}
}
