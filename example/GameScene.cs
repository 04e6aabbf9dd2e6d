/*
 * Creates every game object in code and keeps references to the ones a driver needs. The
 * constructor runs BuildPrefabs first, then BuildScene under the inactive root, then ignores
 * collisions between two layers, then activates the root. The helpers Make, Label, Click, Picture
 * and Stars create RectTransform children and attach components, so each builder is only a
 * sequence of helper calls. Each popup builder goes through Panel, which appends to popups, so the
 * list order is the order of the Build calls in BuildScene. The public fields (root, game, slider,
 * mapContent, popups, topBar, gameBar) are what Player reads and drives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds what a Unity scene file would hold: the prefabs, then the scene under an inactive root,
/// wired as the editor would wire it, then activates it. Sprites and clips are blank placeholders.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Ball and BallAdd prefabs take the first two layers and every block prefab takes BlockLayer.
    /// Only the Floor wall gets FloorLayer. The constructor turns off collisions between
    /// BallAddLayer and BlockLayer.
    /// </summary>
    public const int BallLayer = 8, BallAddLayer = 9, BlockLayer = 10, FloorLayer = 11;
    /// <summary>
    /// Ids 1 to 10 are numbered blocks with a solid collider and a three-digit count display, the
    /// same range Board.IsNormal checks. Every larger id becomes a trigger with no count, and 18 to
    /// 20 are the ids Board.AddRays spawns. Each id yields a prefab named "Block" + id, the name
    /// Board.AddBlock spawns.
    /// </summary>
    public static readonly int[] BlockIds = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 18, 19, 20, 21, 24 };
    /// <summary>
    /// Entry i names the booster button whose boostType is (BOOST_TYPE)i, so the array order pairs
    /// each name with the enum value of that number. The loop in BuildScene runs five times and
    /// reads all five entries.
    /// </summary>
    public static readonly string[] BoosterNames = { "Lightning", "AddBall", "RemoveLine", "Rays", "IronBlock" };
    // The level map shows the buttons whose world y lies in this window.
    public const float MapViewTop = 1760;

    /// <summary>
    /// Parent of the whole scene. It stays inactive while BuildScene wires fields, so in Unity the
    /// scene components' Awake and OnEnable wait until SetActive(true), when every reference is
    /// already set.
    /// </summary>
    public GameObject root;
    public GManager game;
    /// <summary>
    /// Set in BuildScene; Player.Shoot sends its pointer down and up events to this component.
    /// </summary>
    public SliderGun slider;
    /// <summary>
    /// Set in BuildMainMenu; Player scrolls it and lists its active ButtonSelectLevel children.
    /// </summary>
    public RectTransform mapContent;
    /// <summary>
    /// Filled by Panel in call order, so index 0 is the main menu; Player.MapOpen depends on that.
    /// </summary>
    public List<GameObject> popups = new List<GameObject>();
    public GameObject topBar, gameBar;
    /// <summary>
    /// Assigned in BuildScene before the first Panel call, because Panel parents every popup onto
    /// it.
    /// </summary>
    private Transform canvas;

    public GameScene()
    {
        // Prefabs come first; BuildMainMenu later asks Resources.Load for "ButtonSelectLevel", the
        // name given to one of these prefabs.
        BuildPrefabs();
        root = new GameObject("Scene");
        root.SetActive(false);
        BuildScene();
        // Set while the root is still inactive, so the rule is already in place when the scene
        // wakes.
        Physics2D.IgnoreLayerCollision(BallAddLayer, BlockLayer);
        root.SetActive(true);
    }

    /// <summary>
    /// Only the name is set. Player.Show prints sprite names, so the name is what tells one state
    /// from another in the text view.
    /// </summary>
    private static Sprite Blank(string name) => new Sprite { name = name };

    /// <summary>
    /// Passing false to SetParent keeps the given x and y relative to the parent rather than the
    /// world. Passing active false lets panels and bars start hidden without a separate call.
    /// </summary>
    private static GameObject Make(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        go.SetActive(active);
        return go;
    }

    private static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// A null onClick lets a caller add the listener after attaching the component it calls, as the
    /// booster, speed and video buttons do. Any non-null text, even "", adds a Text on the button
    /// itself, which callers later read back as the price field.
    /// </summary>
    private static Button Click(string name, Transform parent, UnityAction onClick, string text = null)
    {
        GameObject go = Make(name, parent);
        Button button = go.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        if (text != null)
        {
            go.AddComponent<Text>().text = text;
        }
        return button;
    }

    private static Image Picture(GameObject go, string sprite)
    {
        Image image = go.AddComponent<Image>();
        image.sprite = Blank(sprite);
        return image;
    }

    /// <summary>
    /// The holder is made with Label, so it carries an empty Text. The three stars sit at local x
    /// 40, 80 and 120.
    /// </summary>
    private static List<GameObject> Stars(Transform parent)
    {
        Transform holder = Label("Stars", parent).transform;
        return Enumerable.Range(1, 3).Select(i => Picture(Make("Star" + i, holder, i * 40), "star").gameObject).ToList();
    }

    /// <summary>
    /// Returns only the added T component. The caller reads the Rigidbody2D, CircleCollider2D and
    /// SpriteRenderer back through GetComponent.
    /// </summary>
    private static T Body<T>(string name, int layer) where T : Component
    {
        GameObject go = Host.RegisterPrefab(new GameObject(name));
        go.layer = layer;
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>();
        go.AddComponent<SpriteRenderer>();
        return go.AddComponent<T>();
    }

    private void BuildPrefabs()
    {
        Ball ball = Body<Ball>("Ball", BallLayer);
        (ball.rigidBody, ball.circleCollider, ball.sprite) = (ball.GetComponent<Rigidbody2D>(), ball.GetComponent<CircleCollider2D>(), ball.GetComponent<SpriteRenderer>());
        BallAdd ballAdd = Body<BallAdd>("BallAdd", BallAddLayer);
        (ballAdd.rigidBody, ballAdd.circleCollider, ballAdd.sprite) = (ballAdd.GetComponent<Rigidbody2D>(), ballAdd.GetComponent<CircleCollider2D>(), ballAdd.GetComponent<SpriteRenderer>());
        // A single array of ten digit sprites is shared by the count display of every numbered
        // block prefab.
        Sprite[] digits = Enumerable.Range(0, 10).Select(i => Blank("digit" + i)).ToArray();
        foreach (int id in BlockIds)
        {
            GameObject go = Host.RegisterPrefab(new GameObject("Block" + id));
            go.layer = BlockLayer;
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            // 0.76 is a little under Board's default tileSize of 0.8, so neighbouring block
            // colliders stay 0.04 apart.
            box.size = new Vector2(0.76f, 0.76f);
            // Ids 1 to 10 get solid boxes that balls bounce off. Higher ids are triggers that
            // report contact without blocking.
            box.isTrigger = id > 10;
            Block block = go.AddComponent<Block>();
            block.id = id;
            block.sprite = go.AddComponent<SpriteRenderer>();
            block.sprite.sprite = Blank("block" + id);
            if (id <= 10)
            {
                GameObject count = new GameObject("Count");
                count.transform.SetParent(go.transform, false);
                count.AddComponent<SpriteRenderer>();
                block.textCount = count.AddComponent<ScoreText>();
                block.textCount.m_SpriteList = digits;
                // Three SpriteRenderers under Count, named Digit0 to Digit2, are what the
                // ScoreText draws into.
                block.textCount.m_Characters = Enumerable.Range(0, 3).Select(i =>
                {
                    GameObject digit = new GameObject("Digit" + i);
                    digit.transform.SetParent(count.transform, false);
                    return digit.AddComponent<SpriteRenderer>();
                }).ToArray();
            }
        }
        foreach (string name in new[] { "EffectH", "EffectV", "EffectHRed", "EffectVRed" })
        {
            GameObject go = Host.RegisterPrefab(new GameObject(name));
            go.AddComponent<SpriteRenderer>();
            // True for EffectV and EffectVRed, false for the two H variants.
            go.AddComponent<EffectVH>().IsV = name.StartsWith("EffectV");
        }
        foreach (string name in new[] { "EffectBreakBlue", "EffectBreakOrange", "EffectBreakViolet" })
        {
            Host.RegisterPrefab(new GameObject(name)).AddComponent<SpriteRenderer>();
        }
        GameObject diamondAdd = Host.RegisterPrefab(new GameObject("EffectDiamondAdd", typeof(RectTransform)));
        diamondAdd.AddComponent<AddDiamondEffect>().text = diamondAdd.AddComponent<Text>();

        GameObject levelButton = Host.RegisterPrefab(new GameObject("ButtonSelectLevel", typeof(RectTransform)));
        ButtonSelectLevel select = levelButton.AddComponent<ButtonSelectLevel>();
        // The button's listener is the component's own OnClick, so every copy of the prefab
        // forwards clicks to its own ButtonSelectLevel.
        levelButton.AddComponent<Button>().onClick.AddListener(select.OnClick);
        select.imageBG = levelButton.AddComponent<Image>();
        select.textLevel = Label("Level", levelButton.transform);
        select.stars = Stars(levelButton.transform);
        select.Ad = Click("Ad", levelButton.transform, select.CheckAdUnlock).gameObject;
        // Creates objects named "Arrow<", "Arrow^" and "Arrow>". Player.Show drops the first five
        // characters to print just the symbol.
        select.narrows = new[] { "<", "^", ">" }.Select(a => Make("Arrow" + a, levelButton.transform)).ToList();
    }

    private void BuildScene()
    {
        Transform scene = root.transform;
        GameObject managers = Make("Managers", scene);
        SoundManager sound = managers.AddComponent<SoundManager>();
        sound.audioSource = managers.AddComponent<AudioSource>();
        // One SoundModel per SoundName value, with both the string name and the clip name taken
        // from the enum name.
        foreach (SoundName name in Enum.GetValues<SoundName>())
        {
            sound.sounds.Add(new SoundModel { strName = name.ToString(), soundName = name, clip = new AudioClip { name = name.ToString() } });
        }
        managers.AddComponent<AdmobController>();
        managers.AddComponent<Purchaser>();
        Make("Main Camera", scene).AddComponent<Camera>();

        // Walls and floor: inner edges at x = +-2.8, y = 4 and y = -4.
        foreach ((string name, float x, float y, float w, float h) in new[] { ("WallLeft", -3.3f, 0f, 1f, 10f), ("WallRight", 3.3f, 0f, 1f, 10f), ("WallTop", 0f, 4.5f, 7.6f, 1f), ("Floor", 0f, -4.5f, 7.6f, 1f) })
        {
            GameObject wall = Make(name, scene, x, y);
            // Every wall except Floor stays on the default layer.
            wall.layer = name == "Floor" ? FloorLayer : 0;
            // The top wall and floor are 7.6 wide, spanning x -3.8 to 3.8. That reaches the outer
            // faces of the side walls, which are 1 wide at x ±3.3.
            wall.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
            wall.AddComponent<RectangleDraw>();
        }
        // With Board's defaults, row 0 sits at world y -2.8 and row 8, the top visible row, at
        // -2.8 + 8 × 0.8 = 3.6, under the top wall's inner edge at 4. The defeat row -1 lands at
        // -3.6.
        Make("Board", scene, 0, -2.8f).AddComponent<Board>();
        // Starts hidden, between the defeat row at -3.6 and the floor edge at -4. Player shows
        // "ready to aim" only while it is active.
        SpriteRenderer anchor = Make("BallAnchor", scene, 0, -3.85f, false).AddComponent<SpriteRenderer>();

        GameObject canvasObject = Make("Canvas", scene);
        canvas = canvasObject.transform;
        PlayScene playScene = canvasObject.AddComponent<PlayScene>();
        UIManager ui = canvasObject.AddComponent<UIManager>();
        slider = Make("Slider", canvas, 0, -4.5f).AddComponent<SliderGun>();

        topBar = Make("TopBar", canvas);
        // This one Text is shared: the shop and offer panels receive its object as countDiamond,
        // and GManager receives it as textDiamond.
        Text diamonds = Label("Diamonds", topBar.transform);
        gameBar = Make("GameBar", canvas);
        ScoreBar scoreBar = Make("ScoreBar", gameBar.transform).AddComponent<ScoreBar>();
        scoreBar.textScore = Label("Score", scoreBar.transform);
        scoreBar.progressImage = Picture(Make("Progress", scoreBar.transform), "score progress");
        scoreBar.progressImage.fillAmount = 0;
        scoreBar.stars = Stars(scoreBar.transform);
        // The score bar starts empty and starless until GManager updates it.
        scoreBar.stars.ForEach(s => s.SetActive(false));
        Text ballCount = Label("Balls", gameBar.transform);
        IngameBottomBar bottomBar = Make("BottomBar", gameBar.transform).AddComponent<IngameBottomBar>();
        // The booster and speed bars both start inactive. buttonBars lists them in that order,
        // booster first.
        GameObject boosterBar = Make("Boosters", bottomBar.transform, active: false);
        List<ButtonBooster> boosters = new List<ButtonBooster>();
        for (int i = 0; i < 5; i++)
        {
            // The listener is left null here because ButtonBooster is attached only after the
            // button exists; the next lines add it.
            Button button = Click(BoosterNames[i], boosterBar.transform, null);
            ButtonBooster booster = button.gameObject.AddComponent<ButtonBooster>();
            button.onClick.AddListener(booster.OnClick);
            booster.boostType = (BOOST_TYPE)i;
            booster.textCout = Label("Count", button.transform);
            booster.textBuy = Label("Price", button.transform, "100 gems");
            boosters.Add(booster);
        }
        GameObject speedBar = Make("SpeedBar", bottomBar.transform, active: false);
        Button speed = Click("Speed", speedBar.transform, null);
        ButtonFaster faster = speed.gameObject.AddComponent<ButtonFaster>();
        speed.onClick.AddListener(faster.OnClick);
        // The Text sits on the button's own object, so Player prints it inside the button's
        // brackets.
        faster.textSpeed = speed.gameObject.AddComponent<Text>();
        // Runs while the root is still inactive.
        faster.SetState(0);
        bottomBar.buttonBars = new List<GameObject> { boosterBar, speedBar };

        // The order of these calls fixes the popups order: MainMenu, Shop, StarterPack, Continue,
        // Failed, Result, DailyGift, Waiting, HowToPlay. The main menu must stay first.
        playScene.panelMainMenu = BuildMainMenu(ui, playScene);
        playScene.panelShop = BuildShop(ui, diamonds.gameObject);
        playScene.panelOffer = BuildOffer(ui, diamonds.gameObject);
        playScene.panelContinue = BuildContinue();
        BuildFailed();
        BuildResult();
        PanelDailyGift dailyGift = BuildDailyGift();
        // The waiting popup has no component of its own, only a label.
        Label("Wait", Panel(PopupName.PopupWaiting).transform, "please wait");
        BuildHowToPlay(ui);
        // UIManager receives the same list instance, not a copy.
        ui.popups = popups;

        // Built last so every bar, button and panel it is handed already exists.
        GameObject manager = Make("GManager", scene);
        game = manager.AddComponent<GManager>();
        game.playerInfo = manager.AddComponent<PlayerInfo>();
        // Names ball0, ball1 and so on, the same names the shop's skin images use.
        game.ballSprites = Enumerable.Range(0, GlobalConfig.MAX_BALL_SKIN).Select(i => Blank("ball" + i)).ToList();
        // Ten colours from i / 9: i = 0 gives (0, 1, 0.5) and i = 9 gives (1, 0, 0.5).
        game.blockColors = Enumerable.Range(0, 10).Select(i => new Color(i / 9f, 1 - i / 9f, 0.5f)).ToList();
        game.ballAnchor = anchor;
        game.textBallCount = ballCount;
        game.textDiamond = diamonds;
        game.bottomBar = bottomBar;
        game.scoreBar = scoreBar;
        game.buttonFaster = faster;
        game.buttonBoosters = boosters;
        game.panelDailyGift = dailyGift;
    }

    /// <summary>
    /// Every popup is created hidden under the canvas and appended to popups. The append order is
    /// what fixes each popup's index.
    /// </summary>
    private GameObject Panel(PopupName name)
    {
        GameObject panel = Make(name.ToString(), canvas, active: false);
        popups.Add(panel);
        return panel;
    }

    private void CloseButton(string name, GameObject panel, UIManager ui, PopupName popup) =>
        Click(name, panel.transform, () => ui.HidePopup(popup));

    private PanelMainMenu BuildMainMenu(UIManager ui, PlayScene playScene)
    {
        GameObject panel = Panel(PopupName.PopupMainMenu);
        PanelMainMenu menu = panel.AddComponent<PanelMainMenu>();
        menu.buttonSelectLevelPrefab = Resources.Load<GameObject>("ButtonSelectLevel");
        // The cast holds because Make always adds a RectTransform.
        mapContent = (RectTransform)Make("Content", panel.transform).transform;
        menu.content = mapContent;
        menu.anchor = Make("Anchor", mapContent, -420, 110);
        menu.anchorMinY = Make("AnchorMinY", panel.transform, 0, -100);
        menu.anchorMaxY = Make("AnchorMaxY", panel.transform, 0, 2200);
        // Order is locked, passed, current. Player prints whichever of these names a level button
        // shows.
        menu.buttonSprites = new List<Sprite> { Blank("locked"), Blank("passed"), Blank("current") };
        Click("Shop", panel.transform, () => ui.ShowPopup(PopupName.PopupShop));
        Click("HowToPlay", panel.transform, () => ui.ShowPopup(PopupName.PopupHowToPlay));
        playScene.buttonOffer = Click("Offer", panel.transform, () => ui.ShowPopup(PopupName.PopupStarterPack)).gameObject;
        return menu;
    }

    private PanelShop BuildShop(UIManager ui, GameObject countDiamond)
    {
        GameObject panel = Panel(PopupName.PopupShop);
        PanelShop shop = panel.AddComponent<PanelShop>();
        shop.countDiamond = countDiamond;
        shop.spriteInUse = Blank("tab open");
        shop.spriteNormal = Blank("tab");
        string[] tabs = { "Gems", "Packs", "Balls" };
        for (int i = 0; i < tabs.Length; i++)
        {
            // Copies the loop variable so each lambda keeps its own tab. Capturing i itself would
            // make all three listeners see 3, the value i has once the loop ends.
            int tab = i;
            shop.listImageTab.Add(Picture(Click(tabs[i], panel.transform, () => shop.OnSelectTab(tab)).gameObject, "tab"));
            shop.listTab.Add(Make(tabs[i] + "Tab", panel.transform, active: false));
        }
        // Ids run from 1, so BuyGem1 is the first IAP_VALUE entry.
        for (int i = 1; i <= GlobalConfig.IAP_VALUE.Length; i++)
        {
            int id = i;
            // The empty text still creates the Text that becomes item.price.
            Button buy = Click("BuyGem" + i, shop.listTab[0].transform, () => shop.OnBuyDiamond(id), "");
            ShopDiamondItem item = buy.gameObject.AddComponent<ShopDiamondItem>();
            item.id = i;
            item.price = buy.GetComponent<Text>();
            item.value = Label("Gems", buy.transform);
        }
        // The listener is added afterwards because the lambda refers to watch, which cannot be
        // used inside its own initializer.
        Button watch = Click("WatchVideo", shop.listTab[0].transform, null, "+30 gems");
        watch.onClick.AddListener(() => AdmobController.Instance.ShowRewardVideo(RewardVideoType.GET_DIAMOND, watch.gameObject));
        watch.gameObject.AddComponent<ButtonRewardDiamond>();
        for (int i = 1; i <= GlobalConfig.PACK_VALUE.Length; i++)
        {
            int id = i;
            Button buy = Click("BuyPack" + i, shop.listTab[1].transform, () => shop.OnBuyPack(id), "");
            ShopPackItem item = buy.gameObject.AddComponent<ShopPackItem>();
            item.id = i;
            item.price = buy.GetComponent<Text>();
            // Pack 1 lists 40 RemoveLine and 40 AddBall; every later pack lists 100 of each.
            // PACK_VALUE is indexed by i - 1 because i starts at 1.
            Label("Gives", buy.transform, GlobalConfig.PACK_VALUE[i - 1] + " gems, " + (i == 1 ? 40 : 100) + " RemoveLine, " + (i == 1 ? 40 : 100) + " AddBall");
        }
        shop.ballTab = shop.listTab[2].AddComponent<ShopBallTab>();
        for (int i = 0; i < GlobalConfig.MAX_BALL_SKIN; i++)
        {
            GameObject row = Make("Ball" + i, shop.listTab[2].transform);
            ShopBallItem item = row.AddComponent<ShopBallItem>();
            item.id = i;
            // Even skins (ball0, ball2, …) are bought; odd skins are unlocked through an ad.
            item.unlockType = i % 2 == 0 ? BALL_UNLOCK_TYPE.BUY : BALL_UNLOCK_TYPE.WATCH_AD;
            item.sizeText = row.AddComponent<Text>();
            item.ballImage = Picture(Make("Skin", row.transform), "ball" + i);
            item.buttonBuy = Click("BuyBall" + i, row.transform, item.OnBuy, "").gameObject;
            item.price = item.buttonBuy.GetComponent<Text>();
            item.buttonWatchAd = Click("WatchBall" + i, row.transform, item.OnWatchAd).gameObject;
            item.buttonUse = Click("UseBall" + i, row.transform, item.OnUse).gameObject;
            item.buttonInUse = Label("InUse", row.transform, "in use").gameObject;
            shop.ballTab.items.Add(item);
        }
        Click("RemoveAds", panel.transform, () => Purchaser.Instance.BuyIAP(Purchaser.kProductIDRemoveAds, AdmobController.Instance.RemoveAds));
        Click("Restore", panel.transform, () => Purchaser.Instance.RestorePurchases());
        CloseButton("CloseShop", panel, ui, PopupName.PopupShop);
        return shop;
    }

    private PanelStarterPack BuildOffer(UIManager ui, GameObject countDiamond)
    {
        GameObject panel = Panel(PopupName.PopupStarterPack);
        PanelStarterPack offer = panel.AddComponent<PanelStarterPack>();
        offer.countDiamond = countDiamond;
        offer.packs = new List<ShopOnetimeItem>();
        for (int i = 1; i <= GlobalConfig.MAX_OFFER_PACK; i++)
        {
            int id = i;
            GameObject row = Make("Offer" + i, panel.transform);
            // Only offer 2 also lists 50 RemoveLine and 50 AddBall.
            Label("Gives", row.transform, GlobalConfig.STARTERPACK_VALUE[i - 1] + " gems" + (i == 2 ? ", 50 RemoveLine, 50 AddBall" : ""));
            Button buy = Click("BuyOffer" + i, row.transform, () => offer.OnBuyPack(id), "");
            ShopOnetimeItem item = row.AddComponent<ShopOnetimeItem>();
            item.id = i;
            item.buttonBuy = buy;
            item.price = buy.GetComponent<Text>();
            item.countDown = Label("Ends", row.transform);
            offer.packs.Add(item);
        }
        CloseButton("CloseOffer", panel, ui, PopupName.PopupStarterPack);
        return offer;
    }

    private PanelContinue BuildContinue()
    {
        GameObject panel = Panel(PopupName.PopupContinue);
        PanelContinue panelContinue = panel.AddComponent<PanelContinue>();
        Click("Continue", panel.transform, panelContinue.OnContinue, "200 gems: 3 rows back");
        // Only the ad button is stored on the panel; the paid and close buttons are reached
        // through their listeners.
        panelContinue.buttonAd = Click("ContinueAd", panel.transform, panelContinue.OnContinueAd, "video: 1 row back");
        Click("CloseContinue", panel.transform, panelContinue.OnClose);
        return panelContinue;
    }

    private void BuildFailed()
    {
        GameObject panel = Panel(PopupName.PopupFailed);
        PanelFailed failed = panel.AddComponent<PanelFailed>();
        failed.textLevel = Label("Stage", panel.transform);
        Click("Retry", panel.transform, failed.OnRetry);
        Click("CloseFailed", panel.transform, failed.OnClose);
    }

    private void BuildResult()
    {
        GameObject panel = Panel(PopupName.PopupResult);
        PanelResult result = panel.AddComponent<PanelResult>();
        result.textLevel = Label("Stage", panel.transform);
        result.stars = Stars(panel.transform);
        result.imageRewardProgress = Picture(Make("Reward", panel.transform), "reward progress");
        result.diamond50 = Label("At50", panel.transform, "50 gems").gameObject;
        result.diamond100 = Label("At100", panel.transform, "100 gems").gameObject;
        result.textAd = Label("Ad", panel.transform, "watch a video to play on").gameObject;
        result.buttonNext = Click("Next", panel.transform, result.OnNext);
        result.buttonClose = Click("CloseResult", panel.transform, result.OnClose);
    }

    private PanelDailyGift BuildDailyGift()
    {
        GameObject panel = Panel(PopupName.PopupDailyGift);
        PanelDailyGift gift = panel.AddComponent<PanelDailyGift>();
        string[] rewards = { "1 Lightning", "1 AddBall", "50 gems", "1 Rays", "100 gems", "1 IronBlock, 1 RemoveLine", "150 gems" };
        for (int i = 0; i < rewards.Length; i++)
        {
            Text day = Label("Day" + (i + 1), panel.transform, rewards[i]);
            // Days sit 100 apart in local x, starting at 0.
            day.transform.localPosition = new Vector3(i * 100, 0);
            // The CanvasGroup is what Player reads to print a day as dim and to find today.
            gift.days.Add(day.gameObject.AddComponent<CanvasGroup>());
        }
        // The tick starts at local x 0, the same as Day1. Player marks as today the day whose
        // world x equals the tick's.
        gift.tick = Make("Tick", panel.transform);
        Click("Get", panel.transform, gift.OnGet);
        return gift;
    }

    private void BuildHowToPlay(UIManager ui)
    {
        GameObject panel = Panel(PopupName.PopupHowToPlay);
        PanelHowToplay howTo = panel.AddComponent<PanelHowToplay>();
        string[] pages = { "Drag below the balls to aim, release to shoot.", "A ball takes one point off a block; at zero it breaks.",
            "After each volley the blocks move down a row: keep them off the bottom.", "Lasers, extra balls and bombs help; so do boosters." };
        // Each page becomes a label named Page1 to Page4, in array order.
        howTo.pages = pages.Select((p, i) => Label("Page" + (i + 1), panel.transform, p).gameObject).ToList();
        howTo.textCount = Label("PageCount", panel.transform);
        howTo.buttonBack = Click("Back", panel.transform, howTo.OnBack);
        howTo.buttonNext = Click("NextPage", panel.transform, howTo.OnNext);
        CloseButton("CloseHowToPlay", panel, ui, PopupName.PopupHowToPlay);
    }
}
