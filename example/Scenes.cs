// The host's part that Unity's scene and prefab files would hold: each scene and prefab built in code, with the
// fields wired as the scripts expect. It creates the game's own classes and adds no game logic.
using System;
using UnityEngine;

/// <summary>
/// Builds every scene and prefab of the game as trees of GameObjects in code. Small helpers each
/// make one named child with its components, and the builders wire the references that the game's
/// scripts read. Register fills Engine.resources with the prefab builders and Engine.scenes with
/// one builder per scene name. It calls RegisterPrefabs first because several scene builders hand
/// the prefab fields (mediaPlayer, guideTips, stageItem, skillBomb, winnerAnim) to scripts. Each
/// scene starts from Root, while KeepHost makes the one object meant to last across loads; object
/// names are the ones Program's commands look up with GameObject.Find.
/// </summary>
public static class Scenes
{
    // ---- one helper per kind of widget ----

    static GameObject Go(GameObject parent, string name, float x = 0, float y = 0, bool active = true)
    {
        // Parenting comes before localPosition, so the coordinates count from the parent, and z is
        // always 0. An object created with active false is skipped by GameObject.Find and by
        // Program.Show until something turns it on.
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject parent, string name, float x = 0, float y = 0) where T : Component
    {
        // Each component gets a new child object of its own under parent, named and placed by the
        // arguments.
        return Go(parent, name, x, y).AddComponent<T>();
    }

    static UILabel Label(GameObject parent, string name, string text = "", float x = 0, float y = 0)
    {
        // Text defaults to empty, which Show still prints as a pair of quotes while the label is
        // enabled.
        var label = Add<UILabel>(parent, name, x, y);
        label.text = text;
        return label;
    }

    static UISprite Sprite(GameObject parent, string name, string sprite = "", float x = 0, float y = 0)
    {
        // The sprite name defaults to empty, which Show leaves out.
        var s = Add<UISprite>(parent, name, x, y);
        s.spriteName = sprite;
        return s;
    }

    /// <summary>A sprite with a collider, so that it takes taps.</summary>
    static GameObject Button(GameObject parent, string name, float x = 0, float y = 0, float w = 120, float h = 60)
    {
        // The sprite is named after the object itself; the box is w by h with zero depth, 120 by
        // 60 unless given.
        var go = Sprite(parent, name, name, x, y).gameObject;
        go.AddComponent<BoxCollider>().size = new Vector3(w, h, 0);
        return go;
    }

    static UIInput Input(GameObject parent, string name, float x = 0, float y = 0)
    {
        var input = Add<UIInput>(parent, name, x, y);
        // Every input gets the same 200 by 40 box, so it can be tapped like a Button.
        input.gameObject.AddComponent<BoxCollider>().size = new Vector3(200, 40, 0);
        return input;
    }

    /// <summary>
    /// Always shows the sprite "lock" at the parent's origin, whatever the object is named.
    /// </summary>
    static GameObject Lock(GameObject parent, string name) { return Sprite(parent, name, "lock").gameObject; }

    /// <summary>A tweener that waits until the code plays it.</summary>
    static T Tween<T>(GameObject go, float duration) where T : UITweener
    {
        var tween = go.AddComponent<T>();
        tween.duration = duration;
        // Disabled here so it does not run on its own; callers set from, to or style afterwards.
        tween.enabled = false;
        return tween;
    }

    static UILabel[] Labels(GameObject parent, string name, int count)
    {
        var labels = new UILabel[count];
        // Names run from name1 to nameN, each 30 units below the last: with count 3, y is 0, -30
        // and -60.
        for (int i = 0; i < count; i++) labels[i] = Label(parent, name + (i + 1), "", 0, -30 * i);
        return labels;
    }

    static TweenSNum Number(GameObject parent, string name, float x, float y, float duration)
    {
        var label = Label(parent, name, "0", x, y);
        // The tween sits on the same object as the label it drives, and that label starts at "0".
        var number = Tween<TweenSNum>(label.gameObject, duration);
        number.label = label;
        return number;
    }

    /// <summary>Every scene: the UI Root with a Loading panel and a TipsControl.</summary>
    static GameObject Root()
    {
        // Each call builds a fresh root with both panels. The Tips panel carries TipsControl, its
        // label, a close button 80 units below centre and an alpha tween starting from 0 over 0.3
        // s.
        var root = Go(null, "UI Root");
        Add<UIPanel>(root, "Loading").gameObject.AddComponent<Loading>();
        var tips = Add<UIPanel>(root, "Tips").gameObject;
        var control = tips.AddComponent<TipsControl>();
        control.label = Label(tips, "TipsLabel");
        control.button = Button(tips, "TipsClose", 0, -80);
        Tween<TweenAlpha>(tips, 0.3f).from = 0;
        return root;
    }

    /// <summary>One Loom and one ApplicationHandler, kept across scenes.</summary>
    public static void KeepHost()
    {
        // DontDestroyOnLoad keeps this object through Application.LoadLevel; Program calls this
        // once, before the first scene loads.
        var host = new GameObject("Host");
        host.AddComponent<Loom>();
        host.AddComponent<ApplicationHandler>();
        UnityEngine.Object.DontDestroyOnLoad(host);
    }

    // ---- prefabs ----

    static GameObject mediaPlayer, guideTips, stageItem, skillBomb, winnerAnim;

    /// <summary>
    /// Runs inside Register before any scene builder, since those builders read the static prefab
    /// fields set here.
    /// </summary>
    static void RegisterPrefabs()
    {
        // Five plain textures, Textures/bg1 to Textures/bg5, each named after itself.
        for (int i = 1; i <= 5; i++) Engine.resources["Textures/bg" + i] = new Texture { name = "bg" + i };
        // WinnerAnim is kept both in its field, for the result panels, and under
        // Prefabs/WinnerAnim.
        winnerAnim = Engine.Asset(() =>
        {
            var go = Sprite(null, "WinnerAnim", "winner1").gameObject;
            go.AddComponent<UISpriteAnimation>().namePrefix = "winner";
            return go;
        });
        Engine.resources["Prefabs/WinnerAnim"] = winnerAnim;
        // Arguments are name, id, score, gravity and collider radius, so Rock3 has id 1, score 20,
        // gravity 3 and radius 45; the ids run from 1 to 15 in the order listed.
        Item<SimpleObject>("Rock3", 1, 20, 3f, 45);
        Item<SimpleObject>("Rock2", 2, 11, 2f, 35);
        Item<SimpleObject>("Rock1", 3, 7, 1.5f, 25);
        Item<SimpleObject>("GoldPiece", 4, 50, 0.3f, 15);
        Item<SimpleObject>("Gold3", 5, 500, 3f, 50);
        Item<SimpleObject>("Gold2", 6, 250, 2f, 35);
        Item<SimpleObject>("Gold1", 7, 100, 1f, 25);
        Item<SimpleObject>("Jewel1", 8, 300, 0.3f, 15);
        Item<SimpleObject>("Jewel2", 9, 400, 0.3f, 15);
        Item<SimpleObject>("Jewel3", 10, 500, 0.3f, 15);
        Item<SimpleObject>("Diamond", 11, 600, 0.2f, 12);
        Item<RandomBag>("RandomBag", 12, 100, 1f, 25);
        // Setup lambdas run after Item's shared setup. The mouse gets a sprite animation with
        // prefix mouse and a 15 s position tween left disabled.
        Item<MouseObject>("Mouse", 13, 2, 0.5f, 20, mouse =>
        {
            mouse.anim = mouse.gameObject.AddComponent<UISpriteAnimation>();
            mouse.anim.namePrefix = "mouse";
            mouse.tp = Tween<TweenPosition>(mouse.gameObject, 15);
        });
        // TNT has score 0 and gravity 0; its Blast child starts inactive, so at first only the
        // bomb's own sprite shows.
        Item<TNTObject>("TNT", 14, 0, 0, 25, tnt =>
        {
            tnt.sprite = tnt.GetComponent<UISprite>();
            tnt.anim = Go(tnt.gameObject, "Blast", 0, 0, false);
            tnt.anim.AddComponent<UISprite>().spriteName = "blast";
        });
        // The Smog mask is a child sprite that starts hidden.
        Item<SmogBomb>("SmogBomb", 15, 0, 0, 25, smog =>
        {
            smog.sprite = smog.GetComponent<UISprite>();
            smog.smogMask = Sprite(smog.gameObject, "Smog", "smog").gameObject;
            smog.smogMask.SetActive(false);
        });

        // Each clip is an AudioClip carrying only its name; caught uses the name catch.
        mediaPlayer = Engine.Asset(() =>
        {
            var go = Go(null, "MediaPlayer");
            var player = go.AddComponent<MediaPlayer>();
            Func<string, AudioClip> clip = n => new AudioClip { name = n };
            player.angry = clip("angry"); player.fangry = clip("fangry"); player.boom = clip("boom");
            player.caught = clip("catch"); player.diamond = clip("diamond"); player.guoguan = clip("guoguan");
            player.laugh = clip("laugh"); player.shibai = clip("shibai"); player.toumaojinxing = clip("toumaojinxing");
            player.count = clip("count"); player.login = clip("login"); player.chuangguan = clip("chuangguan");
            player.tianti = clip("tianti");
            player.musicPlayer = go.AddComponent<AudioSource>();
            // Writes Sound0 to Sound2 into soundSources, so that array must already exist with at
            // least three slots.
            for (int i = 0; i < 3; i++) player.soundSources[i] = Add<AudioSource>(go, "Sound" + i);
            return go;
        });
        guideTips = Engine.Asset(() =>
        {
            var go = Go(null, "GuideTips");
            var tips = go.AddComponent<GuideTips>();
            // The mask is a full 1280 by 720 Button, so it takes a tap anywhere on the screen.
            tips.mask = Button(go, "GuideMask", 0, 0, 1280, 720);
            tips.background = Sprite(go, "GuideTip");
            tips.label = Label(go, "GuideLabel");
            return go;
        });
        // A 100 by 100 button with a number label, a lock and a progress frame that starts hidden.
        stageItem = Engine.Asset(() =>
        {
            var go = Button(null, "StageItem", 0, 0, 100, 100);
            var item = go.AddComponent<StageItem>();
            item.label = Label(go, "Number");
            item.progress = Sprite(go, "Progress", "frame").gameObject;
            item.progress.SetActive(false);
            item.stars = new GameObject[3];
            // Stars sit under the progress frame, so they hide with it; x is 30 * i - 30, giving
            // -30, 0 and 30, all at y -40.
            for (int i = 0; i < 3; i++) item.stars[i] = Sprite(item.progress, "Star" + (i + 1), "star", 30 * i - 30, -40).gameObject;
            item.locker = Lock(go, "Locker");
            return go;
        });
        // Only a script and a sphere collider of radius 150, with no sprite.
        skillBomb = Engine.Asset(() =>
        {
            var go = Go(null, "SkillBomb");
            go.AddComponent<SkillBomb>();
            go.AddComponent<SphereCollider>().radius = 150;
            return go;
        });
    }

    /// <summary>An item prefab under Prefabs/NAME, with the id that GameControl.LoadPrefab maps, a score, a gravity,
    /// a SphereCollider and a TweenScale that pops it in.</summary>
    static void Item<T>(string name, int id, int score, float gravity, float radius, Action<T> more = null) where T : SimpleObject
    {
        // Each item is a sprite named after its prefab. Unlike Tween<T>, the scale tween here
        // stays enabled, starting from 0.2 on x and y over 0.3 s. On finishing it calls
        // OnScaleFinished on the item by name.
        Engine.resources["Prefabs/" + name] = Engine.Asset(() =>
        {
            var go = Sprite(null, name, name).gameObject;
            var item = go.AddComponent<T>();
            item.id = id;
            item.score = score;
            item.gravity = gravity;
            go.AddComponent<SphereCollider>().radius = radius;
            var pop = go.AddComponent<TweenScale>();
            pop.from = new Vector3(0.2f, 0.2f, 1);
            pop.duration = 0.3f;
            pop.onFinished.Add(new EventDelegate(item, "OnScaleFinished"));
            // more runs last, so it can use the sprite, collider and tween added above.
            if (more != null) more(item);
            return go;
        });
    }

    // ---- scenes ----

    public static void Register()
    {
        // Prefabs come first because the scene builders below read their fields.
        RegisterPrefabs();
        // Logo is only the shared root with LogoControl added to it.
        Engine.scenes["Logo"] = () => Root().AddComponent<LogoControl>();
        Engine.scenes["test_main"] = Login;
        Engine.scenes["test_chapters"] = Menu;
        Engine.scenes["Chapters"] = StageSelect;
        // Game and MultiGame share one builder, and the flag picks single play or the duel.
        Engine.scenes["Game"] = () => Game(true);
        Engine.scenes["MultiGame"] = () => Game(false);
        Engine.scenes["test_Shop"] = Shop;
        Engine.scenes["Room"] = Room;
        Engine.scenes["test"] = Test;
    }

    static void Login()
    {
        // Register sits on the root. The login fields are on the left at x -300, registration on
        // the right at x 300 and nickname entry at the bottom; audioPref receives the media player
        // prefab.
        var root = Root();
        var r = root.AddComponent<Register>();
        r.audioPref = mediaPlayer;
        r.login_userNameInput = Input(root, "LoginUser", -300, 100);
        r.login_passWordInput = Input(root, "LoginPassword", -300, 50);
        r.loginbutton = Button(root, "LoginButton", -300, 0);
        r.login_prompt_label = Label(root, "LoginPrompt", "", -300, -50);
        r.register_userNameInput = Input(root, "RegisterUser", 300, 100);
        r.register_passWordInput = Input(root, "RegisterPassword", 300, 50);
        r.register_passWord2Input = Input(root, "RegisterPassword2", 300, 0);
        r.quickregisterbutton = Button(root, "QuickRegisterButton", 200, -50);
        r.registerbutton = Button(root, "RegisterButton", 400, -50);
        r.register_prompt_label = Label(root, "RegisterPrompt", "", 300, -100);
        r.nickNameInput = Input(root, "Nickname", 0, -200);
        r.nicknamebutton = Button(root, "NicknameButton", 150, -200);
        r.nickname_prompt_label = Label(root, "NicknamePrompt", "", 0, -250);
        r.quitbutton = Button(root, "QuitButton", 560, 320);
    }

    static void Menu()
    {
        // ChapterControl lives on Main; the info, skill, rank and guide panels are built as
        // siblings of Main under the root.
        var root = Root();
        var main = Go(root, "Main");
        var c = main.AddComponent<ChapterControl>();
        c.mediaPlayer = mediaPlayer;
        c.singleGamebutton = Button(main, "GameModel2_Button", 0, 100);
        Sprite(c.singleGamebutton, "Icon", "single");
        c.shopbutton = Button(main, "ShopButton", 0, 0);
        c.quitButton = Button(main, "QuitButton", 560, 320);
        c.nickname = Label(main, "Nickname", "", -500, 300);
        c.level = Label(main, "Level", "", -500, 270);
        c.coin = Label(main, "Coin", "", -500, 240);
        c.money = Label(main, "Money", "", -500, 210);
        c.VERSION_label = Label(main, "Version", "", 560, -330);
        c.head = Sprite(main, "Head", "", -600, 300);
        c.renwu2 = Sprite(main, "Figure", "", -400, 0);
        c.changeHead_button = Button(main, "ChangeHeadButton", -600, 240);
        c.promp_Label = Label(main, "Prompt", "", 0, -300);

        var person = Button(main, "Person_Button", -400, -150);
        Sprite(person, "Icon", "person");
        // The upgrade-role and cancel buttons are kept in locals because only the guide below
        // receives them.
        var upgrade = Go(main, "UpgradePanel", 300, 0);
        c.panel_nickname = Go(upgrade, "NicknamePanel", 0, 200);
        c.nickName_input = Label(c.panel_nickname, "NicknameInput");
        c.changeNickName_button = Button(c.panel_nickname, "ChangeNicknameButton", 150, 0);
        var upgradeRole = Button(upgrade, "UpgradeRole", 0, 150);
        c.existing_money = Label(upgrade, "ExistingCoin", "", -100, 100);
        c.existing_prop = Label(upgrade, "ExistingFruit", "", 100, 100);
        c.need_money = Label(upgrade, "NeedCoin", "0", -100, 70);
        c.need_prop = Label(upgrade, "NeedFruit", "0", 100, 70);
        c.current_coin = Label(upgrade, "CurrentCoin", "", -100, 40);
        c.current_rope = Label(upgrade, "CurrentRope", "", -100, 10);
        c.current_item = Label(upgrade, "CurrentItem", "", -100, -20);
        c.next_coin = Label(upgrade, "NextCoin", "", 100, 40);
        c.next_rope = Label(upgrade, "NextRope", "", 100, 10);
        c.next_item = Label(upgrade, "NextItem", "", 100, -20);
        c.upgradeButton = Button(upgrade, "UpgradeButton", -60, -80);
        var upgradeCancel = Button(upgrade, "UpgradeCancel", 60, -80);
        c.promp_Label2 = Label(upgrade, "UpgradePrompt", "", 0, -120);
        // Seven lock sprites, all at the SkillLocks origin.
        var menuLocks = Go(main, "SkillLocks", -400, -300);
        c.skill1lock = Lock(menuLocks, "Skill1Lock"); c.skill2lock = Lock(menuLocks, "Skill2Lock");
        c.skill3lock = Lock(menuLocks, "Skill3Lock"); c.skill4lock = Lock(menuLocks, "Skill4Lock");
        c.skill5lock = Lock(menuLocks, "Skill5Lock"); c.skill6lock = Lock(menuLocks, "Skill6Lock");
        c.skill7lock = Lock(menuLocks, "Skill7Lock");

        var infoPanel = Go(root, "InfoPanel", -300, 0);
        var info = infoPanel.AddComponent<InfoControl>();
        info.labelCoin = Label(infoPanel, "InfoCoin");
        info.labelMoney = Label(infoPanel, "InfoMoney");
        info.labelName = Label(infoPanel, "InfoName");
        info.labelLv = Label(infoPanel, "InfoLevel");
        info.win_label = Label(infoPanel, "InfoWins");
        info.rate_label = Label(infoPanel, "InfoRate");
        info.spriteUser = Sprite(infoPanel, "InfoHead");
        info.spriteRenwu = Sprite(infoPanel, "InfoFigure");
        info.changeheadbutton = Button(infoPanel, "InfoChangeHead");
        info.panel = Go(infoPanel, "PasswordPanel");
        info.oldpassword = Input(info.panel, "OldPassword");
        info.newpassword = Input(info.panel, "NewPassword");
        info.newpassword2 = Input(info.panel, "NewPassword2");
        info.changePasswordbutton = Button(info.panel, "ChangePasswordButton");
        info.promp_Label3 = Label(infoPanel, "PasswordPrompt");

        // Seven skill buttons, each with its own child named Lock, sit together with the labels
        // that SkillControl fills.
        var skills = Go(root, "SkillPanel", 300, -200);
        var s = skills.AddComponent<SkillControl>();
        s.panel = Go(skills, "SkillPromptPanel");
        s.promp_Label = Label(s.panel, "SkillPrompt");
        s.coin_label = Label(skills, "SkillCoin");
        s.money_label = Label(skills, "SkillMoney");
        s.upgrade_button = Button(skills, "SkillUpgrade");
        s.skill1button = Button(skills, "Skill1"); s.skill2button = Button(skills, "Skill2");
        s.skill3button = Button(skills, "Skill3"); s.skill4button = Button(skills, "Skill4");
        s.skill5button = Button(skills, "Skill5"); s.skill6button = Button(skills, "Skill6");
        s.skill7button = Button(skills, "Skill7");
        s.skill1lv_lock = Lock(s.skill1button, "Lock"); s.skill2lv_lock = Lock(s.skill2button, "Lock");
        s.skill3lv_lock = Lock(s.skill3button, "Lock"); s.skill4lv_lock = Lock(s.skill4button, "Lock");
        s.skill5lv_lock = Lock(s.skill5button, "Lock"); s.skill6lv_lock = Lock(s.skill6button, "Lock");
        s.skill7lv_lock = Lock(s.skill7button, "Lock");
        s.skill_Sprite = Sprite(skills, "SkillIcon");
        s.title_Label = Label(skills, "SkillTitle");
        s.describe_Label = Label(skills, "SkillDescription");
        s.Label_line1 = Label(skills, "SkillLine1"); s.Label_line2 = Label(skills, "SkillLine2");
        s.c_value1_Label = Label(skills, "SkillNow1"); s.c_value2_Label = Label(skills, "SkillNow2");
        s.n_value1_Label = Label(skills, "SkillNext1"); s.n_value2_Label = Label(skills, "SkillNext2");
        s.Label_Current = Label(skills, "SkillCurrent"); s.Label_Next = Label(skills, "SkillNext");
        s.Label_need = Label(skills, "SkillNeed");

        var ranks = Go(root, "RankPanel", 0, 200);
        var rank = ranks.AddComponent<RankControl>();
        // One entry per line, 30 units apart.
        rank.grid = Add<UIGrid>(ranks, "RankGrid");
        rank.grid.cellHeight = 30;
        rank.grid.maxPerLine = 1;
        // Ten rows; the place label holds 1 to 10 from the start, while the name and value labels
        // start empty.
        for (int i = 0; i < 10; i++)
        {
            var item = Add<RankItem>(rank.grid.gameObject, "RankItem" + i);
            item.position = Label(item.gameObject, "Place", (i + 1).ToString());
            item.nickName = Label(item.gameObject, "Name", "", 100, 0);
            item.info = Label(item.gameObject, "Value", "", 250, 0);
        }
        // Three ranking buttons, in the order level, wins, rate.
        rank.buttons = new[] { Button(ranks, "RankLevel"), Button(ranks, "RankWins"), Button(ranks, "RankRate") };
        rank.title_label = Label(ranks, "RankTitle");
        rank.explain_Label = Label(ranks, "RankExplain");
        rank.selfRankLabels = Labels(ranks, "OwnPlace", 3);
        rank.selfDetals = Labels(ranks, "OwnValue", 3);

        // The guide gets the buttons built above; nowSenceIndex is 0 here, 1 in StageSelect and 2
        // in single Game.
        var guide = Go(root, "Guide").AddComponent<GuideControl>();
        guide.tipsPref = guideTips;
        guide.nowSenceIndex = 0;
        guide.upgradeRole = upgradeRole;
        guide.upgradeConfirm = c.upgradeButton;
        guide.upgradeCancel = upgradeCancel;
        guide.skillbutton = Button(main, "SkillsButton", 0, -100);
        guide.skill1button = s.skill1button;
        guide.skill5button = s.skill5button;
        guide.upgradeSkill = s.upgrade_button;
        guide.uSkillConfirm = Button(skills, "SkillUpgradeConfirm");
        guide.cancelRecharge = Button(skills, "CancelRecharge");
        guide.closeSkill = Button(skills, "CloseSkills");

        // The slider's collider keeps its default size, and each change calls
        // SliderVolume.OnValueChange by name.
        var volume = Go(root, "VolumeSlider", 400, 300);
        volume.AddComponent<BoxCollider>();
        var slider = volume.AddComponent<UISlider>();
        slider.onChange.Add(new EventDelegate(volume.AddComponent<SliderVolume>(), "OnValueChange"));
    }

    static void StageSelect()
    {
        // Stage items go into a grid of 120 by 120 cells, six per line.
        var root = Root();
        var loader = Go(root, "StageLoader").AddComponent<StageLoader>();
        loader.stagePref = stageItem;
        loader.stagePage = Add<UIGrid>(root, "StagePage", -300, 100);
        loader.stagePage.cellWidth = 120;
        loader.stagePage.cellHeight = 120;
        loader.stagePage.maxPerLine = 6;
        loader.buttonExit = Button(root, "ExitButton", 560, 320);
        loader.changeHead_button = Button(root, "ChangeHeadButton", -600, 300);
        loader.head = Sprite(root, "Head", "", -600, 240);
        loader.level = Label(root, "Level", "", -500, 300);
        loader.nickname = Label(root, "Nickname", "", -500, 270);
        // The unlock animation has prefix unlock and its own sprite, and starts hidden.
        loader.unLockAnim = Add<UISpriteAnimation>(root, "UnlockAnim");
        loader.unLockAnim.namePrefix = "unlock";
        loader.unLockAnim.gameObject.AddComponent<UISprite>();
        loader.unLockAnim.gameObject.SetActive(false);

        // Five maps lie 1000 units apart on one strip, from Map1 at x 0 to Map5 at x 4000.
        // Dragging any map moves the whole Maps strip, and the scroll view treats it as five
        // pages.
        var maps = Go(root, "Maps", 0, -250);
        var scroll = maps.AddComponent<SimpleScrollView>();
        Tween<TweenPosition>(maps, 0.3f);
        scroll.pageCount = 5;
        scroll.padding = -1000;
        scroll.nextPageThreshold = 100;
        scroll.scrollLeft = Button(root, "ScrollLeft", -600, -250).AddComponent<UIButton>();
        scroll.scrollRight = Button(root, "ScrollRight", 600, -250).AddComponent<UIButton>();
        loader.mapViews = new MapView[5];
        for (int i = 0; i < 5; i++)
        {
            var map = Button(maps, "Map" + (i + 1), i * 1000, 0, 800, 300);
            var view = loader.mapViews[i] = map.AddComponent<MapView>();
            // mapId counts from 0, while the object names count from 1.
            view.mapId = i;
            view.progress = Go(map, "Progress");
            view.labelNow = Label(view.progress, "Stars", "0", -40, 0);
            // Each map's star counter starts at 0 of 54.
            view.labelSum = Label(view.progress, "Of", "54", 40, 0);
            view.locker = Lock(map, "Locker");
            map.AddComponent<UIDragObject>().target = maps.transform;
            map.AddComponent<FixedPos>();
        }
        var guide = Go(root, "Guide").AddComponent<GuideControl>();
        guide.tipsPref = guideTips;
        guide.nowSenceIndex = 1;
    }

    /// <summary>A rope at the pivot: the line that TweenHeight stretches, the swing, the clamp with its claws and blast.</summary>
    static RopeControl Rope(GameObject parent, string name, float x, bool isMaster, GameControl game, GameObject touchPad, AddScore tips)
    {
        // The pivot sits at y 220. The swing tween ping-pongs between -65 and 65 degrees about z
        // over 3 s, and the line tween stretches from ropeMinLength to ropeMaxLength over 1 s.
        var go = Go(parent, name, x, 220);
        var rope = go.AddComponent<RopeControl>();
        rope.isMaster = isMaster;
        rope.gameControl = game;
        rope.clickPanel = touchPad;
        rope.scoreTips = tips;
        rope.tRotate = Tween<TweenRotation>(go, 3);
        rope.tRotate.style = UITweener.Style.PingPong;
        rope.tRotate.from = new Vector3(0, 0, -65);
        rope.tRotate.to = new Vector3(0, 0, 65);
        var line = Add<UISprite>(go, "Line");
        line.height = RopeControl.ropeMinLength;
        rope.tHeight = Tween<TweenHeight>(line.gameObject, 1);
        rope.tHeight.from = RopeControl.ropeMinLength;
        rope.tHeight.to = RopeControl.ropeMaxLength;
        rope.dottedLine = Add<UISprite>(go, "DottedLine");
        // The clamp starts at -ropeMinLength, the end of the unstretched line.
        var clampGo = Sprite(go, "Clamp", "clamp", 0, -RopeControl.ropeMinLength).gameObject;
        clampGo.AddComponent<SphereCollider>().radius = 20;
        var clamp = rope.clamp = clampGo.AddComponent<ClampControl>();
        clamp.rope = rope;
        // The claws rotate to 30 and -30 degrees in 0.2 s.
        clamp.left = Tween<TweenRotation>(Go(clampGo, "ClawLeft"), 0.2f);
        clamp.left.to = new Vector3(0, 0, 30);
        clamp.right = Tween<TweenRotation>(Go(clampGo, "ClawRight"), 0.2f);
        clamp.right.to = new Vector3(0, 0, -30);
        clamp.offset = Go(clampGo, "Offset").transform;
        // The blast animation hangs under Offset and starts hidden.
        clamp.anim = Add<UISpriteAnimation>(clamp.offset.gameObject, "Blast");
        clamp.anim.namePrefix = "blast";
        clamp.anim.gameObject.AddComponent<UISprite>();
        clamp.anim.gameObject.SetActive(false);
        // The player figure stands above the pivot at y 280; RopeM gets PlayerM and any other name
        // gets PlayerS.
        rope.playerAnim = Add<UISpriteAnimation>(parent, name == "RopeM" ? "PlayerM" : "PlayerS", x, 280);
        rope.playerAnim.gameObject.AddComponent<UISprite>();
        rope.playerAnim.enabled = false;
        return rope;
    }

    static AddScore Popup(GameObject parent, string name, float x)
    {
        // The label starts hidden at y 300. Its tween rises 40 units to y 340 over 1 s and then
        // calls OnTpFinished.
        var label = Label(parent, name, "", x, 300);
        var add = label.gameObject.AddComponent<AddScore>();
        var tp = Tween<TweenPosition>(label.gameObject, 1);
        tp.from = new Vector3(x, 300, 0);
        tp.to = new Vector3(x, 340, 0);
        tp.onFinished.Add(new EventDelegate(add, "OnTpFinished"));
        label.gameObject.SetActive(false);
        return add;
    }

    static SkillButton SkillSlot(SkillManager manager, int id, float x)
    {
        // Own slots are named Skill plus id and the rival's OtherSkill plus id, so commands can
        // tap Skill1 or OtherSkill3.
        var b = Button(manager.gameObject, (manager.isSelf ? "Skill" : "OtherSkill") + id, x, 0, 80, 80).AddComponent<SkillButton>();
        b.id = id;
        b.manager = manager;
        b.labelCount = Label(b.gameObject, "Count");
        // Only ids 3 and 6 get a cooling overlay, filled from 1 down to 0 over 10 s.
        if (id == 3 || id == 6)
        {
            b.tf = Tween<TweenFilled>(Sprite(b.gameObject, "Cooling", "cooling").gameObject, 10);
            b.tf.from = 1;
            b.tf.to = 0;
        }
        return b;
    }

    static SkillManager Skills(GameObject parent, string name, bool isSelf, GameControl game, float x)
    {
        // Bars sit at y -320. Slot id 1 goes at x 0, id 2 at 100 on the own bar only, id 3 at 200
        // and id 6 at 300 only in the duel. So single play gives the player 1, 2, 3, while the
        // duel gives the player 1, 2, 3, 6 and the rival 1, 3, 6. game.ropeM and ropeS must
        // already be set.
        var manager = Add<SkillManager>(parent, name, x, -320);
        manager.isSelf = isSelf;
        manager.ropeM = game.ropeM;
        manager.ropeS = game.ropeS;
        SkillSlot(manager, 1, 0);
        if (isSelf) SkillSlot(manager, 2, 100);
        SkillSlot(manager, 3, 200);
        if (game.ropeS != null) SkillSlot(manager, 6, 300);
        return manager;
    }

    /// <summary>The play screen: `Game` for single play, `MultiGame` for the duel.</summary>
    static void Game(bool single)
    {
        // Order matters: the popups exist before the ropes that take them, and both ropes exist
        // before the skill bars that copy them.
        var root = Root();
        root.AddComponent<ModeSetter>().isSingle = single;
        if (single) root.AddComponent<StageSelector>();
        var g = Go(root, "GameControl").AddComponent<GameControl>();
        var pad = Add<UITexture>(root, "TouchPad").gameObject;
        // A full-screen touch pad whose collider starts disabled.
        pad.AddComponent<BoxCollider>().size = new Vector3(1280, 720, 0);
        g.touchPad = pad.collider;
        g.touchPad.enabled = false;
        g.ObjectsArea = Go(root, "ObjectsArea");
        g.addScoreM = Popup(root, "AddScoreM", -200);
        g.addScoreS = Popup(root, "AddScoreS", 200);
        // The master rope is centred in single play and moves to x -150 in the duel, with the
        // second rope at 150.
        g.ropeM = Rope(root, "RopeM", single ? 0 : -150, true, g, pad, g.addScoreM);
        if (!single) g.ropeS = Rope(root, "RopeS", 150, false, g, pad, g.addScoreS);
        g.playerNameM = Label(root, "PlayerNameM", "", -300, 330);
        g.playerNameS = Label(root, "PlayerNameS", "", 300, 330);
        g.nowScore = Number(root, "NowScore", -500, 330, 0.5f);
        // The target score sits under the current score in single play and on the right in the
        // duel.
        g.targetScore = Number(root, "TargetScore", single ? -500 : 500, 300, 0.5f);
        g.timer = Add<Timer>(root, "Timer", 500, 330);
        g.timer.sec = g.timer.gameObject.AddComponent<SpriteNumbers>();
        g.timer.sec.prefix = "num";
        // Two digit sprites with the prefix num: Tens at x 0 and Ones at x 20.
        g.timer.sec.numberSprites = new[] { Sprite(g.timer.gameObject, "Tens"), Sprite(g.timer.gameObject, "Ones", "", 20, 0) };
        g.sCountDown = Sprite(root, "CountDown");
        g.sCountDown.enabled = false;
        // The countdown sprite starts disabled, and its tween scales from 2.
        Tween<TweenScale>(g.sCountDown.gameObject, 0.3f).from = new Vector3(2, 2, 1);
        g.buttonPause = Button(root, "ButtonPause", 600, 330);
        g.buttonResume = Button(root, "ButtonResume", 600, 270);
        g.buttonExit = Button(root, "ButtonExit", 600, 210);
        g.mask = Go(root, "Mask");
        g.selfSkill = Skills(root, "SelfSkills", true, g, single ? -150 : -600);
        if (!single) g.otherSkill = Skills(root, "OtherSkills", false, g, 300);

        var drop = Go(root, "DropArea", 0, -50);
        drop.AddComponent<BoxCollider>().size = new Vector3(900, 400, 0);
        // The drag bomb sits above the own skill bar. It gets the 900 by 400 DropArea as target,
        // ObjectsArea as targetTrans and skillBomb as prefab.
        var dragBomb = Button(g.selfSkill.gameObject, "DragBomb", 100, 80, 80, 80).AddComponent<DragBomb>();
        dragBomb.target = drop;
        dragBomb.targetTrans = g.ObjectsArea;
        dragBomb.prefab = skillBomb;
        dragBomb.areaMask = Sprite(root, "DropMask", "mask").gameObject;
        dragBomb.areaMask.SetActive(false);
        // Pairs the bomb with the slot of id 2, which only the own bar has; the true argument also
        // searches inactive children.
        foreach (var b in g.selfSkill.GetComponentsInChildren<SkillButton>(true))
            if (b.id == 2) { b.dragBomb = dragBomb; dragBomb.skill = b; }

        if (single)
        {
            // In single play the result panel starts inactive, and its tween scales from 0.5.
            var panel = Go(root, "ResultPanel", 0, 0, false);
            var r = g.resultPanel = panel.AddComponent<ResultControl>();
            Tween<TweenScale>(panel, 0.3f).from = new Vector3(0.5f, 0.5f, 1);
            r.game = g;
            r.tOScore = g.nowScore;
            r.tTime = Number(panel, "ResultTime", -200, 100, 3);
            r.tScore = Number(panel, "ResultScore", 0, 100, 3);
            r.tCoin = Number(panel, "ResultCoin", 200, 100, 3);
            r.tStars = new UITweener[3];
            // Three stars at x -100, 0 and 100, each hidden and scaling from 2.
            for (int i = 0; i < 3; i++)
            {
                var star = Sprite(panel, "ResultStar" + (i + 1), "star", 100 * i - 100, 200).gameObject;
                r.tStars[i] = star.AddComponent<TweenScale>();
                r.tStars[i].duration = 0.3f;
                ((TweenScale)r.tStars[i]).from = new Vector3(2, 2, 1);
                star.SetActive(false);
            }
            r.touchPad = Button(panel, "ResultTouch", 0, 0, 1280, 720);
            r.buttonBack = Button(panel, "ResultBack", -200, -200);
            r.buttonRestart = Button(panel, "ResultRestart", 0, -200);
            r.buttonNext = Button(panel, "ResultNext", 200, -200);
            r.buttonNext.AddComponent<UIImageButton>();
            r.playerAnim = Add<UISpriteAnimation>(panel, "ResultPlayer", 0, -50);
            r.playerAnim.gameObject.AddComponent<UISprite>();
            r.playerAnim.enabled = false;
            r.winbg = Sprite(panel, "WinBackground", "winbg").gameObject;
            r.winbg.SetActive(false);
            r.loseAnim = Add<UISpriteAnimation>(panel, "LoseAnim");
            r.loseAnim.namePrefix = "lose";
            r.loseAnim.gameObject.AddComponent<UISprite>();
            r.loseAnim.gameObject.SetActive(false);
            r.animPrefab = winnerAnim;
            r.animCount = 3;

            var guide = Go(root, "Guide").AddComponent<GuideControl>();
            guide.tipsPref = guideTips;
            guide.nowSenceIndex = 2;
            guide.buttonBack = r.buttonBack;
        }
        else
        {
            // The duel results get five info lines for each side.
            var panel = Go(root, "MultiResult", 0, 0, false);
            var m = g.multiResult = panel.AddComponent<MultiResult>();
            m.winnerInfos = Labels(Go(panel, "Winner", -200, 100), "WinnerInfo", 5);
            m.loserInfos = Labels(Go(panel, "Loser", 200, 100), "LoserInfo", 5);
            m.buttonExit = Button(panel, "MultiExit", 0, -250);
            m.playerM = Add<UISpriteAnimation>(panel, "ResultPlayerM", -200, -100);
            m.playerM.gameObject.AddComponent<UISprite>();
            m.playerM.enabled = false;
            m.playerS = Add<UISpriteAnimation>(panel, "ResultPlayerS", 200, -100);
            m.playerS.gameObject.AddComponent<UISprite>();
            m.playerS.enabled = false;
            m.mWinbg = Go(panel, "WinBackgroundM", -200, 0, false);
            m.sWinbg = Go(panel, "WinBackgroundS", 200, 0, false);
            m.sWin = Sprite(panel, "WinBadge", "win", -200, 200);
            // The badge scale tweens are turned back on right after Tween<T> disabled them; the
            // badges themselves start hidden.
            Tween<TweenScale>(m.sWin.gameObject, 0.3f).enabled = true;
            m.sWin.gameObject.SetActive(false);
            m.sLost = Sprite(panel, "LoseBadge", "lose", 200, 200);
            Tween<TweenScale>(m.sLost.gameObject, 0.3f).enabled = true;
            m.sLost.gameObject.SetActive(false);
            m.loseAnim = Add<UISpriteAnimation>(panel, "LoseAnim");
            m.loseAnim.gameObject.AddComponent<UISprite>();
            m.loseAnim.gameObject.SetActive(false);
            m.animPrefab = winnerAnim;
            m.animCount = 3;
        }
    }

    static void Shop()
    {
        var root = Root();
        var go = Go(root, "Shop");
        // Two tab panels, each driven by a position tween.
        var shop = go.AddComponent<ShopControl>();
        shop.coin = Label(go, "Coin", "", -500, 300);
        shop.money = Label(go, "Money", "", -500, 270);
        shop.backbutton = Button(go, "BackButton", 560, 320);
        shop.tab_buttons = new[] { Button(go, "TabRecharge", -200, 250), Button(go, "TabFruit", 0, 250) };
        shop.Panel_chongzhi = Tween<TweenPosition>(Go(go, "RechargePanel"), 0.3f);
        shop.Panel_daoju = Tween<TweenPosition>(Go(go, "FruitPanel"), 0.3f);
        shop.scrollView_cz = Add<UIScrollView>(shop.Panel_chongzhi.gameObject, "RechargeList", 0, 100);
        shop.scrollView_dj = Add<UIScrollView>(shop.Panel_daoju.gameObject, "FruitList", 0, -100);
        shop.chongZhiButtons = new GameObject[7];
        // Recharge1 to Recharge7 sit at x 0, 150 up to 900, and Fruit1 to Fruit6 follow the same
        // spacing; delta 150 equals that spacing.
        for (int i = 0; i < 7; i++) shop.chongZhiButtons[i] = Button(shop.scrollView_cz.gameObject, "Recharge" + (i + 1), 150 * i, 0);
        shop.daojuButtons = new GameObject[6];
        for (int i = 0; i < 6; i++) shop.daojuButtons[i] = Button(shop.scrollView_dj.gameObject, "Fruit" + (i + 1), 150 * i, 0);
        shop.delta = 150;
        shop.left_button = Button(go, "LeftButton", -600, 0);
        shop.right_button = Button(go, "RightButton", 600, 0);
        shop.panel = Go(go, "BuyPanel", 0, -250);
        shop.title_Label = Label(shop.panel, "BuyTitle", "", 0, 40);
        shop.describe_Label = Label(shop.panel, "BuyDescription");
        shop.buy_button = Button(shop.panel, "BuyButton", 0, -40);
        shop.promp_Label = Label(go, "Prompt", "", 0, -320);
        // The billing object's target is the shop object.
        Go(go, "MMBilling").AddComponent<MMBillingAndroid>().target = go;
    }

    static void Room()
    {
        var root = Root();
        // Each player sprite gets a tween whose from and to both equal its current place, so as
        // built the tween leaves the sprite where it is.
        var room = Go(root, "Room").AddComponent<RoomControl>();
        room.buttonBack = Button(root, "BackButton", 560, 320);
        room.labelP1Name = Label(root, "Player1Name", "", -300, 0);
        room.labelP1LV = Label(root, "Player1Level", "", -300, -30);
        room.p1 = Sprite(root, "Player1", "", -300, 100);
        var tp1 = Tween<TweenPosition>(room.p1.gameObject, 0.5f);
        tp1.from = tp1.to = room.p1.transform.localPosition;
        room.tp1 = tp1;
        room.labelP2Name = Label(root, "Player2Name", "", 300, 0);
        room.labelP2LV = Label(root, "Player2Level", "", 300, -30);
        room.p2 = Sprite(root, "Player2", "", 300, 100);
        var tp2 = Tween<TweenPosition>(room.p2.gameObject, 0.5f);
        tp2.from = tp2.to = room.p2.transform.localPosition;
        room.tp2 = tp2;
    }

    static void Test()
    {
        // test sits on the root with two buttons and an empty rock area.
        var root = Root();
        var t = root.AddComponent<test>();
        var buttons = Go(root, "Buttons");
        t.button_01 = Button(buttons, "button_01", -100, -300);
        t.button_02 = Button(buttons, "button_02", 100, -300);
        t.rock_area = Go(root, "RockArea");
    }
}
