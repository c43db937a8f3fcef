// The host's scenes, built in code as the editor would hold them: Main (0), Game (1, and again at 2..11), Loader (12).
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TeltaNix;
using TeltaNix.Manager;
using TeltaNix.UI;
using TeltaNix.Shop;
using TeltaNix.Shop.UI;
using TeltaNix.Spread;
using TeltaNix.Bridge;
using TeltaNix.Utils;
using TeltaNix.Currency.UI;
using JengaDemolish.Core.GamePlay;
using JengaDemolish.Core.UserInput;
using JengaDemolish.Core.UserInterface;
using ShopCategoryController = TeltaNix.Shop.CategoryController;
using LevelCategoryController = TeltaNix.UI.CategoryController;
using Layers = JengaDemolish.Core.GameSettings;

/// <summary>
/// Register fills the static settings field once and then adds every scene by name with a builder
/// delegate. Only BuildMain reads that field, and it hands the same GameSettings instance to the
/// manager, so Register must run before any scene is loaded.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Base address for the ads and spread update endpoints and the spread web page set in
    /// BuildSettings. The Chinese and English variants share each URL.
    /// </summary>
    const string Host = "http://127.0.0.1:8765";
    /// <summary>
    /// Filled by Register and read only by BuildMain; it is still null if a scene builder runs
    /// before Register.
    /// </summary>
    static GameSettings settings;

    public static void Register()
    {
        // Settings are built first because scene 1 is registered under settings.gameSceneName.
        // BuildSettings never assigns that name, so it is whatever value a new GameSettings holds.
        settings = BuildSettings();
        // These names are the same strings given to spreadConfig's iconUrl, converZhUrl and
        // converEnUrl in BuildSettings.
        foreach (var n in new[] { "spread_icon", "spread_cover_zh", "spread_cover_en" }) Resources.Register(n, Spr(n));
        SceneManager.AddScene("Main", BuildMain);
        SceneManager.AddScene(settings.gameSceneName, BuildGame);
        // Ten more game scenes, Game2 to Game11, each built fresh by the same BuildGame.
        for (int i = 2; i <= 11; i++) SceneManager.AddScene("Game" + i, BuildGame);
        // The loader scene holds nothing but one LoadCurrentLevel object.
        SceneManager.AddScene("Loader", () => Add<LoadCurrentLevel>("LoadCurrentLevel"));
    }

    // ---- helpers: objects, UI pieces, placeholder assets
    static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        // worldPositionStays is false, so the child keeps its default local position, rotation and
        // scale rather than being adjusted to the parent.
        if (parent != null) g.transform.SetParent(parent, false);
        // Deactivation comes after creation, so an object passed active false exists but starts
        // switched off.
        if (!active) g.SetActive(false);
        return g;
    }

    /// <summary>
    /// Each call makes its own new GameObject, so two components never share an object through this
    /// helper.
    /// </summary>
    static T Add<T>(string name, Transform p = null) where T : Component { return Go(name, p).AddComponent<T>(); }

    static Text Txt(string name, Transform p, string s = "")
    {
        var t = Add<Text>(name, p);
        t.text = s;
        return t;
    }

    static Image Img(string name, Transform p) { return Add<Image>(name, p); }

    static Button Btn(string name, Transform p, UnityAction onClick)
    {
        var b = Add<Button>(name, p);
        // A null action leaves onClick empty so callers can wire their own listener afterwards, as
        // the daily reward, spin wheel and spread buttons do.
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    // A button with a RewardVideoButton: a tap shows a rewarded video, onRewarded runs when it rewards.
    static Button Video(string name, Transform p, UnityAction rewarded)
    {
        var b = Btn(name, p, null);
        var v = b.gameObject.AddComponent<RewardVideoButton>();
        // flag is the button's own name. onRewarded is replaced by a new event, so the given
        // action is its only listener.
        v.flag = name;
        v.onRewarded = new UnityEvent();
        v.onRewarded.AddListener(rewarded);
        b.onClick.AddListener(v.ButtonClicked);
        return b;
    }

    static Sprite Spr(string name)
    {
        // A 64 by 64 placeholder texture with a centred pivot. The name set here is what
        // Program.Print shows after "sprite".
        var s = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    /// <summary>
    /// 4410 samples at 44100 Hz on one channel, so each clip lasts 0.1 s.
    /// </summary>
    static AudioClip Clip(string name) { return AudioClip.Create(name, 4410, 1, 44100, false); }

    static void Set(object o, string field, object v)
    {
        // Reaches public or non-public instance fields by name. GetField returns null for a
        // missing name, and the SetValue call then throws NullReferenceException.
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, v);
    }

    // A TweeningCanvas on g with its content group below it; screens and the default canvas start shown.
    static Transform Pane(GameObject g, string key, bool shown, out TweeningCanvas tc)
    {
        // key is the string later passed to PopupCanvas and CloseCanvas, such as "Setting".
        // closeDuration is set to zero.
        tc = g.AddComponent<TweeningCanvas>();
        tc.key = key;
        tc.defaultCanvas = shown;
        tc.closeDuration = 0f;
        // The content name drops "Canvas" and "Screen" and adds "Content", so MainCanvas gives
        // MainContent and TutorialScreen gives TutorialContent. The content is active only when
        // shown is true.
        var content = Go(g.name.Replace("Canvas", "").Replace("Screen", "") + "Content", g.transform, shown);
        // One CanvasGroup serves as both the content group and the animating group. Program.Click
        // also checks this group's interactable flag before tapping a button inside it.
        tc.contentGroup = tc.animatingGroup = content.AddComponent<CanvasGroup>();
        return content.transform;
    }

    static ConfirmCanvasController Confirm(string name, string prefix, string question)
    {
        // The root is made with CreateAsset rather than Go, like the other screen prefabs stored
        // in GameSettings.
        var root = GameObject.CreateAsset(name);
        var c = root.AddComponent<ConfirmCanvasController>();
        var content = Pane(root, name, true, out _);
        Txt("Question", content, question);
        // Button names join the prefix and the role, so the unlock screen gets UnlockConfirmButton
        // and UnlockCancelButton.
        Btn(prefix + "ConfirmButton", content, c.Confirm);
        Btn(prefix + "CancelButton", content, c.Cancel);
        return c;
    }

    static GameObject IconCount(string name, Transform p)
    {
        // With no parent the object is a CreateAsset root, used as a prefab for days and currency
        // labels. With a parent it is a plain child, as for the wheel slots.
        var g = p == null ? GameObject.CreateAsset(name) : Go(name, p);
        Img("Icon", g.transform);
        Txt("Count", g.transform);
        return g;
    }

    // ---- GameSettings and the prefabs it names (assets)
    static GameSettings BuildSettings()
    {
        var s = ScriptableObject.CreateInstance<GameSettings>();
        s.name = "GameSettings";
        s.gameId = "jengademolish";
        s.adsChannel = "host";
        // The Chinese and English variants get the same URL for both ads and spread.
        s.adsHostZhUrl = s.adsHostEnUrl = Host + "/ads/update.php";
        s.spreadHostZhUrl = s.spreadHostEnUrl = Host + "/spread/update.php";
        // Tower2 and Tower3 appear in both categories below, so Classic and Extreme reference the
        // very same tower objects.
        GameObject t1 = Tower("Tower1", (0, 1, 3, false), (0, 2, 3, true)),
            t2 = Tower("Tower2", (1.5f, 1, 3, true), (2.5f, 2, 1, false), (-1, 1, 1, true)),
            t3 = Tower("Tower3", (0, 1, 3, false), (0, 2, 3, true), (0, 3, 3, true));
        s.gameCategory = new[]
        {
            new CategoryInfo { categoryName = "Classic", levelObjects = new[] { t1, t2, t3 }, levelUnlockStep = 2 },
            new CategoryInfo { categoryName = "Extreme", levelObjects = new[] { t2, t3 }, levelUnlockStep = 2, unlimitLevel = true },
        };
        // Both switchers are on. The main menu's LevelsButton carries a GameSwitcher of type
        // CATEGORY.
        s.switchers = new[] { new Switcher { type = SwitcherType.CATEGORY, value = true }, new Switcher { type = SwitcherType.LIST, value = true } };
        // Currency index 0 is Coin and 1 is Ticket. Every currencyIndex in the rewards, labels and
        // markers below refers to this order.
        s.currencies = new[] { new Currency { name = "Coin", icon = Spr("coin") }, new Currency { name = "Ticket", icon = Spr("ticket") } };
        // hat_basic is the default item at cost 0, and hat_crown is the only IAP item, also at
        // cost 0. badge_rich is the only item given a key, and its threshold is 250.
        s.shopItems = new[]
        {
            Cat("Hats", Buy("hat_basic", 0, true), Buy("hat_red", 100), Buy("hat_gold", 300), Buy("hat_crown", 0, false, ItemPurchasable.Type.IAP)),
            Cat("Badges", Earn("badge_login", ItemUnlockable.Type.LOGINS, 1, null, true), Earn("badge_progress", ItemUnlockable.Type.PROGRESS, 1),
                Earn("badge_stars", ItemUnlockable.Type.STARS, 2), Earn("badge_rich", ItemUnlockable.Type.USER_PREF, 250, "currency-0")),
            Cat("Powers", Up("power_blast", 50, 1f, 10, true), Up("power_magnet", 80, 2f, 20)),
        };
        // Seven daily entries alternate coins and tickets: day one gives 100 coins, day two 1
        // ticket, and so on up to 500 coins on day seven.
        s.dailyRewardSetting = new DailyReward
        {
            ultraRewardFromShopItems = true,
            rewardCurrencies = new[] { R(0, 100), R(1, 1), R(0, 150), R(1, 2), R(0, 200), R(1, 3), R(0, 500) },
        };
        // Eight wheel entries, one per slot built in SpinWheelScreen. The weights add up to 100
        // (30+10+20+25+5+5+3+2), so 50 coins carries weight 30 and 1000 coins weight 2.
        s.spinWheelSetting = new SpinWheel
        {
            ultraRewardFromShopItems = true,
            rewardCurrencies = new[] { W(0, 50, 30), W(1, 1, 10), W(0, 100, 20), W(0, 20, 25), W(1, 2, 5), W(0, 200, 5), W(0, 500, 3), W(0, 1000, 2) },
        };
        // Two ad networks weighted 60 and 40; Net shows the ids each one gets.
        s.adsConfig = new AdsConfig { version = 1, adsDatas = new[] { Net("alpha", 60), Net("beta", 40) } };
        s.marketInfo = new MarketInfo { marketId = "google", marketPackage = "com.android.vending" };
        // The icon and cover entries use the names registered as sprites in Register. step is 1.
        s.spreadConfig = new SpreadConfig
        {
            zhName = "方块派对", enName = "Block Party", appId = "com.example.blockparty", iconUrl = "spread_icon",
            converZhUrl = "spread_cover_zh", converEnUrl = "spread_cover_en", marketUrl = "market://details?id=com.example.blockparty",
            marketWebUrl = Host + "/spread/app.html", step = 1,
        };
        // Each confirm screen keys its pane by its own root name, UnlockLevelScreen or
        // RemoveAdsScreen.
        s.confirmUnlockLevelScreenPrefab = Confirm("UnlockLevelScreen", "Unlock", "Unlock the next levels?");
        s.confirmRemoveAdsScreenPrefab = Confirm("RemoveAdsScreen", "NoAds", "Watch a video for 15 minutes without ads?");
        s.tutorialScreenPrefab = Tutorial();
        s.dailyRewardScreenPrefab = DailyRewardScreen();
        s.spinWheelScreenPrefab = SpinWheelScreen();
        s.rewardScreenPrefab = RewardScreen();
        s.spreadViewScreenPrefab = SpreadViewScreen();
        return s;
    }

    /// <summary>
    /// R and W pair a currency index with an amount; W also adds the draw weight for the spin
    /// wheel.
    /// </summary>
    static RewardCurrency R(int c, int n) { return new RewardCurrency { currencyIndex = c, count = n }; }
    static SpinRewardCurrency W(int c, int n, int w) { return new SpinRewardCurrency { currencyIndex = c, count = n, weight = w }; }
    /// <summary>
    /// One id per ad type, built as key-type-01, so Ids("alpha", "banner", 60) yields
    /// "alpha-banner-01" with weight 60.
    /// </summary>
    static AdsIds Ids(string k, string t, int w) { return new AdsIds { weight = w, adsIds = new[] { k + "-" + t + "-01" } }; }
    static AdsData Net(string k, int w)
    {
        // The network's weight is copied into every ad type, and its appid is the key plus "-app".
        return new AdsData { key = k, appid = k + "-app", bannerAds = Ids(k, "banner", w), interstitialAds = Ids(k, "inter", w),
            rewardedVideoAds = Ids(k, "video", w), nativeAds = Ids(k, "native", w), splashAds = Ids(k, "splash", w) };
    }

    /// <summary>
    /// Each category's sprite is a placeholder named after the category.
    /// </summary>
    static ItemCategory Cat(string name, params Item[] items) { return new ItemCategory { name = name, sprite = Spr(name), items = items }; }

    static T NewItem<T>(string id, bool def) where T : Item
    {
        var i = ScriptableObject.CreateInstance<T>();
        // name and id both take the id. The prefab is a CreateAsset root named id plus "_model",
        // such as hat_red_model. Every item gets one POWER attribute at 0.5.
        i.name = i.id = id;
        i.defaultItem = def;
        i.sprite = Spr(id);
        i.itemPrefab = GameObject.CreateAsset(id + "_model");
        i.attributes = new[] { new TeltaNix.Shop.Attribute { sprite = Spr("attr"), label = "POWER", value = 0.5f } };
        return i;
    }

    /// <summary>
    /// Purchasable items default to the PURCHASE type. The tuple assignment sets type and cost
    /// together.
    /// </summary>
    static Item Buy(string id, int cost, bool def = false, ItemPurchasable.Type type = ItemPurchasable.Type.PURCHASE)
    {
        var i = NewItem<ItemPurchasable>(id, def);
        (i.type, i.cost) = (type, cost);
        return i;
    }

    /// <summary>
    /// threshold is a float, so one helper serves counts such as logins and values such as 250. key
    /// stays null unless given.
    /// </summary>
    static Item Earn(string id, ItemUnlockable.Type type, float threshold, string key = null, bool def = false)
    {
        var i = NewItem<ItemUnlockable>(id, def);
        (i.type, i.threshold, i.key) = (type, threshold, key);
        return i;
    }

    /// <summary>
    /// price, scale and grow go to basePrice, scaleFactor and growAmount; for example power_magnet
    /// gets 80, 2 and 20.
    /// </summary>
    static Item Up(string id, int price, float scale, int grow, bool def = false)
    {
        var i = NewItem<ItemUpgradable>(id, def);
        (i.basePrice, i.scaleFactor, i.growAmount) = (price, scale, grow);
        return i;
    }

    // Blocks at (x, y, 0), w wide along x, white or coloured, on a 4 x 1 x 4 base; layers from Resources/Settings/GameSettings.
    static GameObject Tower(string name, params (float x, float y, float w, bool white)[] blocks)
    {
        var js = Layers.GetInstance();
        // Each layer mask is reduced to the index of its lowest set bit. Coloured blocks use the
        // movable mask with the white bits removed, so a white layer is not picked when the
        // movable mask has another bit.
        int white = Bit(js.WhiteBlocksLayers), coloured = Bit(js.MovableObjectsLayers & ~js.WhiteBlocksLayers), fixedLayer = Bit(js.StaticObjectsLayers);
        var root = GameObject.CreateAsset(name);
        var b = Go("Base", root.transform);
        b.layer = fixedLayer;
        b.AddComponent<BoxCollider>().size = new Vector3(4, 1, 4);
        int n = 0;
        foreach (var v in blocks)
        {
            bool isWhite = v.white;
            // One counter numbers all the blocks, so Tower2 gives WhiteBlock1, Block2 and
            // WhiteBlock3.
            var g = Go((isWhite ? "WhiteBlock" : "Block") + ++n, root.transform);
            g.transform.localPosition = new Vector3(v.x, v.y, 0);
            g.layer = isWhite ? white : coloured;
            g.AddComponent<BoxCollider>().size = new Vector3(v.w, 1, 1);
            // Only white blocks get an Outlines component, and it is added switched off.
            if (isWhite) g.AddComponent<Outlines>().enabled = false;
        }
        return root;
    }

    static int Bit(int mask)
    {
        // Finds the index of the lowest set bit: a mask of 8 (binary 1000) gives 3, and a mask of
        // 0 or 1 gives 0.
        int i = 0;
        while (mask != 0 && (mask & 1) == 0) { mask >>= 1; i++; }
        return i;
    }

    static TutorialController Tutorial()
    {
        var root = GameObject.CreateAsset("TutorialScreen");
        var c = root.AddComponent<TutorialController>();
        var content = Pane(root, "Tutorial", true, out _);
        // The three step objects are created active and handed to the controller in order.
        c.steps = new[]
        {
            Txt("TutorialStep1", content, "Drag white blocks off.").gameObject,
            Txt("TutorialStep2", content, "Swipe the sky to turn.").gameObject,
            Txt("TutorialStep3", content, "Keep the others up.").gameObject,
        };
        Btn("TutorialPrevButton", content, c.PrevStep);
        Btn("TutorialNextButton", content, c.NextStep);
        Btn("TutorialDoneButton", content, c.ComplateTutorial);
        return c;
    }

    static DailyRewardController DailyRewardScreen()
    {
        var root = GameObject.CreateAsset("DailyRewardScreen");
        var c = root.AddComponent<DailyRewardController>();
        // Passing c.tweeningCanvas as the out argument stores the new TweeningCanvas straight into
        // the controller's field.
        var content = Pane(root, "DailyReward", true, out c.tweeningCanvas);
        c.itemRoot = Go("Days", content).transform;
        // Each day entry comes from an Icon and Count prefab built with no parent.
        c.itemPrefab = IconCount("Day", null);
        Btn("ClaimButton", content, c.Claim);
        Btn("DailyRewardCloseButton", content, c.CloseDailyReward);
        return c;
    }

    static SpinWheelController SpinWheelScreen()
    {
        var root = GameObject.CreateAsset("SpinWheelScreen");
        var c = root.AddComponent<SpinWheelController>();
        var content = Pane(root, "SpinWheel", true, out c.tweeningCanvas);
        c.spinWheelClip = Clip("spin");
        c.wheelRoot = Go("Wheel", content).transform;
        // Eight slots, matching the eight spin wheel rewards in BuildSettings. Each slot is an
        // Icon and Count child of the wheel.
        c.items = new GameObject[8];
        for (int i = 0; i < 8; i++) c.items[i] = IconCount("Slot" + (i + 1), c.wheelRoot);
        // A ticket spin calls Spin directly. The video button calls DoSpin only when its rewarded
        // video rewards.
        c.ButtonWithTicket = Btn("SpinButton", content, c.Spin);
        c.ButtonWithVideo = Video("SpinVideoButton", content, c.DoSpin);
        Btn("SpinWheelCloseButton", content, c.CloseSpinWheel);
        return c;
    }

    static RewardScreenController RewardScreen()
    {
        var root = GameObject.CreateAsset("RewardScreen");
        var c = root.AddComponent<RewardScreenController>();
        c.rewardClip = Clip("reward");
        c.boxClose = Img("BoxClosed", root.transform).transform;
        c.boxOpen = Img("BoxOpen", root.transform).transform;
        // The open box starts hidden and the reward group starts at alpha 0, which Program.Print
        // marks as "(alpha 0)".
        c.boxOpen.gameObject.SetActive(false);
        c.gradient = Img("Glow", root.transform);
        c.rewardPreview = Img("RewardPreview", root.transform);
        var reward = Go("Reward", root.transform);
        reward.AddComponent<RectTransform>();
        c.rewardObject = reward.AddComponent<CanvasGroup>();
        c.rewardObject.alpha = 0f;
        c.rewardIcon = Img("RewardIcon", reward.transform);
        c.rewardCount = Txt("RewardCount", reward.transform);
        // The currency label prefab is built with no parent, so it is an asset like the other
        // screen prefabs.
        c.currencyLabelPrefab = Label("CurrencyLabel", null, 0);
        Btn("RewardCloseButton", root.transform, c.Close);
        return c;
    }

    static SpreadViewController SpreadViewScreen()
    {
        var root = GameObject.CreateAsset("SpreadViewScreen");
        var c = root.AddComponent<SpreadViewController>();
        c.spreadCover = Img("SpreadViewCover", root.transform);
        var ui = Go("SpreadInterface", root.transform);
        c.interfaceCanvasGroup = ui.AddComponent<CanvasGroup>();
        // The spread button sits inside the interface group, while the close button sits outside
        // it on the root.
        c.spreadButton = Btn("SpreadNowButton", ui.transform, c.DoSpread).gameObject;
        Btn("SpreadCloseButton", root.transform, c.Close);
        return c;
    }

    // ---- scene 0: the manager, the menu canvases and DummyMain
    static void BuildMain()
    {
        var mgrObject = Go("DALDANOManager");
        var uiCanvas = Add<Canvas>("UICanvas", mgrObject.transform);
        // The manager's UICanvas is a Canvas on a child object, and the manager receives the
        // shared settings built in Register.
        var mgr = mgrObject.AddComponent<DALDANOManager>();
        (mgr.gameSettings, mgr.UICanvas) = (settings, uiCanvas);

        var menu = Go("MenuCanvas");
        menu.AddComponent<Canvas>();
        // TweeningCanvasController is added before MainCanvasController and fetched back as tcc
        // for the settings button lambdas.
        menu.AddComponent<TweeningCanvasController>();
        var mcc = menu.AddComponent<MainCanvasController>();
        var tcc = menu.GetComponent<TweeningCanvasController>();
        TweeningCanvas tc;

        // Main is the only menu pane passed shown true; Setting, Category, List and Shop start
        // with their content hidden.
        var main = Pane(Go("MainCanvas", menu.transform), "Main", true, out tc);
        mcc.levelLabel = Txt("LevelLabel", main);
        Label("CoinLabel", main, 0);
        Label("TicketLabel", main, 1);
        Btn("StartButton", main, mcc.StartGame);
        // The levels button gets a GameSwitcher of type CATEGORY, the switcher enabled in
        // BuildSettings.
        Btn("LevelsButton", main, mcc.OpenCategory).gameObject.AddComponent<GameSwitcher>().type = SwitcherType.CATEGORY;
        Btn("ShopButton", main, mcc.OpenShop);
        Btn("NoAdsButton", main, mcc.NoAds);
        Btn("RateButton", main, mcc.RateUs);
        // This string must match the key "Setting" given to the settings pane below.
        Btn("SettingsButton", main, () => tcc.PopupCanvas("Setting"));
        var daily = Btn("DailyRewardButton", main, null);
        // The listener is added only after DailyRewardButton exists, because ShowDailyReward is a
        // method of that new component.
        daily.onClick.AddListener(daily.gameObject.AddComponent<DailyRewardButton>().ShowDailyReward);
        daily.gameObject.AddComponent<NotableMarkerDailyReward>().marker = Go("DailyRewardMarker", daily.transform);
        var spin = Btn("SpinWheelButton", main, null);
        spin.onClick.AddListener(spin.gameObject.AddComponent<SpinWheelButton>().ShowSpinWheel);
        // The spin wheel marker watches currency 1, the Ticket.
        var marker = spin.gameObject.AddComponent<NotableMarkerCurrency>();
        (marker.currencyIndex, marker.marker) = (1, Go("TicketMarker", spin.transform));
        var timer = Go("NoAdsTimer", main);
        timer.AddComponent<CanvasGroup>();
        timer.AddComponent<NoAdsTimer>().timerText = Txt("NoAdsTimerText", timer.transform);
        Btn("SpreadButton", main, null).gameObject.AddComponent<SpreadButton>();
        var iconButton = Btn("SpreadIconButton", main, null);
        var sib = iconButton.gameObject.AddComponent<SpreadIconButton>();
        sib.spreadIconRoot = Add<RectTransform>("SpreadIconRoot", iconButton.transform);
        sib.spreadIcon = Img("SpreadIcon", sib.spreadIconRoot);
        // The spread panel has an app icon button that calls DoView and a cover whose button calls
        // DoSpread.
        var sc = Add<SpreadController>("SpreadPanel", main);
        sc.spreadIconRoot = Add<RectTransform>("SpreadAppIconRoot", sc.transform);
        sc.spreadIcon = Img("SpreadAppIcon", sc.spreadIconRoot);
        Btn("SpreadAppButton", sc.spreadIconRoot, sc.DoView);
        sc.coverRoot = Go("SpreadCover", sc.transform);
        sc.spreadCover = Img("SpreadCoverImage", sc.coverRoot.transform);
        Btn("SpreadCoverButton", sc.coverRoot.transform, sc.DoSpread);
        mcc.btn = Btn("OppoButton", main, mcc.BtnOnClick).gameObject;
        mcc.priv = Go("PrivacyPanel", main);
        Txt("PrivacyText", mcc.priv.transform, "Privacy policy");
        Btn("AgreeButton", mcc.priv.transform, mcc.Agree);
        Btn("QuitButton", mcc.priv.transform, mcc.Waitoff);

        var setting = Pane(Go("SettingCanvas", menu.transform), "Setting", false, out tc);
        Btn("TutorialButton", setting, mcc.ShowTutorial);
        Btn("CloseSettingsButton", setting, () => tcc.CloseCanvas("Setting"));

        var catCanvas = Go("CategoryCanvas", menu.transform);
        var cat = Pane(catCanvas, "Category", false, out tc);
        // The level category controller is placed on the content object, not on CategoryCanvas
        // itself.
        var lcc = cat.gameObject.AddComponent<LevelCategoryController>();
        lcc.categoryRoot = Go("CategoryList", cat).transform;
        // The category button prefab is an asset holding a Button and a name Text. The controller
        // receives its CategoryButtonController.
        var catButton = GameObject.CreateAsset("CategoryButton");
        catButton.AddComponent<Button>();
        catButton.AddComponent<CategoryButtonController>().categoryNameText = Txt("Name", catButton.transform);
        lcc.categoryButtonPrefab = catButton.GetComponent<CategoryButtonController>();
        // openBeganEvent is created fresh and calls SetCategory each time the category pane begins
        // to open.
        tc.openBeganEvent = new UnityEvent();
        tc.openBeganEvent.AddListener(lcc.SetCategory);
        Btn("CategoryBackButton", cat, mcc.CloseCategory);

        var list = Pane(Go("ListCanvas", menu.transform), "List", false, out tc);
        for (int i = 0; i < 3; i++)
        {
            // The loop variable is copied so that each button passes its own level, 0 to 2.
            // Capturing i directly would give every button the final value 3.
            int level = i;
            Btn("LevelButton" + (i + 1), list, () => mcc.SelectLevel(level));
        }
        Btn("ListBackButton", list, mcc.CloseList);

        // The shop pane's content transform is passed to BuildShop, which puts ShopController on
        // it.
        BuildShop(Pane(Go("ShopCanvas", menu.transform), "Shop", false, out tc), mcc);
        Add<DummyMain>("DummyMain");
    }

    /// <summary>
    /// A currency label is an Icon and Count object carrying a CurrencyLabel; index 0 shows coins
    /// and 1 shows tickets.
    /// </summary>
    static CurrencyLabel Label(string name, Transform p, int currency)
    {
        var g = IconCount(name, p);
        g.AddComponent<CurrencyLabel>().currencyIndex = currency;
        return g.GetComponent<CurrencyLabel>();
    }

    static void BuildShop(Transform shop, MainCanvasController mcc)
    {
        var sc = shop.gameObject.AddComponent<ShopController>();
        Label("ShopCoinLabel", shop, 0);
        sc.categoryRoot = Go("ShopCategories", shop).transform;
        sc.listRoot = Go("ShopItems", shop).transform;

        // Category and item buttons are assets that ShopController uses as prefabs. Each category
        // button calls its own controller's Select on click.
        var cb = GameObject.CreateAsset("ShopCategoryButton");
        var cc = cb.AddComponent<ShopCategoryController>();
        cc.button = cb.AddComponent<Button>();
        cc.button.onClick.AddListener(cc.Select);
        cc.image = Img("Icon", cb.transform);
        Txt("Name", cb.transform);
        (cc.selectMark, cc.notableMark) = (Go("Selected", cb.transform), Go("New", cb.transform));
        sc.categoryControllerPrefab = cc;

        var ib = GameObject.CreateAsset("ItemButton");
        var ic = ib.AddComponent<ItemController>();
        // Tapping an item calls Activate on that item's own ItemController.
        ib.AddComponent<Button>().onClick.AddListener(ic.Activate);
        ic.icon = Img("Icon", ib.transform);
        ic.nameLabel = Txt("Name", ib.transform);
        ic.levelLabel = Txt("Level", ib.transform);
        (ic.activeMark, ic.lockedMark, ic.notableMark) = (Go("InUse", ib.transform), Go("Locked", ib.transform), Go("New", ib.transform));
        sc.itemControllerPrefab = ic;

        // The preview panel gets asset prefabs for attribute icons, names, levels and fill bars.
        // It also gets a cost group and a button created with no listener.
        var pc = Add<PreviewController>("Preview", shop);
        var t = pc.transform;
        (pc.iconRoot, pc.labelRoot, pc.valueRoot) = (Go("Icons", t).transform, Go("Labels", t).transform, Go("Values", t).transform);
        pc.iconPrefab = GameObject.CreateAsset("AttributeIcon").AddComponent<Image>();
        pc.nameLabelPrefab = GameObject.CreateAsset("AttributeName").AddComponent<Text>();
        pc.levelLabelPrefab = GameObject.CreateAsset("AttributeLevel").AddComponent<Text>();
        var bar = GameObject.CreateAsset("AttributeBar");
        pc.valueFillBarPrefab = bar.AddComponent<FillBar>();
        pc.valueFillBarPrefab.fill = Img("Fill", bar.transform);
        pc.costGroup = Add<CanvasGroup>("Cost", t);
        pc.costLabel = Txt("CostText", pc.costGroup.transform);
        pc.button = Btn("PreviewButton", t, null);
        pc.buttonLabel = Txt("PreviewButtonText", pc.button.transform);
        (pc.clipUpgrade, pc.clipUnlock, pc.clipActivate) = (Clip("upgrade"), Clip("unlock"), Clip("activate"));

        // ItemPreview is given the category name "Hats", the same name used for the hat category
        // in BuildSettings.
        var ip = Add<ItemPreview>("HatPreview", shop);
        ip.categoryName = "Hats";
        ip.itemRoot = Go("HatRoot", ip.transform).transform;
        var pp = Add<PlayerPreview>("PlayerPreview", shop);
        pp.itemRoot = Go("PlayerRoot", pp.transform).transform;
        Btn("UnlockRandomButton", shop, sc.UnlockRandom);
        Add<NotableMark>("ShopMark", shop);
        // ActiveWhenVideoAvailable on ShopVideo targets the video button, and that button calls
        // WatchVideo(0).
        Go("ShopVideo", shop).AddComponent<ActiveWhenVideoAvailable>().target = Btn("ShopVideoButton", shop, () => sc.WatchVideo(0)).gameObject;
        Btn("ShopBackButton", shop, mcc.CloseCategory);
    }

    // ---- scenes 1..11: one level of play
    static void BuildGame()
    {
        var cam = Go("Main Camera");
        // Tagged MainCamera, placed at (0, 7, -13) and pitched down 20 degrees.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 7, -13);
        cam.transform.rotation = Quaternion.Euler(20, 0, 0);
        cam.AddComponent<Camera>();
        // The rotator keeps its field defaults, so it turns the camera about the world origin at
        // 0.2 degrees per unit of delta.
        cam.AddComponent<AroundPointHorizontalAxisObjectRotator>();
        cam.AddComponent<CameraRotationUserControl>();

        var c = Add<Canvas>("GameCanvas").transform;
        Add<EventSystem>("EventSystem");
        var levelRoot = Go("LevelRoot");
        var dummy = Add<DummyGame>("DummyGame");
        dummy.levelRoot = levelRoot.transform;
        // The end-of-level indicator exists from the start but begins disabled.
        Add<EndOfLevelIndicator>("EndOfLevelIndicatorInstance").enabled = false;
        var play = Go("Gameplay");
        play.AddComponent<OneTouchObserver>();
        play.AddComponent<CurrentFrameControlTouchRaycaster>();
        play.AddComponent<LevelStateObserver>();
        // Set writes the outliner's private m_whiteBlockMover field with the mover added to the
        // same Gameplay object.
        Set(play.AddComponent<WhiteBlockMovingOutliner>(), "m_whiteBlockMover", play.AddComponent<WhiteBlockOnXZPlaneMover>());
        play.AddComponent<UserInterfaceDispatcher>();

        var ui = Add<UIManager>("UIManager");
        ui.dummy = dummy;
        ui.button_nextlevel = Btn("NextLevelButton", c, ui.NextLevel).gameObject;
        ui.button_replay = Btn("ReplayButton", c, ui.Replay).gameObject;
        ui.button_replay_second = Btn("ReplayAgainButton", c, ui.Replay).gameObject;
        ui.button_settings = Btn("GameSettingsButton", c, ui.Settings).gameObject;
        ui.button_sound = Btn("SoundButton", c, ui.SoundButton).gameObject;
        // The sound button starts hidden. Its RawImage begins with the sound_on texture, and
        // sound_off is also stored on UIManager.
        ui.button_sound.SetActive(false);
        ui.m_Texture_SoundsDisabled = new Texture2D(64, 64) { name = "sound_off" };
        ui.m_RawImage = ui.button_sound.AddComponent<RawImage>();
        ui.m_RawImage.texture = ui.m_Texture_SoundsActive = new Texture2D(64, 64) { name = "sound_on" };
        var tip = Btn("FingerTip", c, null);
        var ft = tip.gameObject.AddComponent<FingerTip>();
        // FingerTip's fingerTip field holds an Animator child, and tapping the button calls
        // DisabledFingerTip.
        ft.fingerTip = Add<Animator>("Finger", tip.transform).gameObject;
        tip.onClick.AddListener(ft.DisabledFingerTip);

        // Each pair below becomes a button on DummyPanel, named as listed and wired to its action.
        var d = Go("DummyPanel", c).transform;
        foreach (var (name, action) in new (string, UnityAction)[] { ("WinButton", dummy.GameWin), ("LoseButton", dummy.GameLose),
            ("BannerButton", dummy.ShowBanner), ("HideBannerButton", dummy.HideBanner), ("InterstitialButton", dummy.ShowInterstitial),
            ("VideoButton", dummy.ShowRewardedVideo), ("NativeButton", dummy.ShowNative), ("HideNativeButton", dummy.HideNative),
            ("ToastButton", dummy.ShowToast), ("EndButton", dummy.ShowEnd),
            // GameEvent.ForwardLevel/RestartLevel are static events that no script raises; these two buttons raise them.
            ("ForwardLevelButton", () => GameEvent.ForwardLevel?.Invoke()), ("RestartLevelButton", () => GameEvent.RestartLevel?.Invoke()) })
            Btn(name, d, action);

        var bg = Add<BlackSwitcher>("Background", c);
        (bg.white, bg.black) = (Go("White", bg.transform), Go("Black", bg.transform));
        // The screenshot size is 720 by 1280, and ScreenshotKeyButton sets the component's enabled
        // flag to true.
        var shot = Add<takeScreenShot>("ScreenShot");
        (shot.width, shot.height) = (720, 1280);
        Btn("ScreenshotKeyButton", c, () => shot.enabled = true);
        var fx = Go("Confetti");
        // Confetti has a destroy timer of 10 and one colour entry named confetti, covering its
        // ParticleSystem child with a new default Gradient.
        fx.AddComponent<destroyMe>().deathtimer = 10f;
        var colors = fx.AddComponent<particleColorChanger>();
        colors.colorChangeList = new[] { new particleColorChanger.colorChange { Name = "confetti",
            colored_ParticleSystem = new[] { Add<ParticleSystem>("Particles", fx.transform) }, customer_Gradient = new Gradient() } };
    }
}
