/*
 * Builds the game's scenes in code. SplashScreen creates the data-manager object, RegisterPrefabs
 * registers template objects with Engine under resource paths, and CoreGame assembles the main
 * scene's managers, dragons, UI panels and gameplay objects. Objects are created inactive and get
 * their components and fields first, then are activated, so their start-up code sees wired
 * references. root makes top-level objects and records them for that final activation, and make
 * makes children; the other helpers each build one widget, panel or template.
 */
using System.Collections.Generic;
using System.Linq;
using Dragons.Definitions;
using UnityEngine;

public static class Scenes
{
    public static void SplashScreen()
    {
        // The object stays inactive while components are added, so under Unity's rules DBManager
        // and DataManager only wake once SaveGameFrequency and OfflineTime are set below.
        GameObject data = new GameObject("DataManager");
        data.SetActive(false);
        data.AddComponent<DBManager>();
        DataManager manager = data.AddComponent<DataManager>();
        manager.SaveGameFrequency = 1f;
        manager.OfflineTime = 8f;
        data.SetActive(true);
    }

    /// <summary>
    /// Resources.Load with one of these paths, slashes trimmed, returns the registered object while
    /// it isn't destroyed. LoadAll over a folder prefix such as SpecialDrops returns both drops.
    /// </summary>
    public static void RegisterPrefabs()
    {
        prefab("SpecialDrops/SpecialDropEarth", drop("SpecialDropEarth", false));
        prefab("SpecialDrops/SpecialDropKey", drop("SpecialDropKey", true));
        prefab("GeneralPrefabs/Button_Juice", particle("Button_Juice"));
        prefab("GeneralPrefabs/DropParticle", particle("DropParticle"));
    }

    /// <summary>
    /// drop and particle return inactive objects, so activation here comes only after every field
    /// is set and the object is registered.
    /// </summary>
    static void prefab(string path, GameObject go)
    {
        Engine.RegisterPrefab(path, go);
        go.SetActive(true);
    }

    static GameObject particle(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<KillParticle>();
        return go;
    }

    /// <summary>
    /// isKey is the only difference between the earth drop and the key drop. ParticleToSpawn holds
    /// the same name as the DropParticle template registered above.
    /// </summary>
    static GameObject drop(string name, bool isKey)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<Rigidbody>();
        SpecialDropClick click = go.AddComponent<SpecialDropClick>();
        click.ParticleToSpawn = "DropParticle";
        click.DragBounds = new float[] { 1f, 2f };
        click.IsKey = isKey;
        go.AddComponent<SetSpecialLocation>();
        return go;
    }

    /// <summary>
    /// Every top-level object comes from root, so all of them stay inactive until the loop at the
    /// end activates them in creation order. No component's start-up code runs before the whole
    /// scene and its references exist.
    /// </summary>
    public static void CoreGame()
    {
        List<GameObject> roots = new List<GameObject>();
        // This one camera is shared: GemScript, UpgradeListItem and GamePlayManager all receive
        // it.
        Camera cam = root("UICamera", roots).AddComponent<Camera>();
        root("EventManager", roots).AddComponent<EventManager>();
        root("ConditionManager", roots).AddComponent<ConditionManager>();
        root("IAPStore", roots).AddComponent<IAPStore>();
        root("PromoManager", roots).AddComponent<PromoManager>();
        root("AdManager", roots).AddComponent<AdManager>();

        // The cutscene and the transformation it drives share one object. Cutscene subscribes to
        // the transform-start event only once this root is activated.
        Cutscene cutscene = root("Cutscene", roots).AddComponent<Cutscene>();
        cutscene.transformation = cutscene.gameObject.AddComponent<CutsceneTransformation>();

        // DataManager.Dragons is read here, so it must be loaded before CoreGame is called.
        foreach (DragonDefinition d in DataManager.Dragons.Dragons)
            dragon(d, cam, roots);

        GameObject ui = root("UI Root", roots);
        UIManager uiManager = ui.AddComponent<UIManager>();
        GameObject hud = make("HUD", ui);
        uiManager.LargeGemLabel = label("LargeGemLabel", hud);
        uiManager.LargeGemLabel.text = "0";
        uiManager.SmallGemLabel = label("SmallGemLabel", hud);
        uiManager.SmallGemLabel.text = "0 Per Second";
        uiManager.PowerMeter = make("PowerMeter", hud).AddComponent<UITexture>();
        uiManager.PowerMat = new Material();
        uiManager.WingOverlay = make("WingOverlay", hud).AddComponent<UISprite>();
        uiManager.labelParent = make("ClickLabels", hud).transform;
        uiManager.clickedLabel = clickLabel("ClickedLabel", ui);
        uiManager.clickedBonusLabel = clickLabel("ClickedBonusLabel", ui);

        TransitionManager transitions = ui.AddComponent<TransitionManager>();
        uiManager.TransitionMan = transitions;
        transitions.sfxName = "Swipe";
        // These are the slide start points: left and right at x -7 and 7, bottom at y -3. Centre
        // and base stay at the UI root's origin because make zeroes local position.
        transitions.LeftStart = make("LeftStart", ui);
        transitions.LeftStart.transform.localPosition = new Vector3(-7f, 0, 0);
        transitions.RightStart = make("RightStart", ui);
        transitions.RightStart.transform.localPosition = new Vector3(7f, 0, 0);
        transitions.BottomStart = make("BottomStart", ui);
        transitions.BottomStart.transform.localPosition = new Vector3(0, -3f, 0);
        transitions.CenterStart = make("CenterStart", ui);
        transitions.UIBaseStart = make("UIBaseStart", ui);
        transitions.TESTUI1 = hud;

        NewsTicker news = ui.AddComponent<NewsTicker>();
        news.storyBG = make("StoryBG", ui).AddComponent<UISprite>();
        news.storyBG.width = 640;
        // The news flash starts hidden. Its label is created active, but it stays invisible until
        // the flash object is activated.
        news.NewsFlash = make("NewsFlash", ui, false);
        news.LabelNewsFlash = label("LabelNewsFlash", news.NewsFlash);

        uiMenuManager menus = ui.AddComponent<uiMenuManager>();
        menus.DarkOverlay = make("DarkOverlay", ui, false);
        // Non-modal screens get active panels parked off-screen, and modal screens get inactive
        // darkening panels (see panel). Menus receives all twelve.
        Dictionary<UIScreens, GameObject> panels = new Dictionary<UIScreens, GameObject>();
        foreach (UIScreens screen in new[] { UIScreens.ShopUpgrade, UIScreens.ShopSpecial, UIScreens.Options, UIScreens.Leaderboard, UIScreens.Invite, UIScreens.AllDragons, UIScreens.Overlay })
            panels[screen] = panel(screen, ui, false);
        foreach (UIScreens screen in new[] { UIScreens.ModalConfirm, UIScreens.ModalMessage, UIScreens.ModalPurchase, UIScreens.ModalItemDetail, UIScreens.ModalLoader })
            panels[screen] = panel(screen, ui, true);
        menus.Menus = panels.Values.ToArray();

        GameObject buttons = make("MenuButtons", ui);
        // There is one MenuButtonClick per menuType value, named Button plus the value's name.
        // allDragons looks up ButtonBuy among these, so it must run after this loop.
        foreach (MenuButtonClick.menuType type in System.Enum.GetValues(typeof(MenuButtonClick.menuType)))
            make("Button" + type, buttons).AddComponent<MenuButtonClick>().mType = type;
        make("ButtonStats", buttons).AddComponent<quickmenubutton>();

        shop(panels[UIScreens.ShopUpgrade], cam);
        specials(panels[UIScreens.ShopSpecial]);
        options(panels[UIScreens.Options]);
        make("ButtonNativeShare", panels[UIScreens.Invite]).AddComponent<ButtonNativeShare>();
        allDragons(panels[UIScreens.AllDragons], buttons);
        DragonStats stats = make("DragonStats", panels[UIScreens.Overlay]).AddComponent<DragonStats>();
        stats.labelName = label("LabelName", stats.gameObject);
        stats.labelStats = label("LabelStats", stats.gameObject);
        stats.labelDesc = label("LabelDesc", stats.gameObject);
        // Unlike the other non-modal panels, Overlay is switched off once its stats widgets are
        // attached.
        panels[UIScreens.Overlay].SetActive(false);

        // The confirm and message modals share PanelModalConfirm's title and message labels. Yes
        // and No both target the confirm panel, and Close targets the message panel itself.
        GameObject confirm = panels[UIScreens.ModalConfirm];
        modalLabels(confirm);
        modalButton("Yes", ModalClickType.Yes, confirm);
        modalButton("No", ModalClickType.No, confirm);
        GameObject message = panels[UIScreens.ModalMessage];
        modalLabels(message);
        make("Close", message).AddComponent<ButtonSimpleClose>().TargetObjects = new[] { message };
        GameObject purchase = panels[UIScreens.ModalPurchase];
        // This gives buttons named ButtonKEY_PACK, ButtonFOUNDER_PACK and ButtonRESTORE, each
        // carrying its ProductType as ItemID.
        foreach (ProductType product in new[] { ProductType.KEY_PACK, ProductType.FOUNDER_PACK, ProductType.RESTORE })
            make("Button" + product, purchase).AddComponent<ButtonPurchaseItem>().ItemID = product;
        make("Close", purchase).AddComponent<ButtonSimpleClose>().TargetObjects = new[] { purchase };

        GameObject play = root("GamePlayManager", roots);
        GamePlayManager gameplay = play.AddComponent<GamePlayManager>();
        gameplay.cam = cam;
        gameplay.GemDropChance = 10f;
        // Reference points, relative to the manager object: SpecialTop at y 5, MidScreen at the
        // origin, BtmScreen at y -4.
        gameplay.SpecialTop = make("SpecialTop", play).transform;
        gameplay.SpecialTop.localPosition = new Vector3(0, 5f, 0);
        gameplay.MidScreen = make("MidScreen", play).transform;
        gameplay.BtmScreen = make("BtmScreen", play).transform;
        gameplay.BtmScreen.localPosition = new Vector3(0, -4f, 0);
        gameplay.LavaOffset = make("LavaOffset", play).transform;
        gameplay.CurrentLava = make("CurrentLava", play);
        LavaPhaseChanger lavas = make("Lavas", play).AddComponent<LavaPhaseChanger>();
        // Range(1, 13) yields 1 through 13, and the 00 format zero-pads them, giving Lava01 to
        // Lava13.
        lavas.Lavas = Enumerable.Range(1, 13).Select(i => make("Lava" + i.ToString("00"), lavas.gameObject)).ToList();

        foreach (GameObject go in roots)
            go.SetActive(true);
    }

    /// <summary>
    /// Each dragon root carries two phase changers with the dragon's ID. DragonPhaseChanger gets
    /// the young, adult and background variants, and GemPhaseChanger gets the gem, egg, lock and
    /// lock overlay. Every variant starts hidden.
    /// </summary>
    static void dragon(DragonDefinition d, Camera cam, List<GameObject> roots)
    {
        // IDs below 10 get two-digit padding: ID 3 gives 03Dragon, while ID 12 gives 12Dragon. For
        // 0 to 9, hex and decimal digits are the same.
        GameObject go = root(d.ID < 10 ? d.ID.ToString("x2") + "Dragon" : d.ID + "Dragon", roots);
        DragonPhaseChanger phases = go.AddComponent<DragonPhaseChanger>();
        phases.ID = d.ID;
        phases.YoungDragon = make("DragonB", go, false);
        phases.AdultDragon = make("DragonC", go, false);
        phases.YoungBG = make("YoungBG", go, false);
        phases.AdultBG = make("AdultBG", go, false);
        phases.LockedBG = make("LockedBG", go, false);
        GemPhaseChanger gems = go.AddComponent<GemPhaseChanger>();
        gems.ID = d.ID;
        gems.Gem = make("Gem", go, false);
        gem(gems.Gem, d, cam);
        gems.Egg = make("Egg", go, false);
        // Gem and Egg both get a GemScript with the dragon's gem ID and the shared camera. Only
        // the egg also gets a sprite and the crack logic.
        gem(gems.Egg, d, cam);
        gems.Egg.AddComponent<UI2DSprite>();
        EggCrack crack = gems.Egg.AddComponent<EggCrack>();
        crack.DragonID = d.ID;
        // There are two crack stages: with a CrackClickCount of 8, the thresholds are 4 and 8,
        // matching the two sprites in Cracks.
        crack.CrackCount = new[] { d.CrackClickCount / 2, d.CrackClickCount };
        crack.Cracks = new[] { new Sprite(), new Sprite() };
        gems.Lock = make("Lock", go, false);
        LockScript lockScript = gems.Lock.AddComponent<LockScript>();
        lockScript.CostLabel = label("CostLabel", gems.Lock);
        lockScript.PlayerKeysLabel = label("PlayerKeysLabel", gems.Lock);
        gems.LockOverlay = make("LockOverlay", go, false);
    }

    static void gem(GameObject go, DragonDefinition d, Camera cam)
    {
        GemScript script = go.AddComponent<GemScript>();
        script.id = d.GemID;
        script.UICamera = cam;
    }

    /// <summary>
    /// The upgrade shop lists Normal upgrades only. Its three row templates and blank item sit
    /// under an inactive Templates object, so none of them shows. Each row template is handed the
    /// Grid's UITable.
    /// </summary>
    static void shop(GameObject panel, Camera cam)
    {
        ShopUpgrade shop = panel.AddComponent<ShopUpgrade>();
        shop.upgradeTypes = new List<UpgradeType> { UpgradeType.Normal };
        shop.titleLabel = label("Title", panel);
        GameObject scroll = make("Scroll", panel);
        shop.PanelGrid = make("Grid", scroll);
        UITable table = shop.PanelGrid.AddComponent<UITable>();
        GameObject templates = make("Templates", panel, false);
        shop.listitem = listItem("ListItem", templates, table, cam);
        shop.listSpecialItem = listItem("SpecialItem", templates, table, cam);
        shop.listClickGPO = listItem("ClickGPOItem", templates, table, cam);
        shop.blankItem = make("BlankItem", templates);
        shop.blankItem.AddComponent<UIWidget>();
        shop.ClickListCount = 10;
        shop.UpgradeListCount = 20;
        shop.SpcListCount = 10;
    }

    /// <summary>
    /// Builds one inactive upgrade-row template whose item starts with an empty condition list. The
    /// scale tween stays disabled until used. Its finish callback is bound by the name
    /// onTweenFinished, so UpgradeListItem must keep a method of that name. All gem icons start
    /// hidden.
    /// </summary>
    static GameObject listItem(string name, GameObject parent, UITable table, Camera cam)
    {
        GameObject go = make(name, parent, false);
        UpgradeListItem item = go.AddComponent<UpgradeListItem>();
        item.item = new UpgradeDefinition { Conditions = new List<ConditionDefinition>() };
        item.UICamera = cam;
        item.grid = table;
        item.tween = go.AddComponent<TweenScale>();
        item.tween.enabled = false;
        item.tween.onFinished.Add(new EventDelegate(item, "onTweenFinished"));
        item.itemView = make("View", go);
        item.itemView.AddComponent<UIButton>();
        item.itemView.AddComponent<UpgradeListItemClick>().ItemParent = go;
        item.nameLabel = label("Name", item.itemView);
        item.costLabel = label("Cost", item.itemView);
        item.descLabel = label("Desc", item.itemView);
        item.extraLabel = label("Extra", item.itemView);
        item.qtyLabel = label("Qty", item.itemView);
        item.gpsLabel = label("GPS", item.itemView);
        item.perSecondLabel = label("PerSecond", item.itemView);
        item.separator = make("Separator", item.itemView);
        item.spriteIcon = make("Icon", item.itemView).AddComponent<UI2DSprite>();
        GameObject gems = make("Gems", item.itemView);
        item.FireGem = make("FireGem", gems, false);
        item.GreenGem = make("GreenGem", gems, false);
        item.LavaGem = make("LavaGem", gems, false);
        item.UndeadGem = make("UndeadGem", gems, false);
        item.ThreeHeadGem = make("ThreeHeadGem", gems, false);
        item.EnergyGem = make("EnergyGem", gems, false);
        item.SmokeGem = make("SmokeGem", gems, false);
        item.GoldGem = make("GoldGem", gems, false);
        item.FaerieGem = make("FaerieGem", gems, false);
        item.SteamPunkGem = make("SteamPunkGem", gems, false);
        item.IceGem = make("IceGem", gems, false);
        item.SlimeGem = make("SlimeGem", gems, false);
        item.CookieGem = make("CookieGem", gems, false);
        item.KeyGem = make("KeyGem", gems, false);
        return go;
    }

    /// <summary>
    /// The two promo buttons call Clicked and StartPlayback by name through EventDelegate. Each
    /// promo gets its own PrefKey, reward and start text.
    /// </summary>
    static void specials(GameObject panel)
    {
        ButtonWatchVideo video = make("ButtonWatchVideo", panel).AddComponent<ButtonWatchVideo>();
        video.labelDescription = label("Description", video.gameObject);
        make("ButtonTradeKeys", panel).AddComponent<ButtonTradeKeys>();
        WebPromo web = make("ButtonWebPromo", panel).AddComponent<WebPromo>();
        web.PrefKey = "WebPromo";
        web.URLLink = "https://www.example.com/dragons";
        web.Reward = 5;
        web.LabelStartText = "Visit our web site";
        web.Label = label("Label", web.gameObject);
        web.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(web, "Clicked"));
        YoutubePromo youtube = make("ButtonYoutubePromo", panel).AddComponent<YoutubePromo>();
        youtube.PrefKey = "YoutubePromo";
        youtube.VideoLink = "https://www.youtube.com/watch?v=dragons01";
        youtube.MarketLinkGoogle = "https://play.example/store/apps/details?id=com.example.dragons";
        youtube.MarketLinkApple = "https://apps.example/app/id000000001";
        youtube.Reward = 3;
        youtube.LabelStartText = "Watch our trailer";
        youtube.Label = label("Label", youtube.gameObject);
        youtube.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(youtube, "StartPlayback"));
    }

    /// <summary>
    /// The redeem button carries two UIButtonActivate components, one per target: the hidden redeem
    /// panel and the hidden dark blocker. The blocker and the status label sit on the options
    /// panel, not inside the redeem panel. Submit calls OnSubmit by name.
    /// </summary>
    static void options(GameObject panel)
    {
        make("ButtonWatchIntro", panel).AddComponent<ButtonWatchIntro>();
        make("ButtonPanic", panel).AddComponent<ButtonPanic>();
        make("ButtonCheatGems", panel).AddComponent<ButtonCheatGems>();
        make("ButtonCheatKeys", panel).AddComponent<ButtonCheatKeys>();
        make("ButtonRestoreOldGame", panel).AddComponent<ButtonRestoreOldGame>();
        GameObject button = make("ButtonRedeemCode", panel);
        button.AddComponent<ButtonRedeemCode>();
        GameObject redeem = make("PanelRedeemCode", panel, false);
        PanelRedeemCode code = redeem.AddComponent<PanelRedeemCode>();
        code.darkBlocker = make("DarkBlocker", panel, false);
        code.inputField = make("Input", redeem).AddComponent<UIInput>();
        code.statusLabel = label("RedeemStatus", panel);
        button.AddComponent<UIButtonActivate>().target = redeem;
        button.AddComponent<UIButtonActivate>().target = code.darkBlocker;
        make("Submit", redeem).AddComponent<UIButton>().onClick.Add(new EventDelegate(code, "OnSubmit"));
    }

    /// <summary>
    /// The DragonItem template is hidden and holds its labels, thirteen hidden thumbnails Thumb01
    /// to Thumb13, a Cookie button that closes windows, and a DragonButton pointing back at the
    /// selection.
    /// </summary>
    static void allDragons(GameObject panel, GameObject buttons)
    {
        PanelDragons dragons = panel.AddComponent<PanelDragons>();
        dragons.PanelGrid = make("Grid", panel);
        dragons.PanelGrid.AddComponent<UIGrid>();
        dragons.blankItem = make("BlankItem", panel, false);
        GameObject item = make("DragonItem", panel, false);
        DragonSelection selection = item.AddComponent<DragonSelection>();
        selection.Blocker = make("Blocker", item, false);
        selection.Selected = make("Selected", item, false);
        selection.LabelGPS = label("LabelGPS", item);
        selection.LabelGems = label("LabelGems", item);
        selection.LabelName = label("LabelName", item);
        selection.menuButton = buttons.transform.Find("ButtonBuy").GetComponent<MenuButtonClick>();
        selection.thumbs = make("Thumbs", item).AddComponent<DragonThumbs>();
        selection.thumbs.thumbs = Enumerable.Range(1, 13).Select(i => make("Thumb" + i.ToString("00"), selection.thumbs.gameObject, false)).ToList();
        make("Cookie", selection.thumbs.gameObject).AddComponent<MenuButtonClick>().mType = MenuButtonClick.menuType.CloseWindows;
        make("Button", item).AddComponent<DragonButton>().select = selection;
        dragons.PanelItem = item;
    }

    /// <summary>
    /// A non-modal panel starts active at y -1036, with a disabled SpringPosition targeting that
    /// same spot, so nothing moves until the spring is retargeted and enabled. A modal panel starts
    /// inactive at the origin with Darken set.
    /// </summary>
    static GameObject panel(UIScreens screen, GameObject parent, bool modal)
    {
        GameObject go = make("Panel" + screen, parent, !modal);
        uiOverlay overlay = go.AddComponent<uiOverlay>();
        overlay.UIPanelToUse = screen;
        overlay.Darken = modal;
        if (!modal)
        {
            go.transform.localPosition = new Vector3(0, -1036f, 0);
            SpringPosition spring = go.AddComponent<SpringPosition>();
            spring.target = go.transform.localPosition;
            spring.enabled = false;
        }
        return go;
    }

    static void modalLabels(GameObject modal)
    {
        PanelModalConfirm confirm = modal.AddComponent<PanelModalConfirm>();
        confirm.labelTitle = label("Title", modal);
        confirm.labelMessage = label("Message", modal);
    }

    static void modalButton(string name, ModalClickType type, GameObject modal)
    {
        ModalClick click = make(name, modal).AddComponent<ModalClick>();
        click.Type = type;
        click.TargetObjects = new[] { modal };
    }

    /// <summary>
    /// Inactive floating-label template. When the alpha tween from 1 to 0 finishes, it calls
    /// destroylabel on DestroyLabel. Both tweens stay disabled until something enables them.
    /// </summary>
    static GameObject clickLabel(string name, GameObject parent)
    {
        GameObject go = make(name, parent, false);
        go.AddComponent<UILabel>();
        DestroyLabel destroy = go.AddComponent<DestroyLabel>();
        TweenAlpha alpha = go.AddComponent<TweenAlpha>();
        alpha.from = 1f;
        alpha.to = 0f;
        alpha.enabled = false;
        alpha.onFinished.Add(new EventDelegate(destroy, "destroylabel"));
        TweenPosition position = go.AddComponent<TweenPosition>();
        position.enabled = false;
        return go;
    }

    static UILabel label(string name, GameObject parent)
    {
        return make(name, parent).AddComponent<UILabel>();
    }

    /// <summary>
    /// Objects made here stay off until CoreGame's closing loop walks the list.
    /// </summary>
    static GameObject root(string name, List<GameObject> roots)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    /// <summary>
    /// The parent is assigned before localPosition is zeroed because Unity keeps world position
    /// when reparenting, so every child lands at its parent's origin. active sets only the object's
    /// own flag, so an active child still waits for inactive ancestors.
    /// </summary>
    static GameObject make(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        return go;
    }
}
