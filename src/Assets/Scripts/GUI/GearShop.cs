/*
 * Runs a three-tab shop screen. Tab 0 shows the bat and rocket upgrade gadgets, tab 1 is a
 * scrolling helmet list and tab 2 is a scrolling list of coin packs charged through IAP; both
 * lists are drawn by a separate camera clipped to the scroller frame. createShop builds the
 * engines, camera, gear table and tabs and then calls setActiveCategory. updateShop must run every
 * frame to read controller and touch input, scroll the list camera, react to released buttons and
 * run upgrade purchases. removeShop tears everything down and sets m_selectedCategory back to -1.
 * Controller navigation is done by name: ControllerMapping.selectedButton holds the focused name
 * and buttonDict maps names to button objects.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public static class GearShop
{
    /// <summary>
    /// Tab count. Indices 0, 1 and 2 are treated throughout as upgrades, helmets and coins, and
    /// m_catButtons and gearCountInCat are sized by it.
    /// </summary>
    public	const int				GEAR_CATEGORIES	= 3;
    /// <summary>
    /// Row limit per category. addGear indexes s_gears directly, so a 31st row in one category
    /// would throw IndexOutOfRangeException. The two scroller button arrays share this size, and
    /// their slot numbers are row numbers.
    /// </summary>
    private const int				MAX_GEARS_PER_CAT = 30;
    /// <summary>
    /// Gear table indexed [category, row]. addGear fills rows 0..gearCountInCat[category]-1 in
    /// insertion order. Row order is also list order on screen and, for coins, the IAP.Type cast in
    /// updateShop.
    /// </summary>
    public static GearItem[,]       s_gears			= new GearItem[GEAR_CATEGORIES, MAX_GEARS_PER_CAT];
    /// <summary>
    /// Filled row count per category, which is also the next free row index for addGear. Category 0
    /// stays at 0 because upgrades use gadgets instead of list rows.
    /// </summary>
    public static int[]             gearCountInCat	= new int[GEAR_CATEGORIES];
    /// <summary>
    /// Set by removeShop to the tab that was open when the shop closed.
    /// </summary>
    public static int               m_lastSelectedCategory;
    /// <summary>
    /// -1 means no tab has been chosen. createShop turns -1 into 0, and any other value left here
    /// before createShop opens on that tab. setActiveCategory treats -1 as the first-call case, and
    /// removeShop writes -1 back.
    /// </summary>
    public static int               m_selectedCategory				= -1;
    private static FEntityEngine    m_entityEngine;
    private static FSpriteEngine    m_spriteEngine;
    private static FSpriteEngine    m_spriteEngine3;
    public static  FSpriteEngine    m_shopSpriteEngine;
    /// <summary>
    /// Entity that carries the scroller frame and knob sprites, or -1 while none exists. It is
    /// created the first time a list tab opens and removed when tab 0 opens again.
    /// </summary>
    private static int              m_scrollerFrameEntityId			= -1;
    /// <summary>
    /// Knob sprite on the frame entity. It is moved by createScrollerContent and by the scroll code
    /// in updateShop, and reset to -1 together with the frame.
    /// </summary>
    private static int              m_scrollerKnobSpriteId			= -1;
    /// <summary>
    /// Frame position relative to the screen centre, in the entity engine's coordinates. It is
    /// computed once in createShop.
    /// </summary>
    private static Vector2          m_scrollerPos;
    private static float            m_scrollerButtonHeight;
    /// <summary>
    /// Total height of all list rows in scroller camera space. createScrollerContent rebuilds it,
    /// and it sets the lower scroll limit.
    /// </summary>
    private static float            m_scrollerContentHeight;
    private static float            m_scrollerScale;
    /// <summary>
    /// Pixel rectangle the scroller camera draws into. Its height also sets the knob's travel
    /// range.
    /// </summary>
    private static Rect             m_scrollerBounds;
    /// <summary>
    /// Screen size divided by scroller rect size. It converts the visible height into camera units
    /// for the scroll limit. Example: a 1920 px wide screen and a 250 px wide rect give 7.68 on x.
    /// </summary>
    private static Vector2          m_scrollerCamScale;
    private static Camera           m_scrollerCam;
    /// <summary>
    /// Base camera position. createScrollerCam scales it by half the global size scale, and its z
    /// also fixes the far clip distance.
    /// </summary>
    private static Vector3          m_scrollerCamPos				= new Vector3(0f, 0f, -250f);
    /// <summary>
    /// Entity, sprite and font engines bound to the scroller camera. Everything they draw appears
    /// only inside m_scrollerBounds and moves when that camera translates.
    /// </summary>
    private static FEntityEngine    m_scrollerEntityEngine;
    private static FSpriteEngine    m_scrollerSpriteEngine;
    private static FFontEngine      m_scrollerFontEngine;
    private static FFontEngine      m_infoFontEngine;
    /// <summary>
    /// Payment info line. It is visible only while the coin tab is active.
    /// </summary>
    private static int              m_infoTextId					= -1;
    /// <summary>
    /// True while a touch counts for dragging the list this frame.
    /// </summary>
    private static bool             m_scrollerCanMove;
    /// <summary>
    /// Drag accumulated during the current touch. Once it passes a threshold, pressed rows are
    /// released so that a drag is not read as a tap.
    /// </summary>
    private static float            m_scrollerMoveDist;
    /// <summary>
    /// Camera translation applied each frame. Touch drags set it and it decays by 0.8 per frame,
    /// while a controller step sets one row height and it is zeroed right after use.
    /// </summary>
    private static float            m_scrollerMoveSpeed;
    private static float            m_scrollerWidth;
    private static float            m_scrollerHeight;
    public  static MenuHeaderBar    m_headerBar;
    private static MenuPanelHoriz   m_panel;
    /// <summary>
    /// Row background buttons indexed by row, or null where no row exists. createButtonDictionary,
    /// handleScroll and updateShop all index this array by row.
    /// </summary>
    private static MenuButton[]     m_scrollerButton				= new MenuButton[MAX_GEARS_PER_CAT];
    /// <summary>
    /// Buy button per row. It stays null for an owned helmet with no formatted price, and
    /// updateShop and the confirm key check for that.
    /// </summary>
    private static MenuButton[]     m_scrollerBuyButton				= new MenuButton[MAX_GEARS_PER_CAT];
    private static ImageButton      button_l1_long;
    private static ImageButton      button_r1_long;
    /// <summary>
    /// Set when controller navigation moves onto a helmet row. updateShop then treats that row's
    /// release as a preview even when the helmet is owned. It is cleared at the end of every
    /// updateShop call.
    /// </summary>
    private static bool             dPadButtonPressed				= false;
    public  static CoinCounter      m_coinCounter;
    /// <summary>
    /// Tab buttons. createShop replaces the array on each opening.
    /// </summary>
    private static MenuButton[]     m_catButtons					= new MenuButton[GEAR_CATEGORIES];
    private static Color            s_categoryColor					= Color.white;
    /// <summary>
    /// Text colour of the selected tab. The coin tab uses s_selectedCategoryCoinColor instead.
    /// </summary>
    private static Color            s_selectedCategoryColor			= new Color(0.265f, 0.41f, 0.025f);  
    private static Color            s_selectedCategoryCoinColor		= new Color(0.5f, 0.36f, 0f);
    /// <summary>
    /// Vertical shift for the selected tab. It is applied at half size at creation and, scaled by
    /// the button scale, when tabs switch.
    /// </summary>
    private static Vector2          s_selectedCategoryButtonOffset	= new Vector2(0f, 17f);
    private static Color            s_instockTextColor				= new Color(0.265f, 0.41f, 0.025f);
    private static Color            s_itemColor						= new Color(0.265f, 0.41f, 0.025f);
    private static Color            s_coinItemTextColor				= Color.yellow;
    private static Color            s_coinPriceColor				= ToolBox.getDoubleColor(255, 223, 00, 255);
    private static Color            s_priceColor					= ToolBox.getDoubleColor(000, 127, 14, 255);
    private static Color            s_buyInProgressPriceColor		= ToolBox.getDoubleColor(093, 178, 1, 255);
    /// <summary>
    /// Scale for row art. It also sets the row height and, through that, the row spacing and scroll
    /// step.
    /// </summary>
    private static float            s_itemLineScale					= 1f;
    public  static MenuUpgradeGadget m_upgradeRocket;
    public  static MenuUpgradeGadget m_upgradeBat;
    public static UpgradeScreenRabbit m_rabbit;
    /// <summary>
    /// Pending level-up animations. The flag is set when a purchase crosses an item level, and
    /// updateShop counts the matching counter to 20 before running the upgrade.
    /// </summary>
    private static bool             m_upgradeBatToNextLevel			= false;
    private static bool             m_upgradeRocketToNextLevel		= false;
    private static int              m_batCounter					= 0;
    private static int              m_rocketCounter					= 0;
    /// <summary>
    /// When false, tab switching is refused, handleKeys ignores navigation and updateShop keeps
    /// forcing controller focus onto the bat upgrade.
    /// </summary>
    private static bool             s_canChangeCategory				= true;
    /// <summary>
    /// When false, the rocket upgrade button is kept inactive in UpdateUpgradeShop.
    /// </summary>
    private static bool             s_canUpgradeJetpack				= true;
    /// <summary>
    /// Hat currently worn by the preview rabbit. It can differ from the saved player hat while an
    /// unbought helmet is being previewed.
    /// </summary>
    private static GearId           s_selectedHat;
    /// <summary>
    /// Mirrors the PlayerPrefs "GearsUnlock" value of 1. While true, initGears adds the five extra
    /// helmets through unlockGears.
    /// </summary>
    private static bool             m_areGearUnlocked				= false;
    /// <summary>
    /// Screen rectangle inside which a moving touch may drag the list. It is set in createShop from
    /// the screen height.
    /// </summary>
    public static Rect              touchbox;
    public static List<ConsumeItem> consumeItems					= new List<ConsumeItem>();

    /// <summary>
    /// Navigation name to button map. Values are stored as object and cast to MenuButton on use, so
    /// every entry that gets selected must be a MenuButton. The keys must match the names
    /// ControllerMapping.getID returns.
    /// </summary>
    static Dictionary<string, object> buttonDict						= new Dictionary<string, object>();
    /// <summary>
    /// Focused name and target name for the current key press. They are refreshed from
    /// ControllerMapping at the start of handleKeys and again inside handleScroll.
    /// </summary>
    private static string            selectedButton;
    private static string            nextButton;
    /// <summary>
    /// Set when a down press leaves the list focus on row 1, and cleared by an up press on row 0.
    /// The jump from row 0 up to the coin counter in handleScroll requires it to be false.
    /// </summary>
    private static bool              check								= false;    
    /// <summary>
    /// prevCat and currentCat compare the tab between key presses. A difference makes handleKeys
    /// call resetValues before handling the key.
    /// </summary>
    private static int				 currentCat							= 0;
    private static int				 prevCat							= 0;
    /// <summary>
    /// Row focused by the controller in the list, or -1 while focus is outside the list. It is kept
    /// in step with rows tapped or bought in updateShop.
    /// </summary>
    private static int				 selectedScrollButton				= -1;
    /// <summary>
    /// Keeps the scroll and row handling in updateShop running once controller scrolling has
    /// started, even if the frame entity check would skip it.
    /// </summary>
    private static bool				 canScroll							= false;
    /// <summary>
    /// The first up press that reaches row 0 only focuses it. Later up presses there also scroll
    /// the camera up by one row.
    /// </summary>
    private static bool				 firstEnter							= false;

    #region Public_properties
    /// <summary>
    /// Write-only switch for s_canChangeCategory.
    /// </summary>
    public static bool CanChangeCategory 
	{
        set { s_canChangeCategory = value; }
    }
    /// <summary>
    /// Write-only switch for s_canUpgradeJetpack.
    /// </summary>
    public static bool CanUpgradeJetpack {
        set { s_canUpgradeJetpack = value; }
    }
    #endregion

    /// <summary>
    /// Builds the whole shop and must run before updateShop. The order matters: the scroller camera
    /// and its engines exist before setActiveCategory because that call builds list content with
    /// them, and createButtonDictionary runs after it so the gadgets or rows it registers already
    /// exist.
    /// </summary>
    public static void createShop(FEntityEngine entityEngine, FSpriteEngine spriteEngine, FSpriteEngine spriteEngine3, FSpriteEngine p_shopSpriteEngine)
    {
        //Initialize everything above the lower main bar. This prevents touching since the touch is not recognized by the scroller
        float boxX = Screen.width - (Screen.height * 0.91665994f);
        float boxY = Screen.height * 0.18939f;
        float boxWidth = Screen.height * 0.79545f;
        float boxHeight = Screen.height * 0.60606f;
        touchbox = new Rect(boxX, boxY, boxWidth, boxHeight);
        
        m_entityEngine = entityEngine;
        m_spriteEngine = spriteEngine;
        m_spriteEngine3 = spriteEngine3;
        m_shopSpriteEngine = p_shopSpriteEngine;
        // Scroller art is drawn at half size, and every scroller dimension below multiplies by
        // this factor.
        m_scrollerScale = 0.5f;

        // The preview hat starts as the saved hat, and its prefab is loaded so the rabbit can wear
        // it.
        s_selectedHat = RabbidItems.getPlayerSelectedHat();
        RabbidItems.loadHatPrefab(s_selectedHat);

        // Read before initGears, because initGears uses the flag to add the extra helmets.
        if (PlayerPrefs.GetInt("GearsUnlock") == (int)1)
        {
            m_areGearUnlocked = true;
        }
        initGears();
        m_headerBar = new MenuHeaderBar(null, true, m_entityEngine, m_spriteEngine3, Main.m_fontEngineSmall);
        m_coinCounter = new CoinCounter(new Vector2(Screen.width * 0.5f - 12f * Main.m_globalSizeScale, Screen.height * 0.5f - 18f * Main.m_globalSizeScale), m_entityEngine, m_spriteEngine, Main.m_fontEngineSmall, 0f, m_shopSpriteEngine, 0);
        // The levels on entering are recorded as item level plus one. The leaving values start
        // equal here and are refreshed each frame by UpdateUpgradeShop.
        MSDKTracking.battingLVLEntering = RabbidItems.getBatItemLevel(false) + 1;
        MSDKTracking.propelerLVLEntering = RabbidItems.getRocketItemLevel(false) + 1;
        MSDKTracking.battingLVLLeaving = MSDKTracking.battingLVLEntering;
        MSDKTracking.propelerLVLLeaving = MSDKTracking.propelerLVLEntering;

        FFrame frame = FrameData.get(SpriteFrame.SHOP_SCROLLER_BOUNDS);
        // Usable list area is the frame art minus fixed margins, scaled. Example: a 600 unit wide
        // frame with global scale 1 gives (600-100)*0.5 = 250.
        m_scrollerWidth = ((frame.width - 100f)) * m_scrollerScale * Main.m_globalSizeScale;
        m_scrollerHeight = ((frame.height - 67f)) * m_scrollerScale * Main.m_globalSizeScale;
        m_scrollerPos = new Vector2((Screen.width * 0.5f) - (frame.width * 0.5f) * m_scrollerScale * Main.m_globalSizeScale + (5f * m_scrollerScale * Main.m_globalSizeScale), 40f * m_scrollerScale * Main.m_globalSizeScale);
        // Converts the frame area to a pixel rectangle for the camera by adding half the screen
        // size. It then shifts the rectangle left by 30 and up by 11.5 scaled units to match the
        // frame art.
        m_scrollerBounds = new Rect((Screen.width * 0.5f) + m_scrollerPos.x - (m_scrollerWidth * 0.5f) - (30f * m_scrollerScale) * Main.m_globalSizeScale, (Screen.height * 0.5f) + m_scrollerPos.y - (m_scrollerHeight * 0.5f) + (11.5f * m_scrollerScale) * Main.m_globalSizeScale, m_scrollerWidth, m_scrollerHeight);
        m_scrollerCamScale = new Vector2(Screen.width / m_scrollerBounds.width, Screen.height / m_scrollerBounds.height);
        m_scrollerCam = createScrollerCam(m_scrollerBounds);
        // Overrides the depth of 1 that createScrollerCam sets.
        m_scrollerCam.depth = 0f;
        // These engines take the scroller camera, so their sprites and text are drawn only through
        // it and are clipped to m_scrollerBounds.
        m_scrollerEntityEngine = new FEntityEngine(100, m_scrollerCam, 9);
        m_scrollerSpriteEngine = new FSpriteEngine(p_shopSpriteEngine.m_material, m_scrollerCam, 9, 200, 0x7c8, 0x58a, false, true, null);
        m_scrollerFontEngine = new FFontEngine(ResourcesDataBank.Instance.BillyFontMaterial, 0x3e8, m_scrollerCam, 9, false, new FCrop(0, 0, 0, 0), ResourcesDataBank.Instance.BillyFontProperties, null, true, 1f);
        m_scrollerFontEngine.m_charSpacingScale = 1f;
        m_scrollerFontEngine.setGlobalScale(0.6f);
        m_scrollerContentHeight = 0f;
        // The info text uses the main camera, so it is not clipped to the list area and does not
        // scroll.
        m_infoFontEngine = new FFontEngine(ResourcesDataBank.Instance.ChineseFontMaterial, 10000, Main.m_mainCam, 8, false, new FCrop(0, 0, 0, 0), ResourcesDataBank.Instance.ChineseFontProperties, null, true, 1.1f);
        m_infoFontEngine.m_charSpacingScale = 1f;
        m_infoFontEngine.setGlobalScale(0.6f);
        Vector2 pos = new Vector2(m_scrollerPos.x - 140f * Main.m_globalSizeScale, -Screen.height * 0.5f + 65f * Main.m_globalSizeScale);
        m_infoTextId = m_infoFontEngine.createString(Strings.get(StringID.SHOP_PAYMENT_INFO), pos, 0.4f * Main.m_globalSizeScale);
        m_infoFontEngine.setStringColor(m_infoTextId, Color.white);
        // Hidden until the coin tab is opened. setActiveCategory toggles it.
        m_infoFontEngine.setStringVisibility(m_infoTextId, false);
        m_scrollerCanMove = false;

        if (m_selectedCategory == -1)
        {
            m_selectedCategory = 0;
        }
        // Loads the navigation table that ControllerMapping.getID consults later for the
        // "GearShop" state.
        ControllerMapping.loadControllerMappings("GearShop");
        m_catButtons = new MenuButton[GEAR_CATEGORIES];
        m_panel = new MenuPanelHoriz(new Vector2(0f, -(Screen.height * 0.5f + 38f * Main.m_globalSizeScale)), 14, m_entityEngine, p_shopSpriteEngine, Main.m_fontEngineSmall);
        // Tabs are 87 units wide, and offsetX is the width of the whole row, used to centre it.
        // Example at scale 1: offsetX 261, so tab centres are at x -87, 0 and 87.
        float width = 87f * Main.m_globalSizeScale;
        float offsetX = width * m_catButtons.Length;

        for (int i = 0; i < m_catButtons.Length; i++)
        {
            string text = string.Empty;
            if (i == 0)
            {
                text = Strings.get(StringID.SHOP_CATEGORY_UPGRADES);
            }
            else if (i == 1)
            {
                text = Strings.get(StringID.SHOP_CATEGORY_HELMETS);
            }
            else
            {
                text = Strings.get(StringID.SHOP_CATEGORY_COINS);
            }
            // The last tab uses its own frame pair, and its text offset differs below.
            SpriteFrame tabFrame = (i != (m_catButtons.Length - 1)) ? SpriteFrame.SHOP_NORMAL_TAB_BUTTON : SpriteFrame.SHOP_LAST_TAB_BUTTON;
            SpriteFrame selectedTabFrame = (i != (m_catButtons.Length - 1)) ? SpriteFrame.SHOP_NORMAL_TAB_BUTTON_SELECTED : SpriteFrame.SHOP_LAST_TAB_BUTTON_SELECTED;
            // All tabs are raised 50 units. The initially selected tab gets half of
            // s_selectedCategoryButtonOffset on top, which is 8.5 units at scale 1.
            m_catButtons[i] = m_panel.addBasicButton(text, (((i == m_selectedCategory) ? (s_selectedCategoryButtonOffset * Main.m_globalSizeScale * 0.5f) : Vector2.zero) + (Vector2.up * 50f * Main.m_globalSizeScale)) + new Vector2(-offsetX * 0.5f + width * i + width * 0.5f, 0f), 1f, 1f, 0.8f, false, tabFrame, false, null, 0.7f);
            m_catButtons[i].setTextOffset(new Vector2((i == (m_catButtons.Length - 1)) ? 20f : -8f, -20f) * Main.m_globalSizeScale * 0.5f);
            // Pressed and inactive frames both use the selected art. The current tab is set
            // inactive, so it shows that art.
            m_catButtons[i].setPressedFrame(FrameData.get(selectedTabFrame));
            m_catButtons[i].setInActiveFrame(FrameData.get(selectedTabFrame));
        }
        // L1 and R1 use the tab layout formula in a five-slot row, negated so that they mirror it.
        // Example at scale 1: L1 lands at x -174 and R1 at x 174, both 60 units up, then moved
        // down to the bottom bar.
        float l1r1offsetX = width * (m_catButtons.Length + 2);
        FFrame l1r1frame = FrameData.get(SpriteFrame.CONTROLLER_BUTTON_L1_LONG);
        Vector2 l1pos = -((Vector2.up * -60f * Main.m_globalSizeScale) + new Vector2(-l1r1offsetX * 0.5f + width * (m_catButtons.Length + 1) + width * 0.5f, 0f));
        l1pos.y += -Screen.height * 0.5f - 38f * Main.m_globalSizeScale;
        button_l1_long = new ImageButton(l1r1frame, l1pos, 0.75f, m_entityEngine, Main.m_shortCutSpriteEngine);
        l1r1frame = FrameData.get(SpriteFrame.CONTROLLER_BUTTON_R1_LONG);
        Vector2 r1pos = -((Vector2.up * -60f * Main.m_globalSizeScale) + new Vector2(-l1r1offsetX * 0.5f + width * 0f + width * 0.5f, 0f));
        r1pos.y += -Screen.height * 0.5f - 38f * Main.m_globalSizeScale;
        button_r1_long = new ImageButton(l1r1frame, r1pos, 0.75f, m_entityEngine, Main.m_shortCutSpriteEngine);

        // Both shortcut images start inactive.
        button_l1_long.active = false;
        button_r1_long.active = false;

        m_panel.animateIn();
        m_rabbit = new UpgradeScreenRabbit(entityEngine, entityEngine, false);
        // m_selectedCategory is already 0 or more here, so this runs setActiveCategory's switching
        // branch for the same tab, which resets it and then selects it again. If
        // s_canChangeCategory is false, the call returns at once and no tab content is built.
        setActiveCategory(m_selectedCategory);
        // Slides the frame in only if a list tab created it during the call above.
        doTransition();

        // The no-purchase timer starts here. Each purchase resets it and removeShop stops it.
        AchievementManager.Instance.StartTimerTracker(AchievementManager.TrackingField.StayedInShopWithoutBuyingDuration, true, true);
        createButtonDictionary();
        // With tabs locked, controller focus starts on the bat upgrade instead of the current tab.
        if (s_canChangeCategory)
        {
            ControllerMapping.selectedButton = "m_catButtons[" + m_selectedCategory + "]";
        }
        else
        {
            ControllerMapping.selectedButton = "m_upgradeBat";
        }
    }

    /// <summary>
    /// Tweens the frame entity from 500 scaled units above its current position down to that
    /// position over 0.125 seconds, with quadratic ease-out. It does nothing while no frame entity
    /// exists.
    /// </summary>
    public static void doTransition() {
        float offsetY = 500f;

        if (m_scrollerFrameEntityId > 0) {
            m_entityEngine.addEntityTween(m_scrollerFrameEntityId, TweenProperty.position, TweenStyle.out_quad, m_entityEngine.getEntityPosition(
                m_scrollerFrameEntityId) + new Vector3(0f, offsetY, 0f) * Main.m_globalSizeScale, m_entityEngine.getEntityPosition(
                    m_scrollerFrameEntityId), 0.125f, 0f);
        }
    }

    /// <summary>
    /// Creates the frame entity at m_scrollerPos with the frame sprite and the knob sprite at the
    /// same scroller scale. Order 500 draws the knob above the frame. The knob is positioned later
    /// by createScrollerContent and updateShop.
    /// </summary>
    public static void createScrollerFrame() {
        m_scrollerFrameEntityId = m_entityEngine.addEntity(EntityType.UiElement, m_scrollerPos);

        if (m_scrollerFrameEntityId >= 0) {
            FFrame frame = FrameData.get(SpriteFrame.SHOP_SCROLLER_BOUNDS);
            int spriteId = m_entityEngine.createEntitySprite(m_scrollerFrameEntityId, m_shopSpriteEngine, Vector3.zero, frame);
            m_shopSpriteEngine.setSpriteScale(spriteId, Main.m_globalSizeScale * m_scrollerScale);
            m_scrollerKnobSpriteId = m_entityEngine.createEntitySprite(m_scrollerFrameEntityId, m_shopSpriteEngine, Vector3.zero, FrameData.get(SpriteFrame.SHOP_SCROLLER_KNOB));
            m_shopSpriteEngine.setSpriteOrder(m_scrollerKnobSpriteId, 500);
            m_shopSpriteEngine.setSpriteScale(m_scrollerKnobSpriteId, Main.m_globalSizeScale * m_scrollerScale);
        }
    }

    /// <summary>
    /// Clears every sprite of the scroller sprite engine, including separators, and destroys all
    /// row and buy buttons. Slots are set to null so later null checks skip them. The frame entity
    /// itself is left in place.
    /// </summary>
    private static void cleanScrollerFrame() {
        m_scrollerSpriteEngine.clear();

        for (int i = 0; i < m_scrollerButton.Length; i++) {
            if (m_scrollerButton[i] != null) {
                m_scrollerButton[i].destroy();
                m_scrollerButton[i] = null;
            }

            if (m_scrollerBuyButton[i] != null) {
                m_scrollerBuyButton[i].destroy();
                m_scrollerBuyButton[i] = null;
            }
        }
    }

    /// <summary>
    /// Rebuilds the list rows for a tab from s_gears. It always clears the old rows first, so on
    /// tab 0 the list ends up empty.
    /// </summary>
    public static void createScrollerContent(int category, bool resetPosition) {
        cleanScrollerFrame();

        if (category == 0) { /// upgrade category have custom buttons
            return;
        }

        m_scrollerContentHeight = 0f;

        // true scrolls back to the top on a tab change. false keeps the scroll position when the
        // list is redrawn after a preview or purchase.
        if (resetPosition) {
            m_scrollerCam.transform.position = new Vector3(0f, 0f, m_scrollerCam.transform.position.z);
        }

        // One row's height in scroller camera units. It is also the spacing between rows and the
        // controller scroll step.
        m_scrollerButtonHeight = FrameData.get(SpriteFrame.SHOP_SCROLLER_LINE_BACKGROUND).height * Main.m_globalSizeScale * s_itemLineScale;

        // The first row is centred half a row below Screen.height*0.5. With the camera at y 0 that
        // puts it at the top of the view, and each later row sits one row height lower.
        Vector2 pos = new Vector2((0f), Screen.height * 0.5f - m_scrollerButtonHeight * 0.5f);

        for (int i = 0; i < gearCountInCat[category]; i++) {
            // A separator is drawn on the top edge of every row except the first, so n rows get
            // n-1 lines.
            if (i > 0) {
                FFrame lineFrame = FrameData.get(SpriteFrame.SHOP_SCROLLER_LINE_SEPARATOR);
                Vector2 dims = new Vector2(lineFrame.width * Main.m_globalSizeScale, lineFrame.height * Main.m_globalSizeScale);    
                int lineId = m_scrollerSpriteEngine.addSprite(pos + m_scrollerButtonHeight / 2f * Vector2.up, lineFrame);
                m_scrollerSpriteEngine.setSpriteDimensions(lineId, dims.x, dims.y);
                m_scrollerSpriteEngine.setSpriteOrder(lineId, 300);
            }

            createScrollerButtons(category, i, pos);
            // Example: 5 coin packs with an 80 unit row height are placed at y0, y0-80 and so on
            // down to y0-320, for a content height of 400.
            pos += (new Vector2(0f, -m_scrollerButtonHeight));
            m_scrollerContentHeight += m_scrollerButtonHeight;
        }
        // Only the coin tab rebuilds the dictionary here, so its m_scrollerButton entries point to
        // the newly built rows.
        if (category == 2)
        {
            createButtonDictionary();
        }

        Vector3 scrollerCamPos = m_scrollerCam.transform.position;
        // Lowest camera y allowed: negative content height plus the visible height in camera
        // units. The knob moves down by the fraction cameraY/minOffsetY, from 0 at the top to 1 at
        // the bottom, across the bounds height minus 40 scaled units.
        float minOffsetY = -m_scrollerContentHeight + m_scrollerBounds.height * m_scrollerCamScale.y;
        m_shopSpriteEngine.setSpritePosition(m_scrollerKnobSpriteId, new Vector2(Main.m_globalSizeScale * m_scrollerScale * 208f, m_scrollerBounds.y + 6f * Main.m_globalSizeScale - (scrollerCamPos.y / minOffsetY) *
            ((m_scrollerBounds.height) - 40f * Main.m_globalSizeScale) - 40f * m_scrollerScale * Main.m_globalSizeScale));
    }

    /// <summary>
    /// Only SELECTABLE items can be locked. In category 0 the bat item level is compared with the
    /// item's id offset from GEAR_BAT, in category 1 the rocket level with the offset from
    /// GEAR_ROCKET. Example: an id of GEAR_ROCKET+3 is active once the rocket level is 3 or more.
    /// All other items are active.
    /// </summary>
    private static bool isItemActive(int cat, int index) {
        bool active = true;
        if (s_gears[cat, index].type == GearType.SELECTABLE) {           
            if (cat == 0) {                
                active = RabbidItems.getBatItemLevel(false) >= ((int)s_gears[cat, index].id - (int)GearId.GEAR_BAT);
            }
            else if (cat == 1) {              
                active = RabbidItems.getRocketItemLevel(false) >= ((int)s_gears[cat, index].id - (int)GearId.GEAR_ROCKET);
            }
        }
        return active;
    }

    /// <summary>
    /// Builds one list row at pos: a background button, a name or quantity text, an optional buy
    /// button with the price, the helmet icon and a small coin icon. The row is then stored in
    /// m_scrollerButton[index]. The layout branches use m_selectedCategory, while ownership and
    /// price use cat.
    /// </summary>
    public static void createScrollerButtons(int cat, int index, Vector2 pos) {
        string name = s_gears[cat, index].name;
        float prize = s_gears[cat, index].prize;
        string formatedPrize = s_gears[cat, index].formatedPrize;
        int quantity = s_gears[cat, index].quantity;
        SpriteFrame iconFrame = s_gears[cat, index].icon;

        // An item counts as bought when it is owned and is not a coin pack, or when it is free.
        // Coin packs are never bought, so they always get a buy button.
        bool isBought = (isGearBought(s_gears[cat, index].id) && s_gears[cat, index].type != GearType.COINS) || prize == 0f;
        bool hasHat = false;
        bool isActive = isItemActive(cat, index);
        // Only the helmet tab marks the row whose id equals the previewed hat.
        if (s_gears[cat, index].type == GearType.SELECTABLE && cat == 1) {
            hasHat = (s_selectedHat == s_gears[cat, index].id);
        }

        FFrame frame = FrameData.get(SpriteFrame.SHOP_SCROLLER_LINE_BACKGROUND);
        MenuButton button = new MenuButton(frame, pos, s_itemLineScale, m_scrollerEntityEngine, m_scrollerSpriteEngine);
        button.setInActiveFrame(FrameData.get(SpriteFrame.SHOP_SCROLLER_LINE_BACKGROUND_SELECTED));
		// The row reacts to touches only inside 60% of its area. The buy buttons below use the
		// same factor.
		button.scaleTouchAreaBy ( 0.6f );
		
        // Locked rows replace the name with the upper-case locked text and are darkened to 20%
        // grey.
        if (!isActive) {
            name = Strings.get(StringID.GEAR_INFO_LOCKED).ToUpper();
            button.m_entityEngine.setEntityColor(button.m_entityId, new Color(0.2f, 0.2f, 0.2f, 1.0f));
        }

        int id;
        // Helmet rows show the name. The worn hat's row is set inactive, so it shows the selected
        // background and its text uses the selected colour.
        if (m_selectedCategory == 1) {
            id = button.addShadowText(name.ToUpper(), new Vector2(-100f, 0f) * Main.m_realGlobalScale, Main.m_globalSizeScale * 0.55f, m_scrollerFontEngine, FAlign.LEFT, FAlign.CENTER, hasHat ? Colors.gearSelected : s_itemColor);
            if (hasHat) {
                button.setActive(false, true);
            }
        }
        else {
            // Other rows show a coin image and the pack's coin quantity. With a controller, the
            // pressed frame is the highlighted background; otherwise pressing does not change the
            // art.
            int idIcon = button.addImage(FrameData.get(SpriteFrame.SHOP_COIN), new Vector2(-170f, 3f) * Main.m_globalSizeScale, 1f);
            button.m_spriteEngine.setSpriteOrder(idIcon, 300);
            id = button.addShadowText(quantity.ToString(), new Vector2(-135f, 0f) * Main.m_realGlobalScale, Main.m_globalSizeScale * 1f, m_scrollerFontEngine, FAlign.LEFT, FAlign.CENTER, s_coinItemTextColor);
            if (ControllerMapping.isControllerConnected()) {
                button.setPressedFrame(FrameData.get(SpriteFrame.SHOP_SCROLLER_LINE_BACKGROUND_SELECTED));
            }
            else {
                button.setPressedFrame(frame);
            }
        }

        // The price text is the integer part of the price for helmets, so 150.0 becomes "150".
        // Coin packs use their preformatted price string.
        string formatedPriceStr = ((int)prize).ToString();
        if (cat == 2) {
            formatedPriceStr = formatedPrize;
        }

        // A buy button is added when the item is not bought or has a non-empty formatted price.
        if (!isBought || formatedPrize != string.Empty) {
            if (m_selectedCategory == 1) {
                // The helmet buy button sits 120 units right of the row centre and shows the price
                // in the coin colour. disableSound keeps the button itself silent; updateShop
                // plays the buy sound.
                m_scrollerBuyButton[index] = new MenuButton(FrameData.get(SpriteFrame.SHOP_BUY_HELMET_BUTTON), pos + new Vector2(120f, 0f) * Main.m_globalSizeScale, s_itemLineScale, m_scrollerEntityEngine, m_scrollerSpriteEngine);
                m_scrollerBuyButton[index].m_spriteEngine.setSpriteOrder(m_scrollerBuyButton[index].spriteId, 300);
                m_scrollerBuyButton[index].addShadowText(formatedPriceStr, new Vector2(10f, 0f) * Main.m_globalSizeScale, Main.m_globalSizeScale * 0.7f, m_scrollerFontEngine, FAlign.CENTER, FAlign.CENTER, s_coinPriceColor);
                m_scrollerBuyButton[index].scaleTouchAreaBy(0.6f);
                m_scrollerBuyButton[index].disableSound = true;
            }
            else {
                // The coin buy button sits 90 units right of the row centre. Its discount badge
                // frame is chosen by row index, so row 2 uses SHOP_DISCOUNT_ICON_1 + 2, and the
                // badge is placed near the button's upper right with order 1000.
                m_scrollerBuyButton[index] = new MenuButton(FrameData.get(SpriteFrame.SHOP_BUY_COINS_BUTTON), pos + new Vector2(90f, 0f) * Main.m_globalSizeScale, s_itemLineScale, m_scrollerEntityEngine, m_scrollerSpriteEngine);
                m_scrollerBuyButton[index].m_spriteEngine.setSpriteOrder(m_scrollerBuyButton[index].spriteId, 300);
                m_scrollerBuyButton[index].addShadowText(formatedPriceStr, new Vector2(0f, 0f) * Main.m_globalSizeScale, Main.m_globalSizeScale * 0.7f, m_scrollerFontEngine, FAlign.CENTER, FAlign.CENTER, s_priceColor);
                m_scrollerBuyButton[index].scaleTouchAreaBy(0.6f);

                FFrame discountIconFrame = FrameData.get(SpriteFrame.SHOP_DISCOUNT_ICON_1 + index);
                Vector2 offset = new Vector2(m_scrollerBuyButton[index].touchSize.x - discountIconFrame.width * 0.85f * Main.m_globalSizeScale, m_scrollerBuyButton[index].touchSize.y - discountIconFrame.height * 0.5f * Main.m_globalSizeScale);
                m_scrollerBuyButton[index].addImage(discountIconFrame, offset, 1f, 1000);
            }
        }
        else if (m_selectedCategory == 1 && RabbidItems.getPlayerSelectedHat() != s_gears[cat, index].id) {
            id = button.addShadowText(Strings.get(StringID.SHOP_ITEM_IN_STOCK), new Vector2(120f, 0f) * Main.m_globalSizeScale, (Main.m_globalSizeScale), m_scrollerFontEngine, FAlign.CENTER, FAlign.CENTER, s_instockTextColor);
        }

        if (m_selectedCategory == 1) {
            // Inside this block the tab is 1, so the condition reduces to !hasHat. The worn hat's
            // icon is the SpriteFrame named after its icon plus "_SELECTED", so every helmet icon
            // needs such a member for Str2Enum to find it.
            id = button.addImage(!hasHat || m_selectedCategory != 1 ? FrameData.get(iconFrame) : FrameData.get(EnumUtils.Str2Enum<SpriteFrame>(iconFrame.ToString() + "_SELECTED")), new Vector2(-155f, 0f) * Main.m_realGlobalScale);
            m_scrollerSpriteEngine.setSpriteOrder(id, 100, false);
            m_scrollerSpriteEngine.setSpriteScale(id, 0.66f * Main.m_globalSizeScale);
        }

        if (cat != 2 && !isBought) {
            // The coin icon is placed just left of the price text: x = 172 scaled units minus the
            // price text width. Example: at scale 1 with a 40 unit wide price it sits at x 132.
            // Coin packs and owned items get no icon.
            id = button.addImage(FrameData.get(SpriteFrame.GEAR_SMALL_COIN), new Vector2(172f * Main.m_realGlobalScale - m_scrollerFontEngine.getStringWidth(formatedPriceStr, Main.m_globalSizeScale), 0f));
            m_scrollerSpriteEngine.setSpriteOrder(id, 100, false);
            m_scrollerSpriteEngine.setSpriteScale(id, 0.8f * Main.m_realGlobalScale);
        }

        m_scrollerButton[index] = button;
    }

    /// <summary>
    /// Creates the perspective camera that draws the list into renderArea only. Because it clears
    /// that rect to solid black, the list area always has a black background.
    /// </summary>
    public static Camera createScrollerCam(Rect renderArea)
	{
        GameObject obj = new GameObject("ScrollerCam");
        Camera cam = obj.AddComponent("Camera") as Camera;

        cam.orthographic = false;
        cam.depth = 1f;
        // 512 is the bit for layer 9, so this camera draws only objects on layer 9.
        cam.cullingMask = 512;
        cam.nearClipPlane = 1f;
        cam.clearFlags = CameraClearFlags.SolidColor;
        cam.backgroundColor = Color.black;
        cam.fieldOfView = 104f;
        // At global scale 1 the camera sits at z -125, and the far plane of 125+1 = 126 keeps
        // objects up to about z 1 in view.
        cam.gameObject.transform.position = m_scrollerCamPos * Main.m_globalSizeScale / 2f;
        cam.farClipPlane = cam.gameObject.transform.position.z * -1f + 1f;
        cam.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        cam.pixelRect = renderArea;

        return cam;
    }

    /// <summary>
    /// Switches the active tab. On later calls it first restores the old tab, then selects the new
    /// one and builds its content: the scroller list for tabs 1 and 2, the upgrade gadgets for tab
    /// 0. It returns early when tabs are locked, or shows a popup when coins are requested while
    /// IAP is restricted.
    /// </summary>
    public static void setActiveCategory(int p_category) {
        // Resetting the rabbit counter means the ten-count unlock checked in updateShop has to be
        // reached within one visit to the helmet tab.
        m_rabbit.BwaCounter = 0;
        bool firstTime = true;
        if (m_selectedCategory != -1) 
		{
            if (!s_canChangeCategory) {
                return;
            }
            if (p_category == 2 && Main.s_isIAPRestricted) {
                // The callback's true branch hides the gadgets, panel, frame, coin counter and
                // back button while the alert is shown. The false branch restores them and falls
                // back to tab 0.
                UiNotifications.addPopupNotification(PopupType.Alert, null, Strings.get(StringID.SHOP_IAP_RESTRICTED), Strings.get(StringID.OK), null, PopupAction.None, false, null, null,
                    delegate(bool p_beforeDisplay)
                    {
                        if (p_beforeDisplay) {
                            if (m_upgradeRocket != null) {
                                m_upgradeRocket.hide();
                            }
                            if (m_upgradeBat != null) {
                                m_upgradeBat.hide();
                            }

                            m_panel.animateOut();
                            if (m_scrollerFrameEntityId > 0) {
                                m_entityEngine.setEntityAlpha(m_scrollerFrameEntityId, 0.0f);
                            }
                            if (m_coinCounter.m_button != null) {
                                m_coinCounter.m_button.setActive(false);
                            }
                            m_headerBar.m_backButton.setActive(false, false);
                            Main.ShowControllerShortcuts(false);
                        }
                        else {
                            if (m_upgradeRocket != null) {
                                m_upgradeRocket.show();
                            }
                            if (m_upgradeBat != null) {
                                m_upgradeBat.show();
                            }
                            Main.ShowControllerShortcuts(ControllerMapping.isControllerConnected());

                            m_panel.animateIn();
                            if (m_scrollerFrameEntityId > 0) {
                                m_entityEngine.setEntityAlpha(m_scrollerFrameEntityId, 1.0f);
                            }
                            if (m_coinCounter.m_button != null) {
                                m_coinCounter.m_button.setActive(true);
                            }
                            m_headerBar.m_backButton.setActive(true, false);
                            ControllerMapping.selectedButton = "m_catButtons[0]";
                            // The requested coin tab loses its highlight. The recursive call then
                            // runs with m_selectedCategory still holding the old tab, so it goes
                            // through the normal switching path to tab 0.
                            m_catButtons[p_category].setHighlightedBackground(false);
                            setActiveCategory(0);
                        }
                    });
                return;
            }
            // The old tab becomes pressable again, gets the plain text colour and moves back by
            // the selection offset, so the offset is never applied twice.
            m_catButtons[m_selectedCategory].setActive(true, true);
            m_catButtons[m_selectedCategory].setTextColor(s_categoryColor);
            m_catButtons[m_selectedCategory].setPosition(m_catButtons[m_selectedCategory].originalPosition - s_selectedCategoryButtonOffset * m_catButtons[m_selectedCategory].m_scale * Main.m_globalSizeScale);
            firstTime = false;
        }
        m_selectedCategory = p_category;
        // Controller focus follows the new tab by name, for example "m_catButtons[1]".
        ControllerMapping.selectedButton = getCategoryButton();
        // The new tab is set inactive, so it shows the selected frame. handleKeys then gives it no
        // release on confirm, because wasReleased is set to active.
        m_catButtons[m_selectedCategory].setActive(false, true);
        if (m_selectedCategory == 2)
        {
            m_catButtons[m_selectedCategory].setTextColor(s_selectedCategoryCoinColor);
        }
        else
        {
            m_catButtons[m_selectedCategory].setTextColor(s_selectedCategoryColor);
        }
        if (!firstTime)
        {
            m_catButtons[m_selectedCategory].setPosition(m_catButtons[m_selectedCategory].originalPosition + s_selectedCategoryButtonOffset * m_catButtons[m_selectedCategory].m_scale * Main.m_globalSizeScale);
        }

        // List tabs need the frame, an enabled scroller camera and no gadgets. The rabbit moves
        // aside and the list is rebuilt at the top.
        if (m_selectedCategory > 0) {
            if (m_scrollerFrameEntityId < 0) {
                createScrollerFrame();
            }

            m_scrollerCam.enabled = true;
            if (m_upgradeBat != null) {
                m_upgradeBat.destroy();
                m_upgradeBat = null;
            }
            if (m_upgradeRocket != null) {
                m_upgradeRocket.destroy();
                m_upgradeRocket = null;
            }
            m_rabbit.MoveTo(new Vector3(-200f, -100f, 700f));
            createScrollerContent(m_selectedCategory, true);
        }
        else {
            // Removing the frame resets both ids to -1, so the next list tab runs
            // createScrollerFrame again.
            if (m_scrollerFrameEntityId > 0) {
                cleanScrollerFrame();
                m_entityEngine.removeEntity(m_scrollerFrameEntityId);
                m_scrollerFrameEntityId = -1;
                m_scrollerKnobSpriteId = -1;
            }

            m_scrollerCam.enabled = false;
            // Gadgets are built only if missing. They get the next level (item level + 1), the
            // step count, the next price, the current level and 5.
            if (m_upgradeBat == null) {
                m_upgradeBat = new MenuUpgradeGadget(UpgradeGadgetCategory.ARM, new Vector2(-Screen.width * 0.5f + 76f * Main.m_globalSizeScale, 0f), m_entityEngine, m_shopSpriteEngine, Main.m_fontEngineSmall, RabbidItems.getBatItemLevel(false) + 1, Config.batItemSteps.Length, RabbidItems.getNextBatPrize(), RabbidItems.getCurrentBatLevel(), 5);
            }
            if (m_upgradeRocket == null) {
                m_upgradeRocket = new MenuUpgradeGadget(UpgradeGadgetCategory.ROCKET, new Vector2(Screen.width * 0.5f - 76f * Main.m_globalSizeScale, 0f), m_entityEngine, m_shopSpriteEngine, Main.m_fontEngineSmall, RabbidItems.getRocketItemLevel(false) + 1, Config.rocketItemSteps.Length, RabbidItems.getNextRocketPrize(), RabbidItems.getCurrentRocketLevel(), 5);
            }

            m_rabbit.MoveTo(new Vector3(20f, -100f, 500f));
        }

        // The payment info text is shown only for the coin tab.
        if (p_category == 2) {
            m_infoFontEngine.setStringVisibility(m_infoTextId, true);
        }
        else {
            m_infoFontEngine.setStringVisibility(m_infoTextId, false);
        }
        // Applies the visibility change right away.
        m_infoFontEngine.update();
    }

    #region Create_UiManager_Dictionary
    /// <summary>
    /// Rebuilds the name to button map from the current objects. Clear must come first, because Add
    /// throws on a duplicate key. The "Cat" names alias the same coin counter and back button so
    /// the navigation table can route from the list differently, and both "LastCat" names point at
    /// the current list's last row.
    /// </summary>
    private static void createButtonDictionary()
    {
        buttonDict.Clear();
        buttonDict.Add("m_catButtons[0]", m_catButtons[0]);
        buttonDict.Add("m_catButtons[1]", m_catButtons[1]);
        buttonDict.Add("m_catButtons[2]", m_catButtons[2]);
        buttonDict.Add("m_backButton", m_headerBar.m_backButton);
        // Gadget entries exist only while tab 0 built them. Row 0's entry can hold null on tab 0,
        // and handleScroll checks for that.
        if (m_upgradeBat != null)
        {
            buttonDict.Add("m_upgradeBat", m_upgradeBat.m_button);
        }
        if (m_upgradeRocket != null)
        {
            buttonDict.Add("m_upgradeRocket", m_upgradeRocket.m_button);
        }
        buttonDict.Add("m_coinCounter", m_coinCounter.m_button);
        buttonDict.Add("m_scrollerButton[0]", m_scrollerButton[0]);
        buttonDict.Add("m_coinCounterCat", m_coinCounter.m_button);
        buttonDict.Add("m_backButtonCat", m_headerBar.m_backButton);
        // The last-row entries are skipped on tab 0. Their index is gearCountInCat - 1, for
        // example row 14 when 15 helmets are listed.
        if (m_scrollerButton != null && m_selectedCategory != 0)
        {
            buttonDict.Add("m_scrollerButtonLastCat1", m_scrollerButton[gearCountInCat[m_selectedCategory] - 1]);
            buttonDict.Add("m_scrollerButtonLastCat2", m_scrollerButton[gearCountInCat[m_selectedCategory] - 1]);
        }
    }
    #endregion

    #region Controller
    /// <summary>
    /// Handles at most one key per frame, taking the first pressed key in this order. R1 and L1
    /// reuse "right" and "left" with rlKey set, which handleKeys treats as a tab switch.
    /// </summary>
    private static void handleController(string state)
    {
        if (ControllerMapping.isKeyDown("dpad_up", true))
        {                       
            handleKeys("up", state);
        }
        else if (ControllerMapping.isKeyDown("dpad_down", true))
        {
            handleKeys("down", state);
        }
        else if (ControllerMapping.isKeyDown("dpad_left", true))
        {
            handleKeys("left", state);
        }
        else if (ControllerMapping.isKeyDown("dpad_right", true))
        {
            handleKeys("right", state);
        }
        else if (ControllerMapping.isKeyDown("buttonA", true))
        {
            handleKeys("confirm", state);
        }
        else if (ControllerMapping.isKeyDown("buttonY", true))
        {
            handleKeys("accesscoinshop", state);
        }
        else if (ControllerMapping.isKeyDown("buttonR1", true))
        {            
            handleKeys("right", state, true);
        }
        else if (ControllerMapping.isKeyDown("buttonL1", true))
        {            
            handleKeys("left", state, true);
        }
    }

    /// <summary>
    /// Moves controller focus within the list and between the list, the tabs, the coin counter and
    /// the back button. Rows are tracked by selectedScrollButton. Helmet rows preview by setting
    /// wasReleased, while coin rows are highlighted. Each step sets m_scrollerMoveSpeed to one row
    /// height, so updateShop scrolls the camera by one row.
    /// </summary>
    private static void handleScroll(string key, string state)
    {
        float buttonHeight = m_scrollerButtonHeight;
        if (key.Equals("up"))
        {
            // An up press from a tab enters the list at row 0.
            if (selectedScrollButton < 0 && selectedButton.Contains("m_catButtons"))
            {
                selectedScrollButton = 0;
            }
            if (selectedButton.Contains("m_catButtons"))
            {
                m_catButtons[m_selectedCategory].setHighlightedBackground(false);
                m_catButtons[m_selectedCategory].setTextColor(s_categoryColor);
            }
            // On row 0 the focus name becomes "m_scrollerButton[0]". The first such press returns
            // here without scrolling and without the getID lookup below.
            if (selectedScrollButton == 0)
            {
                ControllerMapping.selectedButton = "m_scrollerButton[0]";

                if (m_selectedCategory == 1)
                {
                    m_scrollerButton[0].wasReleased = true;
                    dPadButtonPressed = true;
                }
                if (m_selectedCategory > 1)
                {
                    m_scrollerButton[0].setHighlightedBackground(true);
                }                
                if (!firstEnter)
                {
                    firstEnter = true;
                    return;
                }

                m_scrollerMoveSpeed = buttonHeight;

                check = false;                
            }
            else if (m_selectedCategory >= 1 && selectedScrollButton > 0)
            {
                if (selectedButton.Contains("m_catButtons"))
                {                    
                    return;
                }
                selectedScrollButton--;
                if (m_selectedCategory == 1)
                {
                    m_scrollerButton[selectedScrollButton].wasReleased = true;
                    dPadButtonPressed = true;
                }
                else
                {
                    if (selectedScrollButton < gearCountInCat[m_selectedCategory] - 1)
                    {                        
                        m_scrollerButton[selectedScrollButton + 1].setHighlightedBackground(false);
                    }                                                                       
                    m_scrollerButton[selectedScrollButton].setHighlightedBackground(true);                    
                }
                m_scrollerMoveSpeed = buttonHeight;
                canScroll = true;
            }                        
        }
        else if (key.Equals("down"))
        {
            // A down press while a tab has focus is ignored.
            if (selectedButton.Contains("m_catButtons"))
            {
                return;
            }            
            if (selectedScrollButton < 0)
            {                
                selectedScrollButton = 0;
            }
            else
            {                                
                m_scrollerMoveSpeed = -(buttonHeight);                

                // At the last row the focus moves to a "LastCat" name instead of a row. Which name
                // depends on the tab, so the navigation table can send the next key elsewhere.
                if (selectedScrollButton == gearCountInCat[m_selectedCategory] - 1)
                {
                    if (m_selectedCategory == 1)
                    {
                        selectedButton = ControllerMapping.selectedButton = "m_scrollerButtonLastCat1";
                    }
                    else
                    {
                        selectedButton = ControllerMapping.selectedButton = "m_scrollerButtonLastCat2";
                    }                                      
                }
                else if (m_selectedCategory >= 1)
                {
                    selectedScrollButton++;
                    if (m_selectedCategory == 1)
                    {
                        m_scrollerButton[selectedScrollButton].wasReleased = true;
                        dPadButtonPressed = true;
                    }
                    else
                    {                        
                        if (selectedScrollButton > 0)
                        {                            
                            m_scrollerButton[selectedScrollButton - 1].setHighlightedBackground(false);
                        }
                        m_scrollerButton[selectedScrollButton].setHighlightedBackground(true);                                                
                    }                    
                    canScroll = true;
                }

                // Leaving through the last row highlights the current tab with its selected
                // colour.
                if (selectedButton.Contains("m_scrollerButtonLastCat"))
                {
                    m_catButtons[m_selectedCategory].setHighlightedBackground(true);
                    if (m_selectedCategory == 2)
                    {
                        m_catButtons[m_selectedCategory].setTextColor(s_selectedCategoryCoinColor);
                    }
                    else
                    {
                        m_catButtons[m_selectedCategory].setTextColor(s_selectedCategoryColor);
                    }
                }
            }
            // check is true only when focus ends on row 1. It blocks the row-0 jump to the coin
            // counter below.
            if (selectedScrollButton == 1)
            {
                check = true;
            }
            else
            {
                check = false;
            }                      
        }
        selectedButton = ControllerMapping.selectedButton;
        // Asks the navigation table which name the key leads to from the current focus.
        nextButton = ControllerMapping.getID(state, selectedButton, key);
        
        if (buttonDict.ContainsKey(nextButton))
        {
            if (buttonDict[nextButton] != null)
            {
                if (key.Equals("up") || key.Equals("down"))
                {
                    // The type is compared by its exact runtime name, so only objects whose type
                    // is exactly MenuButton pass.
                    if (buttonDict[nextButton].GetType().ToString().Equals("MenuButton"))
                    {
                        if (selectedButton.Contains("m_scrollerButton[0]") || selectedButton.Contains("m_catButtons") || selectedButton.Contains("m_coinCounterCat") || selectedButton.Contains("m_scrollerButtonLastCat1") || selectedButton.Contains("m_scrollerButtonLastCat2") || selectedButton.Contains("m_backButtonCat"))
                        {
                            Main.m_soundEngine.playSound(AudioStorage.get(HSound.ITEM_UPGRADE_1), 1f);
                            MenuButton menuButton;
                            // From row 0 with check clear, the coin counter takes focus: it grows
                            // to 0.6 scale and is highlighted, and selectedScrollButton becomes -1
                            // to mark focus outside the list.
                            if (nextButton.Equals("m_coinCounterCat") && selectedScrollButton == 0 && !check)
                            {
                                menuButton = (MenuButton)buttonDict[nextButton];
                                menuButton.setScale(0.6f);
                                menuButton.setHighlightedBackground(true);
                                selectedScrollButton = -1;
                            }
                            else if (nextButton.Contains("m_catButtons"))
                            {
                                if (!selectedButton.Contains("m_scrollerButtonLastCat"))
                                {
                                    menuButton = (MenuButton)buttonDict[selectedButton];
                                    menuButton.setHighlightedBackground(false);
                                    menuButton.setScale(0.5f);
                                    menuButton = (MenuButton)buttonDict[nextButton];
                                    if (m_selectedCategory == 1)
                                    {
                                        m_scrollerButton[selectedScrollButton].wasReleased = false;
                                    }
                                    else
                                    {
                                        m_scrollerButton[selectedScrollButton].setHighlightedBackground(false);        
                                    }
                                    menuButton.setHighlightedBackground(true);
                                    menuButton.wasReleased = true;
                                }                                
                            }
                            else if (nextButton.Equals("m_scrollerButton[0]"))
                            {
                                if (selectedButton.Contains("m_catButtons"))
                                {
                                    m_catButtons[m_selectedCategory].setHighlightedBackground(false);
                                    m_catButtons[m_selectedCategory].setTextColor(Color.white);
                                }
                                else if (selectedButton.Contains("m_coinCounterCat"))
                                {
                                    menuButton = (MenuButton)buttonDict[selectedButton];
                                    menuButton.setScale(0.5f);
                                    menuButton.setHighlightedBackground(false);
                                    menuButton = (MenuButton)buttonDict[nextButton];
                                    if (m_selectedCategory == 1)
                                    {
                                        m_scrollerButton[selectedScrollButton].wasReleased = true;
                                        dPadButtonPressed = true;
                                    }
                                    else
                                    {
                                        m_scrollerButton[selectedScrollButton].setHighlightedBackground(true);         
                                    }                                    
                                }                                    
                            }
                        }
                    }
                }
            }
        }
        
        if (buttonDict.ContainsKey(nextButton))
        {
            if (key.Equals("left") || key.Equals("right"))
            {                
                // Sideways moves onto the back button or coin counter aliases swap the 0.5 and 0.6
                // scales and move the highlight.
                if (nextButton.Equals("m_backButtonCat") || nextButton.Equals("m_coinCounterCat"))
                {
                    MenuButton menuButton = (MenuButton)buttonDict[selectedButton];
                    menuButton.setScale(0.5f);
                    menuButton.setHighlightedBackground(false);
                    menuButton = (MenuButton)buttonDict[nextButton];                    
                    menuButton.setScale(0.6f);
                    menuButton.setHighlightedBackground(true);
                }
            }
        }

        if (key.Equals("confirm"))
        {
            if (selectedScrollButton == 0)
            {
                ControllerMapping.selectedButton = "m_scrollerButton[0]";                
            }

            // Confirm on the coin counter with focus outside the list raises coinsControllReleased
            // and resets the navigation state.
            if (selectedButton.Equals("m_coinCounterCat") && selectedScrollButton < 0)
            {
                m_coinCounter.m_button.setScale(0.5f);
                m_coinCounter.m_button.setHighlightedBackground(false);
                ControllerMapping.coinsControllReleased = true;
                resetValues();
            }

            // Confirm inside the list presses the row's buy button if there is one. Otherwise it
            // presses the helmet row itself, which wears an owned helmet.
            if (!selectedButton.Contains("m_catButtons") && !selectedButton.Contains("m_backButtonCat") && selectedScrollButton >= 0)
            {
                if (m_scrollerBuyButton[selectedScrollButton] != null)
                {
                    m_scrollerBuyButton[selectedScrollButton].wasReleased = true;
                }
                else
                {
                    if (m_selectedCategory == 1)
                    {
                        m_scrollerButton[selectedScrollButton].wasReleased = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the dictionary key for the current tab, for example "m_catButtons[2]".
    /// </summary>
    private static string getCategoryButton()
    {
        return "m_catButtons[" + m_selectedCategory + "]";
    }

    /// <summary>
    /// Rebuilds the dictionary and puts list navigation back to its starting state: no focused row,
    /// no controller scroll, and a first up press that only focuses.
    /// </summary>
    private static void resetValues()
    {
        createButtonDictionary();
        selectedScrollButton = -1;
        canScroll = false;
        firstEnter = false;
    }

    /// <summary>
    /// Handles one key. On list tabs, non-shoulder keys go to handleScroll first, and the code
    /// below still runs for the same key. Shoulder keys switch tabs. Other keys move the highlight
    /// between dictionary entries, then confirm and Y trigger presses. selectedButton has to be a
    /// key in buttonDict for the casts below.
    /// </summary>
    private static void handleKeys(string key, string state, bool rlKey = false)
    {       
        prevCat = currentCat;
        currentCat = m_selectedCategory;
        // A tab change since the previous key press restores the navigation state first.
        if (prevCat != currentCat)
        {
            resetValues();
        }

        selectedButton = ControllerMapping.selectedButton;
        nextButton = ControllerMapping.getID(state, selectedButton, key);

        if (m_selectedCategory >= 1 && !rlKey)
        {
            handleScroll(key, state);
        }

        if (rlKey && s_canChangeCategory)
        {
            // Shoulder keys stop at the edges: right on the coin tab and left on the upgrades tab
            // do nothing.
            if (m_selectedCategory == 2 && key.Equals("right"))
            {
                return;
            }
            if (m_selectedCategory == 0 && key.Equals("left"))
            {
                return;
            }
            // Clears the highlight on the current focus and shrinks the back button or coin
            // counter. It then resolves the neighbouring tab from the current tab's name and
            // presses it, so updateShop switches to it.
            MenuButton menuButton = (MenuButton)buttonDict[selectedButton];
            menuButton.setHighlightedBackground(false);
            if (selectedButton.Contains("m_backButton") || selectedButton.Contains("m_coinCounter"))
            {
                menuButton.setScale(0.5f);                
            }

            ControllerMapping.selectedButton = getCategoryButton();
            selectedButton = ControllerMapping.selectedButton;
            nextButton = ControllerMapping.getID(state, selectedButton, key);
            menuButton = (MenuButton)buttonDict[nextButton];
            Main.m_soundEngine.playSound(AudioStorage.get(HSound.ITEM_UPGRADE_1), 1f);
            menuButton.setHighlightedBackground(true);
            menuButton.wasReleased = true;
        }
        else
        {
            // Ordinary moves are handled only while tabs are unlocked. If the target is missing or
            // null the method returns before the confirm handling.
            if (nextButton != string.Empty && s_canChangeCategory)
            {
                if (buttonDict.ContainsKey(nextButton) && buttonDict[nextButton] != null)
                {
                    if (buttonDict.ContainsKey(selectedButton) && buttonDict[selectedButton] != null)
                    {
                        // The highlight moves from a tab or upgrade button. Toward a tab, the
                        // target is also pressed so that it opens. Toward an upgrade, a tab source
                        // only loses its pressed flag. On tab 0 other targets, such as the coin
                        // counter, are enlarged to 0.6.
                        if ((buttonDict[selectedButton].GetType().ToString().Equals("MenuButton") && selectedButton.Contains("m_catButtons")) || selectedButton.Contains("m_upgrade"))
                        {
                            if (buttonDict[nextButton].GetType().ToString().Equals("MenuButton"))
                            {
                                MenuButton menuButton = (MenuButton)buttonDict[nextButton];

                                if (nextButton.Contains("m_catButtons"))
                                {
                                    menuButton = (MenuButton)buttonDict[selectedButton];
                                    menuButton.setHighlightedBackground(false);
                                    menuButton = (MenuButton)buttonDict[nextButton];
                                    menuButton.setHighlightedBackground(true);
                                    menuButton.wasReleased = true;
                                }
                                else if (nextButton.Contains("m_upgrade"))
                                {
                                    menuButton = (MenuButton)buttonDict[selectedButton];
                                    if (selectedButton.Contains("m_upgrade"))
                                    {
                                        menuButton.setHighlightedBackground(false);
                                    }
                                    else
                                    {
                                        menuButton.wasReleased = false;
                                    }
                                    menuButton = (MenuButton)buttonDict[nextButton];
                                    menuButton.setHighlightedBackground(true);
                                }
                                else if (m_selectedCategory == 0)
                                {
                                    menuButton = (MenuButton)buttonDict[selectedButton];
                                    menuButton.setHighlightedBackground(false);
                                    menuButton = (MenuButton)buttonDict[nextButton];
                                    menuButton.setScale(0.6f);
                                    menuButton.setHighlightedBackground(true);
                                }                            
                            }
                        }
                        else if (buttonDict[nextButton].GetType().ToString().Equals("MenuButton"))
                        {
                            // From the coin counter or back button the source shrinks back to 0.5,
                            // and the target is highlighted, enlarged if it is the other of those
                            // two.
                            if (selectedButton.Equals("m_coinCounter") || selectedButton.Equals("m_backButton"))
                            {
                                MenuButton menuButton;
                                if (nextButton.Contains("m_upgrade"))
                                {                                   
                                    menuButton = (MenuButton)buttonDict[selectedButton];
                                    menuButton.setScale(0.5f);
                                    menuButton.setHighlightedBackground(false);
                                    menuButton = (MenuButton)buttonDict[nextButton];                                 
                                    menuButton.setHighlightedBackground(true); 
                                }
                                else if (nextButton.Equals("m_coinCounter") || nextButton.Equals("m_backButton"))
                                {
                                    menuButton = (MenuButton)buttonDict[selectedButton];
                                    menuButton.setScale(0.5f);
                                    menuButton.setHighlightedBackground(false);
                                    menuButton = (MenuButton)buttonDict[nextButton];
                                    if (nextButton.Equals("m_coinCounter") || nextButton.Equals("m_backButton"))
                                    {
                                        menuButton.setScale(0.6f);
                                        menuButton.setHighlightedBackground(true);
                                    }
                                    else
                                    {
                                        menuButton.setHighlightedBackground(true);
                                    }           
                                }
                            }
                        }
                    }
                    Main.m_soundEngine.playSound(AudioStorage.get(HSound.ITEM_UPGRADE_1), 1f);                    
                    // Focus changes only after a valid target was found.
                    ControllerMapping.selectedButton = nextButton;                    
                }
                else
                {
                    return;
                }
            }
            // Confirm presses the focused button only if it is active, because wasReleased is set
            // to active. Back and coin counter also raise their ControllerMapping flags for code
            // that watches them.
            if (key.Equals("confirm"))
            {
                MenuButton menuButton = (MenuButton)buttonDict[selectedButton];
                menuButton.wasReleased = menuButton.active;
                if (selectedButton.Contains("m_backButton"))
                {
                    ControllerMapping.backControllReleased = true;
                }
                else if (selectedButton.Equals("m_coinCounter"))
                {
                    menuButton.setHighlightedBackground(false);
                    ControllerMapping.coinsControllReleased = true;                    
                }
            }
            // Y opens the coin shop through coinsControllReleased when the focused button is
            // visible and active, except while already on the coin tab.
            if (key.Equals("accesscoinshop"))
            {
                MenuButton menuButton = (MenuButton)buttonDict[selectedButton];
                if (menuButton.isVisible && menuButton.active)
                {
                    menuButton.setScale(0.5f);
                    if (m_selectedCategory != 2)
                    {
                        menuButton.setHighlightedBackground(false);
                        ControllerMapping.coinsControllReleased = true;
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Per-frame update: controller input, tab lock, delayed level-ups, the helmet unlock, list
    /// scrolling, tab and row presses, IAP button states, the scroller engines and, on tab 0,
    /// upgrade purchases. A blocking popup stops it after the controller and lock steps.
    /// </summary>
    public static void updateShop() {
        // Controller input is read only when no popup is shown, or when the popup is the
        // text-while-action-not-completed kind.
        if (!UiNotifications.popupOnScreen || UiNotifications.popupType == PopupType.TextWhileActionNotCompleted) {
            handleController("GearShop");            
        }
        // While tabs are locked, focus is forced back onto the bat upgrade each frame. This uses
        // m_upgradeBat, which exists only on tab 0.
        if (!s_canChangeCategory && ControllerMapping.selectedButton != "m_upgradeBat")
        {
            ControllerMapping.selectedButton = "m_upgradeBat";
            m_upgradeBat.m_button.setHighlightedBackground(true);
        }
        if (UiNotifications.popupOnScreen && UiNotifications.popupType != PopupType.TextWhileActionNotCompleted) {
            return;
        }
        
        // A level-up is shown 20 calls after the purchase that crossed the level; at 60 calls per
        // second that is about a third of a second. The counter is reset before the upgrade runs.
        if (m_upgradeBatToNextLevel) {
            m_batCounter++;
            if (m_batCounter >= 20) {
                m_batCounter = 0;
                m_upgradeBatToNextLevel = false;
                upgradeBatToNextLevel();
            }
        }

        if (m_upgradeRocketToNextLevel) {
            m_rocketCounter++;
            if (m_rocketCounter >= 20) {
                m_rocketCounter = 0;
                m_upgradeRocketToNextLevel = false;
                upgradeRocketToNextLevel();
            }
        }

        // The unlock runs once: after ten counted rabbit reactions on the helmet tab, unlockGears
        // sets m_areGearUnlocked. The new helmets are appended after the existing rows for this
        // session, and the list is redrawn without losing the scroll position.
        if (!m_areGearUnlocked && m_selectedCategory == 1 && m_rabbit.BwaCounter == 10) {
            unlockGears();
            UiNotifications.addPopupNotification(PopupType.Alert, null, Strings.get(StringID.UNLOCK_PROMO_BD), Strings.get(StringID.OK), null, PopupAction.None, false, null, null, delegate(bool p_beforeDisplay) {
                if (p_beforeDisplay) {
                    m_panel.animateOut();
                    if (m_scrollerFrameEntityId > 0) {
                        m_entityEngine.setEntityAlpha(m_scrollerFrameEntityId, 0.0f);
                    }
                    if (m_coinCounter.m_button != null) {
                        m_coinCounter.m_button.setActive(false);
                    }
                    m_headerBar.m_backButton.setActive(false, false);
                    Main.ShowControllerShortcuts(false);
                }
                else {
                Main.ShowControllerShortcuts(ControllerMapping.isControllerConnected());
                    m_panel.animateIn();
                    if (m_scrollerFrameEntityId > 0) {
                        m_entityEngine.setEntityAlpha(m_scrollerFrameEntityId, 1.0f);
                    }
                    if (m_coinCounter.m_button != null) {
                        m_coinCounter.m_button.setActive(true);
                    }
                    m_headerBar.m_backButton.setActive(true, false);
                }
            });
            createScrollerContent(1, false);
        }

        // Scrolling runs while a list frame exists or after controller scrolling started.
        if (m_scrollerFrameEntityId > 0 || canScroll)
        {
            // A moving touch is preferred and must start inside touchbox. Otherwise any stationary
            // touch is used, and that one is not checked against the box.
            int touchId = FTouchManager.getFirstTouchId(TouchPhase.Moved);

            if (touchId < 0) {
                touchId = FTouchManager.getFirstTouchId(TouchPhase.Stationary);
            }
            else if (!touchbox.Contains(FTouchManager.m_touches[touchId].position))
            {
                touchId = -1;
            }

            // Without a usable touch the drag distance resets, so the tap-cancel threshold counts
            // per touch.
            if (touchId >= 0) {
                m_scrollerCanMove = true;
            }
            else {
                m_scrollerCanMove = false;
                m_scrollerMoveDist = 0f;
            }

            if (m_scrollerCanMove && !UiNotifications.popupOnScreen) {
                float moveY = FTouchManager.m_touches[touchId].deltaPosition.y;
                // Finger movement is multiplied by 15. Example: a 2 pixel move gives 30 camera
                // units.
                moveY *= 15f;

                m_scrollerMoveDist += moveY;

                // After more than 10 scaled units of drag, every pressed row is released outside,
                // so lifting the finger does not count as a tap.
                if (Mathf.Abs(m_scrollerMoveDist) > 10f * Main.m_globalSizeScale) {
                    for (int i = 0; i < m_scrollerButton.Length; i++) {
                        if (m_scrollerButton[i] != null && m_scrollerButton[i].isDown) {
                            m_scrollerButton[i].m_entityEngine.m_entities[m_scrollerButton[i].m_entityId].touchData.contactStartedInside = false;
                            m_scrollerButton[i].handleTouch(TouchEventType.releaseOutside, true, -1);
                        }
                    }
                }

                // The speed is the negated drag, so the content follows the finger.
                m_scrollerMoveSpeed = -(moveY);
            }

            if (Mathf.Abs(m_scrollerMoveSpeed) > 0f) {
                m_scrollerCam.transform.Translate(new Vector3(0f, m_scrollerMoveSpeed, 0f));

                Vector3 scrollerCamPos = m_scrollerCam.transform.position;
                // The camera y is clamped to between minOffsetY and 0. Example: content 1200,
                // bounds 100 px high and scale 10.8 give minOffsetY -120, so y stays within [-120,
                // 0].
                float minOffsetY = -m_scrollerContentHeight + m_scrollerBounds.height * m_scrollerCamScale.y;
                float maxOffsetY = 0f;

                if (scrollerCamPos.y < minOffsetY) {
                    scrollerCamPos.y = minOffsetY;
                }

                if (scrollerCamPos.y > maxOffsetY) {
                    scrollerCamPos.y = maxOffsetY;
                }

                m_scrollerCam.transform.position = scrollerCamPos;

                // Controller steps move exactly once per press. Touch flings decay: 30, 24, 19.2
                // and so on, until the speed drops below 0.05 and is set to 0.
                if (ControllerMapping.isControllerConnected())
                {
                    m_scrollerMoveSpeed *= 0f;
                }
                else
                {
                    m_scrollerMoveSpeed *= 0.8f;
                }

                if (Mathf.Abs(m_scrollerMoveSpeed) < 0.05f) {
                    m_scrollerMoveSpeed = 0f;
                }

                // The knob moves only when it exists and the list has rows, so minOffsetY is
                // computed from real content.
                if (m_scrollerKnobSpriteId > 0 && m_scrollerContentHeight > 0f) {
                    m_shopSpriteEngine.setSpritePosition(m_scrollerKnobSpriteId, new Vector2(Main.m_globalSizeScale * m_scrollerScale * 208f, m_scrollerBounds.y + 6f * Main.m_globalSizeScale - (scrollerCamPos.y / minOffsetY) *
                        ((m_scrollerBounds.height) - 40f * Main.m_globalSizeScale) - 40f * m_scrollerScale * Main.m_globalSizeScale));
                }
            }
        }

        // A released tab switches to that tab. This covers touch and the controller paths that set
        // wasReleased.
        for (int i = 0; i < m_catButtons.Length; i++) {
            if (m_catButtons[i].wasReleased) {
                setActiveCategory(i);
            }
        }

        // Checks every row of the current tab for presses. Every row index below gearCountInCat
        // needs a built button, which createScrollerContent provides for tabs 1 and 2.
        if (m_scrollerFrameEntityId > 0 || canScroll) {
            for (int i = 0; i < gearCountInCat[m_selectedCategory]; i++) {
                if (m_scrollerButton[i].wasReleased && m_selectedCategory == 1) {
                    // Tapping an unbought helmet, or moving the controller onto a helmet other
                    // than the saved one, only previews it. The rabbit wears it but the saved
                    // selection stays unchanged.
                    if (!isGearBought(s_gears[m_selectedCategory, i].id) || (dPadButtonPressed && RabbidItems.getPlayerSelectedHat() != s_gears[m_selectedCategory, i].id)) {
                        RabbidItems.loadHatPrefab(s_gears[m_selectedCategory, i].id);
                        m_rabbit.UpdateHat(true);
                        s_selectedHat = s_gears[m_selectedCategory, i].id;

                        // The controller row follows the tapped row only while controller focus is
                        // inside the list.
                        if (selectedScrollButton > -1)
                        {
                            selectedScrollButton = i;                        
                        }                        
						
						// The list is redrawn to refresh the worn and in-stock markings, keeping
						// the scroll position.
						createScrollerContent(m_selectedCategory, false);
                    }
                    else {
                        RabbidItems.setPlayerSelectedHat(s_gears[m_selectedCategory, i].id);
                        RabbidItems.loadHatPrefab(s_gears[m_selectedCategory, i].id);
                        m_rabbit.UpdateHat(false);
                        s_selectedHat = s_gears[m_selectedCategory, i].id;

                        if (selectedScrollButton > -1)
                        {
                            selectedScrollButton = i;
                        }                       

                        createScrollerContent(m_selectedCategory, false);

                        if (Main.m_sceneManager.getCurrentScene() == Main.m_gameScene) {
                            Main.m_gameScene.recreateFlyingRabbid();
                        }
                    }
                }

                if (m_scrollerBuyButton[i] != null && m_scrollerBuyButton[i].wasReleased) {
                    if (m_selectedCategory == 1) {
                        float prize = s_gears[m_selectedCategory, i].prize;
                        // A purchase is needed when the helmet is not owned, or is a coin item,
                        // and costs more than 0. Otherwise the button just wears the helmet.
                        bool mustBuy = (!isGearBought(s_gears[m_selectedCategory, i].id) || s_gears[m_selectedCategory, i].type == GearType.COINS) && prize > 0f;

                        if (mustBuy) {
                            // With enough coins: tracking and achievements, then spend, record
                            // ownership, save and wear. Without enough coins the counter wobbles
                            // and nothing else changes.
                            if (Options.s_coins >= (int)prize) {
                                trackSecodaryStorePurchase("Upgrade", "Shop", (int)prize);
                                MSDKTracking.numItemBought++;
                                AchievementManager.Instance.IncrementTrackingField(AchievementManager.TrackingField.BoughtHelmetCount, 1f, false);
                                AchievementManager.Instance.ResetTimerTracker(AchievementManager.TrackingField.StayedInShopWithoutBuyingDuration);
                                Main.m_soundEngine.playSound(AudioStorage.get(HSound.STORE_BUY), 1f);
                                Options.SpendCoins((int)prize);
                                addGearAmountBought(s_gears[m_selectedCategory, i].id);
                                RabbidItems.loadHatPrefab(s_gears[m_selectedCategory, i].id);
                                RabbidItems.setPlayerSelectedHat(s_gears[m_selectedCategory, i].id);
                                m_rabbit.UpdateHat(false);
                                s_selectedHat = s_gears[m_selectedCategory, i].id;
                                if (selectedScrollButton > -1)
                                {
                                    selectedScrollButton = i;                                    
                                }

                                createScrollerContent(m_selectedCategory, false);

                                if (Main.m_sceneManager.getCurrentScene() == Main.m_gameScene) {
                                    Main.m_gameScene.recreateFlyingRabbid();
                                }
                            }
                            else {
                                m_coinCounter.wobble();
                            }
                        }
                        else {
                            RabbidItems.setPlayerSelectedHat(s_gears[m_selectedCategory, i].id);
                            RabbidItems.loadHatPrefab(s_gears[m_selectedCategory, i].id);
                            m_rabbit.UpdateHat(false);
                            s_selectedHat = s_gears[m_selectedCategory, i].id;

                            if (selectedScrollButton > -1)
                            {
                                selectedScrollButton = i;                                
                            }

                            createScrollerContent(m_selectedCategory, false);

                            if (Main.m_sceneManager.getCurrentScene() == Main.m_gameScene) {
                                Main.m_gameScene.recreateFlyingRabbid();
                            }
                        }
                    }
                    else if (m_selectedCategory == 2) {
                        // Row index is cast to IAP.Type, so coin rows must stay in IAP.Type order.
                        // initGears adds packs 1 to 5 in that order.
                        IAP.charge((IAP.Type)i);
                        AchievementManager.Instance.ResetTimerTracker(AchievementManager.TrackingField.StayedInShopWithoutBuyingDuration);
                    }
                }
                
                // A pack whose store id is in the purchasing list gets a disabled buy button with
                // the in-progress colour until the purchase leaves that list.
                if (m_selectedCategory == 2 && m_scrollerBuyButton[i] != null)
                {
                    if (InAppPurchasesManager.Instance.purchasingProducts.Contains(s_gears[m_selectedCategory, i].name))
                    {
                        m_scrollerBuyButton[i].setActive(false, true);
                        m_scrollerBuyButton[i].setTextColor(s_buyInProgressPriceColor);
                    }
                    else
                    {
                        m_scrollerBuyButton[i].setActive(true, true);
                        m_scrollerBuyButton[i].setTextColor(s_priceColor);
                    }
                }
            }
        }

        // The scroller engines are updated after all changes above, so redrawn rows and camera
        // moves show in the same frame.
        m_scrollerEntityEngine.update();
        m_scrollerSpriteEngine.update();
        m_scrollerFontEngine.update();

        // Upgrade purchases are checked only while tab 0 shows the gadgets.
        if (m_selectedCategory == 0) {
            UpdateUpgradeShop();
        }

        //Controller
        dPadButtonPressed = false;        
        // Together with the dPadButtonPressed reset above, this ends the frame's controller state.
        // A controller preview flag therefore applies only to the frame in which handleScroll set
        // it.
        ControllerMapping.resetInput = false;        
    }

    /// <summary>
    /// Destroys everything createShop built and resets the shared state. The shortcut images are
    /// destroyed without null checks and then set to null, so this must follow a createShop call.
    /// </summary>
    public static void removeShop() {
        button_l1_long.destroy();
        button_r1_long.destroy();
        button_l1_long = null;
        button_r1_long = null;

        // Runs while the buttons still exist. The dictionary is cleared again at the end.
        resetValues();

        if (m_headerBar != null) {
            m_headerBar.destroy();
        }

        if (m_coinCounter != null) {
            m_coinCounter.destroy();
        }

        if (m_panel != null) {
            m_panel.destroy();
        }

        // Destroys the rows even when no frame entity exists, which cleanScrollerFrame below would
        // otherwise skip.
        for (int i = 0; i < m_scrollerButton.Length; i++) {
            if (m_scrollerButton[i] != null) {
                m_scrollerButton[i].destroy();
                m_scrollerButton[i] = null;
            }

            if (m_scrollerBuyButton[i] != null) {
                m_scrollerBuyButton[i].destroy();
                m_scrollerBuyButton[i] = null;
            }
        }

        if (m_scrollerFrameEntityId > 0) {
            cleanScrollerFrame();
            m_entityEngine.removeEntity(m_scrollerFrameEntityId);
            m_scrollerFrameEntityId = -1;
        }

        if (m_scrollerEntityEngine != null) {
            m_scrollerEntityEngine.destroy();
        }

        if (m_scrollerSpriteEngine != null) {
            m_scrollerSpriteEngine.destroy();
        }

        if (m_scrollerFontEngine != null) {
            m_scrollerFontEngine.destroy();
        }

        // The camera was created on its own GameObject, so that whole object is destroyed.
        if (m_scrollerCam != null) {
            UnityEngine.Object.Destroy(m_scrollerCam.gameObject);
        }

        m_scrollerCam = null;
        m_lastSelectedCategory = m_selectedCategory;

        if (m_rabbit != null) {
            m_rabbit.destroy();
        }

        if (m_infoFontEngine != null) {
            m_infoFontEngine.destroy();
        }

        m_infoFontEngine = null;
        m_infoTextId = -1;

        if (m_upgradeBat != null) {
            m_upgradeBat.destroy();
            m_upgradeBat = null;
        }

        if (m_upgradeRocket != null) {
            m_upgradeRocket.destroy();
            m_upgradeRocket = null;
        }

        // Going back to -1 makes the next createShop open on tab 0.
        m_selectedCategory = -1;

        AchievementManager.Instance.StopTimerTracker(AchievementManager.TrackingField.StayedInShopWithoutBuyingDuration);
        // Reloads the saved hat prefab, dropping any unbought helmet still being previewed.
        RabbidItems.loadHatPrefab(RabbidItems.getPlayerSelectedHat());

        buttonDict.Clear();
    }

    #region Upgrade_shop_stuff

    /// <summary>
    /// Per-frame tab 0 logic. It keeps the gadget buttons active or inactive, buys one bat or
    /// rocket step when its button was released and no level-up is pending, and keeps the leaving
    /// levels for tracking current.
    /// </summary>
    private static void UpdateUpgradeShop() {
                
        // The bat is maxed at power level 51. The rocket is maxed once its level passes
        // JetPackMaxLevel, and it also stays inactive while jetpack upgrades are locked.
        bool maxBat = (Options.stat_powerLevel >= 51);
        bool maxRocket = (Options.stat_rocketLevel >= (GameDataBank.Instance.JetpackConfiguration.JetPackMaxLevel + 1));
        // hasCoinsRocket guards the bat purchase below and compares with the bat price.
        // hasCoinsBat guards the rocket purchase and compares with the rocket price.
        bool hasCoinsBat = Options.s_coins >= RabbidItems.getNextRocketPrize();
        bool hasCoinsRocket = Options.s_coins >= RabbidItems.getNextBatPrize();

        if (m_upgradeBat != null && m_upgradeBat.m_button != null) {
            m_upgradeBat.m_button.setActive(!maxBat);
        }
        if (m_upgradeRocket != null && m_upgradeRocket.m_button != null) {
            m_upgradeRocket.m_button.setActive(!maxRocket && s_canUpgradeJetpack);
        }

        string track = null;
        int prevCoinsCount;

        if (m_upgradeBat != null && m_upgradeBat.m_button != null && m_upgradeBat.m_button.wasReleased && !m_upgradeBatToNextLevel) {
            if (hasCoinsRocket) {
                // The price is recorded before spending, because the next price changes once the
                // level goes up.
                prevCoinsCount = RabbidItems.getNextBatPrize();
                MSDKTracking.numItemBought++;
                track = "Custom";
                Options.SpendCoins(RabbidItems.getNextBatPrize());
                // The stat counts single steps and the item level groups them. Comparing the item
                // level before and after tells whether this step completed a level.
                int beforePowerLevel = RabbidItems.getBatItemLevel(false);
                Options.stat_powerLevel++;
                // Progress is saved right after the stat changes.
                Main.saveImportantData();
                AchievementManager.Instance.TrackField(AchievementManager.TrackingField.BatUpgradeLevel, (float)Options.stat_powerLevel, false);
                AchievementManager.Instance.ResetTimerTracker(AchievementManager.TrackingField.StayedInShopWithoutBuyingDuration);

                // Within a level the gadget shows the next step. At a level change it gets the new
                // item level and a fixed step value, and the level-up animation is scheduled
                // through m_upgradeBatToNextLevel.
                if (beforePowerLevel == RabbidItems.getBatItemLevel(false)) {
                    m_upgradeBat.updateInfo(RabbidItems.getBatItemLevel(false) + 1, Config.batItemSteps.Length, RabbidItems.getNextBatPrize(), RabbidItems.getCurrentBatLevel(), 5);
                }
                else {
                    m_upgradeBat.updateInfo(RabbidItems.getBatItemLevel(false), Config.batItemSteps.Length, RabbidItems.getNextBatPrize(), 6, 5);
                }
                m_upgradeBat.OnPoweredUp();

                if (beforePowerLevel != RabbidItems.getBatItemLevel(false)) {
                    track = "Upgrade";
                    m_upgradeBatToNextLevel = true;
                }
                else {
                    Main.m_soundEngine.playSound(AudioStorage.get(HSound.ITEM_UPGRADE_1), 1f);
                }

                // Logged as "Custom" for a step and "Upgrade" for a level change, with the price
                // paid.
                trackSecodaryStorePurchase(track, "Shop", prevCoinsCount);
            }
            else {
                m_coinCounter.wobble();
            }
        }

        MSDKTracking.battingLVLLeaving = RabbidItems.getBatItemLevel(false) + 1;
        MSDKTracking.propelerLVLLeaving = RabbidItems.getRocketItemLevel(false) + 1;

        // The rocket purchase follows the same steps as the bat purchase, using the rocket stat,
        // prices and gadget.
        if (m_upgradeRocket != null && m_upgradeRocket.m_button != null && m_upgradeRocket.m_button.wasReleased && !m_upgradeRocketToNextLevel) {
            if (hasCoinsBat) {
                track = "Custom";
                MSDKTracking.numItemBought++;
                prevCoinsCount = RabbidItems.getNextRocketPrize();
                Options.SpendCoins(RabbidItems.getNextRocketPrize());
                int beforePowerLevel = RabbidItems.getRocketItemLevel(false);
                Options.stat_rocketLevel++;
                Main.saveImportantData();
                AchievementManager.Instance.TrackField(AchievementManager.TrackingField.JetpackUpgradeLevel, (float)Options.stat_rocketLevel, false);
                AchievementManager.Instance.ResetTimerTracker(AchievementManager.TrackingField.StayedInShopWithoutBuyingDuration);

                if (beforePowerLevel == RabbidItems.getRocketItemLevel(false)) {
                    m_upgradeRocket.updateInfo(RabbidItems.getRocketItemLevel(false) + 1, Config.rocketItemSteps.Length, RabbidItems.getNextRocketPrize(), RabbidItems.getCurrentRocketLevel(), 5);
                }
                else {
                    m_upgradeRocket.updateInfo(RabbidItems.getRocketItemLevel(false), Config.rocketItemSteps.Length, RabbidItems.getNextRocketPrize(), 6, 5);
                }
                m_upgradeRocket.OnPoweredUp();

                if (beforePowerLevel != RabbidItems.getRocketItemLevel(false)) {
                    track = "Upgrade";
                    m_upgradeRocketToNextLevel = true;
                }
                else {
                    Main.m_soundEngine.playSound(AudioStorage.get(HSound.ITEM_UPGRADE_1), 1f);
                }
                trackSecodaryStorePurchase(track, "Shop", prevCoinsCount);
            }
            else {
                m_coinCounter.wobble();
            }
        }
    }

    /// <summary>
    /// Runs 20 updateShop calls after a bat level change. It loads the new bat model, swaps it on
    /// the preview rabbit and saves the bat id. The gadget effect and refresh run only if tab 0 is
    /// still open, and the in-game batter is rebuilt when the game scene is current.
    /// </summary>
    private static void upgradeBatToNextLevel() {
        RabbidItems.loadBatPrefab(RabbidItems.getBatItemLevel(false));
        m_rabbit.switchBatItem();

        // The saved id is 300 plus the item level, so level 2 gives (GearId)302.
        RabbidItems.setPlayerSelectedBat((GearId)(300 + RabbidItems.getBatItemLevel(false)));
        Main.m_soundEngine.playSound(AudioStorage.get(HSound.ITEM_REWARD_GUITAR_002), 1f);
        // Random.Range with int bounds excludes the maximum, so this plays ITEM_UPGRADE_1 or the
        // sound right after it. The rocket version adds 2.
        Main.m_soundEngine.playSound(AudioStorage.get(HSound.ITEM_UPGRADE_1 + UnityEngine.Random.Range(0, 2)), 1f);

        if (m_selectedCategory == 0) {
            FxDataBank.Instance.PlayNewItemFx(m_upgradeBat.m_spriteEngine.m_sprites[m_upgradeBat.m_imageId].globalPos + m_upgradeBat.m_spriteEngine.m_sprites[m_upgradeBat.m_imageId].localPos);
            m_upgradeBat.updateInfo(RabbidItems.getBatItemLevel(false) + 1, Config.batItemSteps.Length, RabbidItems.getNextBatPrize(), RabbidItems.getCurrentBatLevel(), 5);
        }
        if (Main.m_sceneManager.getCurrentScene() == Main.m_gameScene) {
            Main.m_gameScene.recreateBatterRabbid();
        }
    }

    /// <summary>
    /// Rocket counterpart of upgradeBatToNextLevel. The saved id is 301 plus the item level, and
    /// the flying rabbid is rebuilt instead of the batter.
    /// </summary>
    private static void upgradeRocketToNextLevel() {
        RabbidItems.loadRocketPackPrefab(RabbidItems.getRocketItemLevel(false));
        m_rabbit.switchRocketPackItem();

        RabbidItems.setPlayerSelectedRocket((GearId)(301 + RabbidItems.getRocketItemLevel(false)));
        Main.m_soundEngine.playSound(AudioStorage.get(HSound.ITEM_REWARD_GUITAR_002), 1f);
        Main.m_soundEngine.playSound(AudioStorage.get(HSound.ITEM_UPGRADE_1 + 2 + UnityEngine.Random.Range(0, 2)), 1f);

        if (m_selectedCategory == 0) {
            FxDataBank.Instance.PlayNewItemFx(m_upgradeRocket.m_spriteEngine.m_sprites[m_upgradeRocket.m_imageId].globalPos + m_upgradeRocket.m_spriteEngine.m_sprites[m_upgradeRocket.m_imageId].localPos);
            m_upgradeRocket.updateInfo(RabbidItems.getRocketItemLevel(false) + 1, Config.rocketItemSteps.Length, RabbidItems.getNextRocketPrize(), RabbidItems.getCurrentRocketLevel(), 5);
        }

        if (Main.m_sceneManager.getCurrentScene() == Main.m_gameScene) {
            Main.m_gameScene.recreateFlyingRabbid();
        }
    }
    #endregion Upgrade_shop_stuff

    /// <summary>
    /// Fills the tracking fields for one coin purchase and logs the event. The spent amount is
    /// added to both running totals. The played time is added before firstLaunchTime is set to the
    /// current time.
    /// </summary>
    public static void trackSecodaryStorePurchase(string itemId, string location, int amountSpent) {
        MSDKTracking.ItemID = itemId;
        MSDKTracking.whereSpent = location;
        MSDKTracking.softCurrencyValue = amountSpent;
        MSDKTracking.softCurrencyBuyingCount += amountSpent;
        MSDKTracking.totalCoinsSpentInShop += amountSpent;
        MSDKTracking.totalTimePlayed += MSDKTracking.calculateTotalPlayedTime();
        MSDKTracking.firstLaunchTime = DateTime.Now;
        MSDKTracking.logEvent_SECONDARY_STORE_PURCHASE();
    }



    #region Gear_creation_initialization_unlocking_etc

    /// <summary>
    /// Appends a gear with a numeric price in the category's next free row and advances the count.
    /// A 31st row throws.
    /// </summary>
    private static void addGear(int category, string name, float prize, SpriteFrame frame, GearId id, GearType type, int quantity = 1) {
        s_gears[category, gearCountInCat[category]] = new GearItem(name, prize, frame, id, type, quantity);
        gearCountInCat[category]++;
    }
        
    /// <summary>
    /// Same as the other overload but with a preformatted price string, used for coin packs.
    /// </summary>
    private static void addGear(int category, string name, string formatedPrize, SpriteFrame frame, GearId id, GearType type, int quantity = 1) {
        s_gears[category, gearCountInCat[category]] = new GearItem(name, formatedPrize, frame, id, type, quantity);
        gearCountInCat[category]++;
    }

    /// <summary>
    /// Returns a helmet price: the built-in default, replaced by the "secondary_store" entry from
    /// the downloaded prices when that data is loaded and internet is reported. If several entries
    /// match, the last one wins. A name missing from the table unboxes null and throws
    /// NullReferenceException.
    /// </summary>
    private static int getBlinggearPrize(string gearName) {
        Hashtable hashtable = new Hashtable();
        hashtable["BLING_SHADES"] = 150;
        hashtable["BLING_SAFETY_HELMET"] = 150;
        hashtable["BLING_TRAFFIC_CONE"] = 300;
        hashtable["BLING_VIKINGHELMET"] = 300;
        hashtable["BLING_SCUBA_GLASSES"] = 500;
        hashtable["BLING_COSMIC"] = 500;
        hashtable["BLING_GENTLEMAN_HAT"] = 1000;
        hashtable["BLING_KNIGHT_HELMET"] = 1000;
        hashtable["BLING_PILOT_HELMET"] = 1500;
        hashtable["BLING_OCTOPUS"] = 2000;
        hashtable["BLING_BANDANA"] = 0;
        hashtable["BLING_HAIR"] = 0;
        hashtable["BLING_MOTORBIKEHELMET"] = 0;
        hashtable["BLING_NIGHTGOGGLES"] = 0;
        hashtable["BLING_ASSASIN_HOOD"] = 0;
        if (Main.s_prizesInformations != null && MSDKTracking.hasInternet()) {
            SimpleJSON.JSONNode storeInformations = Main.s_prizesInformations["store"]["secondary_store"];
            for (int i = 0; storeInformations[i]["name"] != null; i++) {
                if (storeInformations[i]["name"].Value == gearName) {
                    hashtable[gearName] = storeInformations[i]["price"]["amount"].AsInt;
                }
            }
        }
        return (int)hashtable[gearName];
    }

    /// <summary>
    /// Rebuilds the gear table from scratch, so repeated calls do not duplicate rows. Unlocked
    /// helmets are added first, at rows 0 to 4, then the ten priced helmets. Coin packs follow,
    /// named by their store ids, which updateShop matches against products being purchased; this
    /// needs at least five ids.
    /// </summary>
    public static void initGears() {
        s_gears = null;
        gearCountInCat = null;
        s_gears = new GearItem[GEAR_CATEGORIES, MAX_GEARS_PER_CAT];
        gearCountInCat = new int[GEAR_CATEGORIES];

        // cat 1
        if (m_areGearUnlocked) {
            unlockGears();
        }

        addGear(1, Strings.get(StringID.GEAR_BLING_8), getBlinggearPrize("BLING_SHADES"), SpriteFrame.SHOP_HELMET_GLASSES, GearId.BLING_SHADES, GearType.SELECTABLE);
        addGear(1, Strings.get(StringID.GEAR_BLING_6), getBlinggearPrize("BLING_SAFETY_HELMET"), SpriteFrame.SHOP_HELMET_SAFETY, GearId.BLING_SAFETY_HELMET, GearType.SELECTABLE);
        addGear(1, Strings.get(StringID.GEAR_BLING_9), getBlinggearPrize("BLING_TRAFFIC_CONE"), SpriteFrame.SHOP_HELMET_PLOT, GearId.BLING_TRAFFIC_CONE, GearType.SELECTABLE);
        addGear(1, Strings.get(StringID.GEAR_BLING_2), getBlinggearPrize("BLING_VIKINGHELMET"), SpriteFrame.SHOP_HELMET_VIKING, GearId.BLING_VIKINGHELMET, GearType.SELECTABLE);
        addGear(1, Strings.get(StringID.GEAR_BLING_7), getBlinggearPrize("BLING_SCUBA_GLASSES"), SpriteFrame.SHOP_HELMET_SNORKEL, GearId.BLING_SCUBA_GLASSES, GearType.SELECTABLE);
        addGear(1, Strings.get(StringID.GEAR_BLING_15), getBlinggearPrize("BLING_COSMIC"), SpriteFrame.SHOP_HELMET_COSMIC, GearId.BLING_COSMIC, GearType.SELECTABLE);
        addGear(1, Strings.get(StringID.GEAR_BLING_11), getBlinggearPrize("BLING_GENTLEMAN_HAT"), SpriteFrame.SHOP_HELMET_GENTLEMAN, GearId.BLING_GENTLEMAN_HAT, GearType.SELECTABLE);
        addGear(1, Strings.get(StringID.GEAR_BLING_13), getBlinggearPrize("BLING_KNIGHT_HELMET"), SpriteFrame.SHOP_HELMET_KNIGHT, GearId.BLING_KNIGHT_HELMET, GearType.SELECTABLE);
        addGear(1, Strings.get(StringID.GEAR_BLING_14), getBlinggearPrize("BLING_PILOT_HELMET"), SpriteFrame.SHOP_HELMET_PILOT, GearId.BLING_PILOT_HELMET, GearType.SELECTABLE);
        addGear(1, Strings.get(StringID.GEAR_BLING_1), getBlinggearPrize("BLING_OCTOPUS"), SpriteFrame.SHOP_HELMET_OCTOPUS, GearId.BLING_OCTOPUS, GearType.SELECTABLE);
        
        // cat 2
        string[] itemIds = InAppPurchasesManager.Instance.ItemIDs;
        addGear(2, itemIds[0], "2" + Strings.get(StringID.SHOP_IAP_YUAN), SpriteFrame.GEAR_COINPACK_1, GearId.COINS_PACK_1, GearType.COINS, IAP.coinsPerPack[0]);
        addGear(2, itemIds[1], "6" + Strings.get(StringID.SHOP_IAP_YUAN), SpriteFrame.GEAR_COINPACK_2, GearId.COINS_PACK_2, GearType.COINS, IAP.coinsPerPack[1]);
        addGear(2, itemIds[2], "11" + Strings.get(StringID.SHOP_IAP_YUAN), SpriteFrame.GEAR_COINPACK_3, GearId.COINS_PACK_3, GearType.COINS, IAP.coinsPerPack[2]);
        addGear(2, itemIds[3], "18" + Strings.get(StringID.SHOP_IAP_YUAN), SpriteFrame.GEAR_COINPACK_4, GearId.COINS_PACK_4, GearType.COINS, IAP.coinsPerPack[3]);
        addGear(2, itemIds[4], "30" + Strings.get(StringID.SHOP_IAP_YUAN), SpriteFrame.GEAR_COINPACK_5, GearId.COINS_PACK_5, GearType.COINS, IAP.coinsPerPack[4]);
    }

    /// <summary>
    /// Linear search over the products sorted by price. It returns the type's default value when no
    /// identifier matches.
    /// </summary>
    public static MSDK.msdk_IAPProduct getIAPProduct(string productID) {
        MSDK.msdk_IAPProduct[] products = getIAPProducts();
        foreach (MSDK.msdk_IAPProduct product in products) {
            if (product.m_productIdentifier == productID) {
                return product;
            }
        }
        return default(MSDK.msdk_IAPProduct);
    }

    /// <summary>
    /// Adds the five extra helmets at their looked-up prices, which default to 0, and records each
    /// as bought once. It then sets the unlocked flag and persists it through "GearsUnlock".
    /// </summary>
    public static void unlockGears() {
        addGear(1, Strings.get(StringID.GEAR_BLING_4), getBlinggearPrize("BLING_BANDANA"), SpriteFrame.SHOP_HELMET_BANDANA, GearId.BLING_BANDANA, GearType.SELECTABLE);
        addGear(1, Strings.get(StringID.GEAR_BLING_5), getBlinggearPrize("BLING_HAIR"), SpriteFrame.SHOP_HELMET_WIG, GearId.BLING_HAIR, GearType.SELECTABLE);
        addGear(1, Strings.get(StringID.GEAR_BLING_3), getBlinggearPrize("BLING_MOTORBIKEHELMET"), SpriteFrame.SHOP_HELMET_MOTO, GearId.BLING_MOTORBIKEHELMET, GearType.SELECTABLE);
        addGear(1, Strings.get(StringID.GEAR_BLING_10), getBlinggearPrize("BLING_NIGHTGOGGLES"), SpriteFrame.SHOP_HELMET_NIGHT_GOGGLES, GearId.BLING_NIGHTGOGGLES, GearType.SELECTABLE);
        addGear(1, Strings.get(StringID.GEAR_BLING_12), getBlinggearPrize("BLING_ASSASIN_HOOD"), SpriteFrame.SHOP_HELMET_ASSASSIN, GearId.BLING_ASSASIN_HOOD, GearType.SELECTABLE);
        addGearAmountBought(GearId.BLING_BANDANA);
        addGearAmountBought(GearId.BLING_HAIR);
        addGearAmountBought(GearId.BLING_MOTORBIKEHELMET);
        addGearAmountBought(GearId.BLING_NIGHTGOGGLES);
        addGearAmountBought(GearId.BLING_ASSASIN_HOOD);
        m_areGearUnlocked = true;
        PlayerPrefs.SetInt("GearsUnlock", 1);
    }

    /// <summary>
    /// Captures the screen to "ScreenShot.png" only while the helmet tab is open, and reports
    /// whether it did.
    /// </summary>
    public static bool takePhoto() {
        if (m_selectedCategory == 1) {
            Application.CaptureScreenshot("ScreenShot.png");
            return true;
        }
        return false;
    }

    /// <summary>
    /// BLING_NO_HAT is always owned. Other ids are owned when their count under "RGearBought" plus
    /// the enum name, such as "RGearBoughtBLING_SHADES", is above 0. A missing key reads as 0.
    /// </summary>
    public static bool isGearBought(GearId id) {
        if (id == GearId.BLING_NO_HAT) {
            return true;
        }
        return PlayerPrefs.GetInt("RGearBought" + id) > 0;
    }

    public static int getGearAmountBought(GearId id) {
        return PlayerPrefs.GetInt("RGearBought" + id);
    }

    /// <summary>
    /// Reads the count, adds one and writes it back. Each call counts one more purchase.
    /// </summary>
    public static void addGearAmountBought(GearId id) {
        PlayerPrefs.SetInt("RGearBought" + id, getGearAmountBought(id) + 1);
    }

    /// <summary>
    /// True in the menu scene. In game it is true only before the flying rabbid launches, and only
    /// for solar system above 0 or mission 8 or later.
    /// </summary>
    public static bool IsShopActive() {
        return Main.m_sceneManager.m_currentScene == Main.m_menuScene || (!Main.m_gameScene.m_flyingRabbid.m_hasBeenLaunched && (Main.selectedSolarSystem > 0 || Main.selectedMission >= 8));
    }

    /// <summary>
    /// True in the menu scene, or for solar system above 0 or mission 9 or later, with no launch
    /// check.
    /// </summary>
    public static bool IsInGameShopActive() {
        return Main.m_sceneManager.m_currentScene == Main.m_menuScene || Main.selectedSolarSystem > 0 || Main.selectedMission >= 9;
    }

    /// <summary>
    /// Sorts the product array returned by the IAP manager in place, by ascending m_price.
    /// </summary>
    private static MSDK.msdk_IAPProduct[] getIAPProducts() {
        MSDK.msdk_IAPProduct[] array = MSDK.IAPManager_GetProducts();
        Array.Sort<MSDK.msdk_IAPProduct>(array, delegate(MSDK.msdk_IAPProduct x, MSDK.msdk_IAPProduct y) {
            return x.m_price.CompareTo(y.m_price);
        });
        return array;
    }
    #endregion Gear_creation_initialization_unlocking_etc
}
