/*
 * Loads assets from Unity's Resources folders on first request and caches them by path for the
 * life of the single, lazily created instance. Each property names a fixed path and goes through
 * load. Only the first access to a path touches Resources; later accesses read the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourcesDataBank
{
	private static ResourcesDataBank s_instance;

	private Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();

	public static ResourcesDataBank Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new ResourcesDataBank();
			return s_instance;
		}
	}

	private T load<T>(string path) where T : Object
	{
		Object asset;
		// A failed load is logged and its null result is cached too, so the error is reported once
		// and later requests return null without retrying.
		if (!m_loaded.TryGetValue(path, out asset))
		{
			asset = Resources.Load(path);
			if (asset == null)
				FDebug.LogError("Loading resource failed: " + path);
			m_loaded[path] = asset;
		}
		// The cache is keyed by path alone; if the stored object is not a T, the as cast returns
		// null rather than throwing.
		return asset as T;
	}

	public Material SpriteSheetMaterial { get { return load<Material>("Materials/SpriteSheet"); } }
	public Material MenuSheetMaterial { get { return load<Material>("Materials/MenuSheet"); } }
	public Material MenuSheet3Material { get { return load<Material>("Materials/MenuSheet3"); } }
	public Material SolarSystemSheetMaterial { get { return load<Material>("Materials/SolarSystemSheet"); } }
	public Material TitleScreenSheetMaterial { get { return load<Material>("Materials/TitleScreenSheet"); } }
	public Material ShopSheetMaterial { get { return load<Material>("Materials/ShopSheet"); } }
	public Material UiBackgroundSheetMaterial { get { return load<Material>("Materials/UiBackgroundSheet"); } }
	public Material MenuBackgroundSheetMaterial { get { return load<Material>("Materials/MenuBackgroundSheet"); } }
	public Material TalvatixSheetMaterial { get { return load<Material>("Materials/TalvatixSheet"); } }
	public Material ControllerShortCutsMaterial { get { return load<Material>("Materials/ControllerShortCuts"); } }
	public Material BillyFontMaterial { get { return load<Material>("Fonts/BillyFont"); } }
	public Material RabbidsGoHomeFontMaterial { get { return load<Material>("Fonts/RabbidsGoHomeFont"); } }
	public Material ChineseFontMaterial { get { return load<Material>("Fonts/ChineseFont"); } }
	public TextAsset BillyFontProperties { get { return load<TextAsset>("Fonts/BillyFontProperties"); } }
	public TextAsset RabbidsGoHomeFontProperties { get { return load<TextAsset>("Fonts/RabbidsGoHomeFontProperties"); } }
	public TextAsset ChineseFontProperties { get { return load<TextAsset>("Fonts/ChineseFontProperties"); } }
}
