/*
 * Builds the game's only scene in code. It creates the camera and the managers, then an inactive
 * Prefabs holder with the bullet and 37 stage templates, then the inactive GameObj world and a
 * Canvas holding every screen. Finally it hands the key objects to GameManager and SceneManager.
 * Build must run first, because it stores the game mode in the static fields mode and hole, which
 * the Build* helpers read; hole mode changes physics settings and adds the hole stage, game and
 * panel objects. Stages are built before the world that takes them, and the world before the
 * canvas, which looks up the Circle under GameObj by name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 搭建游戏的唯一场景（Unity 编辑器里的场景和预制体所做的部分）：物体、组件、字段、名字、激活状态。
/// 搭建时不运行任何 Awake，搭好后由 EngineLoop.LoadScene 像 Unity 加载场景一样唤醒。
/// </summary>
public static class Scene
{
    /// <summary>
    /// Sizes the stage array. Stages get ids 0 to 36, and id 0 gets no pieces.
    /// </summary>
    public const int StageCount = 37;
    /// <summary>
    /// One count drives the sprite manager's key and sprite arrays, the title skin strip and the
    /// skin shop, so all three hold an entry for each index from 0 to 28.
    /// </summary>
    public const int SkinCount = 29;
    /// <summary>
    /// Number of buttons on each level select panel, shared by the level and crazy panels. The
    /// buttons are named 1 to 10 but indexed 0 to 9.
    /// </summary>
    public const int LevelItemCount = 10;
    /// <summary>
    /// Number of entries in the title level bar, labelled 1 to 45.
    /// </summary>
    public const int LevelCount = 45;

    // 能安全通过气球的小节（第1关：32, 17, 27, 36），其余小节正中有一块会撞上气球
    static readonly HashSet<int> PassStages = new HashSet<int> { 17, 27, 32, 36 };

    /// <summary>
    /// Set only by Build and read by the builders below, which do not take them as parameters.
    /// </summary>
    static GameModel mode;
    static bool hole;

    public static void Build(GameModel gameMode)
    {
        mode = gameMode;
        hole = gameMode == GameModel.hole;
        // Raised before the first object is created, so every object made below is made while this
        // flag is set.
        EngineLoop.Loading = true;

        // Orthographic size is half the view height, so the camera shows y from -6.4 to 6.4. At a
        // 9:16 aspect the half width is 3.6, which places URAnchor at (3.6, 6.4) on the top right
        // corner.
        var cam = Obj("Main Camera", null, 0, 0);
        // Camera.main finds the camera by this tag. BuildWorld reads Camera.main for
        // circle.UICamera, so the tag has to be set before BuildWorld runs.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        var camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 6.4f;

        var managers = Obj("Managers", null);
        var spriteManager = managers.AddComponent<SpriteManager>();
        // keys and sprites are parallel arrays. For example, index 3 pairs the key "Balloon/3.png"
        // with the placeholder sprite named Balloon3.
        spriteManager.keys = new string[SkinCount];
        spriteManager.sprites = new Sprite[SkinCount];
        for (int i = 0; i < SkinCount; i++)
        {
            spriteManager.keys[i] = "Balloon/" + i + ".png";
            spriteManager.sprites[i] = Blank("Balloon" + i);
        }
        var soundManager = managers.AddComponent<SoundManager>();
        // Parallel with sounds: the empty key pairs with the bgm clip, and "click" with the click
        // clip.
        soundManager.keys = new[] { "", "click" };
        soundManager.sounds = new[] { Clip("bgm"), Clip("click") };
        // The holder is inactive, so the bullet and the stage templates parented under it stay
        // inactive in the hierarchy and serve only as templates.
        var prefabs = Obj("Prefabs", null, 0, 0, false);
        var bullet = Obj("Bullet", prefabs.transform);
        bullet.AddComponent<SpriteRenderer>().sprite = Blank("bullet");
        bullet.AddComponent<Rigidbody2D>();
        var prefabManager = managers.AddComponent<PrefabManager>();
        // The Launcher built in BuildWorld is given this same bullet object, so the prefab lookup
        // and the launcher share one template.
        prefabManager.keys = new[] { "Bullet.prefab" };
        prefabManager.prefabs = new[] { bullet };

        var anchor = Obj("URAnchor", null, 3.6f, 6.4f);
        var init = Obj("init", null);
        init.AddComponent<init>();
        var audio = Obj("AudioManager", null);
        audio.AddComponent<AudioManager>().AudioCp = new[] { Clip("music0"), Clip("sound1"), Clip("sound2") };
        var background = Obj("Background", null);
        background.AddComponent<SpriteRenderer>().sprite = Blank("background");
        background.AddComponent<FitScreen>();
        var fps = Obj("FPS", null);
        fps.AddComponent<GUIText>();
        fps.AddComponent<FPS>();

        // Stages come first because BuildWorld gives them to GameCtrl. The world comes next
        // because BuildCanvas and BuildGame find the Circle under GameObj.
        var stages = BuildStages(prefabs.transform);
        var gameObj = BuildWorld(stages, bullet);
        var canvas = BuildCanvas(gameObj);

        var gm = Obj("GameManager", null);
        var gameManager = gm.AddComponent<GameManager>();
        // GameManager receives the world while it is still inactive, together with the FPS object.
        gameManager.GameObj = gameObj;
        gameManager.GUI_FPS = fps;
        var sm = gm.AddComponent<SceneManager>();
        sm.URAnchor = anchor.transform;
        sm.MainCanvas = canvas.transform;
    }

    // ---------- 世界：GameObj（游戏开始前不激活） ----------
    static GameObject BuildWorld(Stage[] stages, GameObject bullet)
    {
        // GameObj starts inactive, so none of the world's objects are active in the hierarchy
        // until it is switched on.
        var gameObj = Obj("GameObj", null, 0, 0, false);
        var ctrl = gameObj.AddComponent<GameCtrl>();
        ctrl.gameMode = mode;
        ctrl.PrefStage = stages;

        // At y -3.3 the balloon sits in the lower part of the 12.8 unit tall view, centred at x 0.
        var balloonObj = Obj("Balloon", gameObj.transform, 0, -3.3f);
        var balloon = balloonObj.AddComponent<Balloon>();
        balloonObj.AddComponent<Animator>();
        // In hole mode the balloon's collider is a trigger, so it reports overlaps without
        // physically blocking bodies. In other modes it collides normally.
        balloonObj.AddComponent<PolygonCollider2D>().isTrigger = hole;
        balloon.Skin = Obj("Skin", balloonObj.transform).AddComponent<SpriteRenderer>();
        balloon.Skin.sprite = Blank("balloon");
        balloon.Explode = Obj("Explode", balloonObj.transform, 0, 0, false);
        balloon.Diamond = Obj("Diamond", balloonObj.transform).transform;

        var circleObj = Obj("Circle", gameObj.transform);
        circleObj.tag = "Circle";
        var circle = circleObj.AddComponent<Circle>();
        var body = circleObj.AddComponent<Rigidbody2D>();
        // With no gravity the circle stays where it is moved. In hole mode it is kinematic and
        // moves only when code sets its position. Otherwise it is dynamic and responds to forces,
        // such as the pull of the TargetJoint2D added next.
        body.gravityScale = 0;
        body.bodyType = hole ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        circleObj.AddComponent<TargetJoint2D>();
        var collider = circleObj.AddComponent<CircleCollider2D>();
        // The circle's collider has a radius of 0.75 units and follows the same trigger rule as
        // the balloon.
        collider.radius = 0.75f;
        collider.isTrigger = hole;
        circleObj.AddComponent<Animation>();
        // The inner disc is dark grey (46) and the ring is light grey (204), both fully opaque.
        Img("circle", circleObj.transform).color = new Color32(46, 46, 46, 255);
        Img("Side", circleObj.transform).color = new Color32(204, 204, 204, 255);
        // SideAnim starts inactive. BuildHoleGame finds it by this exact name.
        Obj("SideAnim", circleObj.transform, 0, 0, false).AddComponent<CanvasGroup>();
        circle.UICamera = Camera.main;

        var particles = Obj("Particles", gameObj.transform).AddComponent<ParticleSystemControler>();
        particles.Flower = Particle("Flower", particles.transform);
        particles.Flower2 = Particle("Flower2", particles.transform);
        particles.Flower3 = Particle("Flower3", particles.transform);
        particles.Flower4 = Particle("Flower4", particles.transform);

        // At y 7 the launcher sits above the top edge of the view, which is at 6.4.
        var launcher = Obj("Launcher", gameObj.transform, 3f, 7f).AddComponent<Launcher>();
        launcher.Bullet = bullet;
        launcher.Delay = 2f;
        launcher.RepeatRate = 3f;
        return gameObj;
    }

    // ---------- 37个小节预制体 Stage0..Stage36 ----------
    static Stage[] BuildStages(Transform holder)
    {
        // Each stage's id matches both its array index and its name; for example, stages[5] is
        // Stage5.
        var stages = new Stage[StageCount];
        for (int id = 0; id < StageCount; id++)
        {
            var root = Obj("Stage" + id, holder);
            var stage = root.AddComponent<Stage>();
            stage.Height = 25;
            stage.BG = Obj("BG", root.transform).AddComponent<SpriteRenderer>();
            stage.BG.sprite = Blank("stage");
            stage.EnemyGroup = Obj("EnemyGroup", root.transform);
            stage.StageNum = Obj("StageNum", root.transform, 0, 12).AddComponent<TextMesh>();
            // Stays null outside hole mode, and Piece uses that null to skip registering a
            // WhiteMesh.
            HoleStageManager holeStage = null;
            if (hole)
            {
                holeStage = root.AddComponent<HoleStageManager>();
            }
            // Stage0 is left empty. Every other stage gets exactly two pieces.
            if (id > 0)
            {
                // The balloon is at x 0, so on a pass stage Piece1 shifts to x -2.5 to clear it.
                // For example, id 17 puts Piece1 at (-2.5, 4) and id 5 puts it at (0, 4). Piece2
                // is always at (2.5, 8).
                bool pass = PassStages.Contains(id);
                Piece(stage, holeStage, "Piece1", pass ? -2.5f : 0f, 4f);
                Piece(stage, holeStage, "Piece2", 2.5f, 8f);
            }
            stages[id] = stage;
        }
        return stages;
    }

    static void Piece(Stage stage, HoleStageManager holeStage, string name, float x, float y)
    {
        // The position is local to EnemyGroup, which sits at the stage root's origin.
        var piece = Obj(name, stage.EnemyGroup.transform, x, y);
        piece.transform.localScale = Vector3.one * 0.6f;
        piece.AddComponent<SpriteRenderer>().sprite = Blank("piece");
        piece.AddComponent<Rigidbody2D>();
        piece.AddComponent<PolygonCollider2D>();
        var enemy = piece.AddComponent<Enemy>();
        enemy.Style = GameCtrl.EnemyStyle.Sleep;
        // Only hole stages collect each piece's WhiteMesh into the stage's whiteMeshs list.
        if (holeStage != null)
        {
            holeStage.whiteMeshs.Add(piece.AddComponent<WhiteMesh>());
        }
    }

    // ---------- 画布：各界面 ----------
    static GameObject BuildCanvas(GameObject gameObj)
    {
        var canvas = Obj("Canvas", null);
        canvas.AddComponent<LanguageManager>();
        // Relies on BuildWorld naming the object "Circle". If that name changes, Transform.Find
        // returns null and this line throws.
        gameObj.transform.Find("Circle").GetComponent<Circle>().canvasRect = canvas.GetComponent<RectTransform>();

        var commit = Obj("Commit", canvas.transform).AddComponent<Commit>();
        commit.CommitPanel = Obj("CommitPanel", commit.transform, 0, 0, false);
        Txt("Text", commit.CommitPanel.transform, "给个好评吧");
        Txt("CommitBtn", commit.CommitPanel.transform, "立即评价");
        Txt("CancelBtn", commit.CommitPanel.transform, "暂不评价");

        var push = Obj("PushIconPanel", canvas.transform).AddComponent<PushIconPanel>();
        push.icon_image = Img("Icon", push.transform);
        push.icon_close = Img("Close", push.transform);
        var insert = Obj("PushPannel", canvas.transform).AddComponent<PushPannel>();
        insert.Insert_image = Img("Insert", insert.transform);
        insert.Insert_close = Img("Close", insert.transform);
        // All four push images start disabled, even though their objects are active.
        push.icon_image.enabled = push.icon_close.enabled = insert.Insert_image.enabled = insert.Insert_close.enabled = false;

        BuildTitle(canvas.transform);
        BuildGame(canvas.transform, gameObj);
        BuildRevive(canvas.transform);
        BuildSkinShop(canvas.transform);
        // MakeScreen returns the ExplanationScene, but the next line looks the screen up again by
        // its name under the canvas.
        MakeScreen<ExplanationScene>("Explanation", canvas.transform);
        Txt("Text", canvas.transform.Find("Explanation"), "拖动圆圈保护气球");
        BuildGoldShop(canvas.transform);
        BuildGift(canvas.transform);
        // One generic builder makes both select panels; only the scene and item component types
        // differ.
        BuildSelectLevel<SelectLevelScene, LevelItemClick>("SelectLevelPanel", canvas.transform);
        BuildSelectLevel<SelectCrazyScene, CrazyItemClick>("SelectCrazyPanel", canvas.transform);
        if (hole)
        {
            // Built only in hole mode, and given the Circle transform found by name.
            BuildHolePanel(canvas.transform, gameObj.transform.Find("Circle"));
        }
        return canvas;
    }

    static void BuildTitle(Transform canvas)
    {
        var title = MakeScreen<TitleScene>("Title", canvas);
        var t = title.transform;
        title.GameTitle = Txt("GameTitle", t, "气球保护");
        // Objs[0] is the active Start object and Objs[1] is the hidden GameOver object. The next
        // two lines label them in that order.
        title.Objs = new[] { Obj("Start", t), Obj("GameOver", t, 0, 0, false) };
        Txt("Text", title.Objs[0].transform, "开始游戏");
        Txt("Text", title.Objs[1].transform, "再来一次");
        // Index 0 is the music on sprite and index 1 the music off sprite. The button starts with
        // index 0.
        title.BgmSprite = new[] { Blank("bgm_on"), Blank("bgm_off") };
        Img("BgmBtn", t).sprite = title.BgmSprite[0];
        title.ShopBtn = Obj("ShopBtn", t);
        title.ShareBtn = Obj("ShareBtn", t);
        title.TitleMenu = Obj("Menu", t);
        // Each label is used as both the object's name and its text, so the menu entries can be
        // found by these strings.
        foreach (var label in new[] { "无尽模式", "关卡模式", "疯狂模式", "挑战模式", "皮肤商店", "金币商店", "礼包兑换", "游戏说明" })
        {
            Txt(label, title.TitleMenu.transform, label);
        }
        title.freeGoldBtn = Obj("FreeGoldBtn", t, 0, 0, false);
        title.freeGoldBtn.AddComponent<FreeGoldBtn>();
        title.WatchAdBtn = Obj("WatchAdBtn", t);
        title.WatchAdBtn.AddComponent<Button>();
        title.WatchAdText = Txt("WatchAdText", t, "");
        title.LeftTimeText = Txt("LeftTimeText", t, "", false);
        // The gold and record labels start at "0" and are bound to their data type through
        // ShowGameData.
        Txt("Gold", t, "0").gameObject.AddComponent<ShowGameData>().Type = GameManager.DataType.Gold;
        Txt("Record", t, "0").gameObject.AddComponent<ShowGameData>().Type = GameManager.DataType.ScoreRecord;
        title.titelScoreTxt = Txt("Score", t, "");
        title.bestScoreTxt = Txt("Best", t, "");
        title.ballAnimObj = Obj("Ball", t, 0, 2f).GetComponent<RectTransform>();
        // Placed at y -3.304, almost exactly where the balloon sits (-3.3), and starts with its
        // renderer disabled.
        title.ballSprite = Obj("BallSprite", t, 0, -3.304f).AddComponent<SpriteRenderer>();
        title.ballSprite.enabled = false;

        // 首页气球皮肤条（游戏结束状态下显示）
        var strip = Obj("TitleScrollRect", t, 0, 0, false);
        title.TitleScrollRect = strip;
        var stripRect = strip.AddComponent<ScrollRect>();
        stripRect.content = Obj("Content", strip.transform).GetComponent<RectTransform>();
        for (int i = 0; i < SkinCount; i++)
        {
            // One item per skin, each named by its index from 0 to 28, with a skin image and a
            // lock image.
            var item = Obj(i.ToString(), stripRect.content).AddComponent<UIBalloonSkinTitleItem>();
            item.SkinImg = Img("Skin", item.transform);
            item.LockImg = Img("Lock", item.transform);
        }
        strip.AddComponent<mScrollRectTitle>();

        // 关卡进度条
        var bar = Obj("LevelBar", t).AddComponent<LevelActiveUI>();
        bar.levelImgs = new Image[LevelCount];
        for (int i = 0; i < bar.levelImgs.Length; i++)
        {
            // Entry i is named Level(i+1) and labelled i+1. So i 0 gives Level1 with "1", and i 44
            // gives Level45 with "45".
            bar.levelImgs[i] = Img("Level" + (i + 1), bar.transform);
            Txt("Num", bar.levelImgs[i].transform, (i + 1).ToString());
        }

        var pirates = Obj("Pirates", t).AddComponent<PiratesSysControlrt>();
        pirates.Flower = Particle("Flower", pirates.transform);
    }

    static void BuildGame(Transform canvas, GameObject gameObj)
    {
        var game = MakeScreen<GameScene>("Game", canvas);
        var t = game.transform;
        // Uses the same name lookup as BuildCanvas, and gives GameScene the Circle component
        // directly.
        game.TargetCircle = gameObj.transform.Find("Circle").GetComponent<Circle>();
        game.WhiteShine = Img("WhiteShine", t);
        // The flash image and the score panel both start hidden.
        game.WhiteShine.enabled = false;
        game.ScoreObj = Obj("Score", t, 0, 0, false);
        Txt("Text", game.ScoreObj.transform, "0").gameObject.AddComponent<ShowGameData>().Type = GameManager.DataType.Score;
        game.LevelSliderProgress = Obj("Progress", t).AddComponent<Slider>();
        game.LeftText = Txt("LeftText", t, "1");
        game.RightText = Txt("RightText", t, "2");
        game.BgmSprite = new[] { Blank("bgm_on"), Blank("bgm_off") };
        Img("BgmBtn", t).sprite = game.BgmSprite[0];
        // The pass panel starts hidden at y 15, while the other panels are built at y 0.
        game.ChallengePassLevelPanel = Obj("PassLevelPanel", t, 0, 15f, false);
        Txt("Text", game.ChallengePassLevelPanel.transform, "恭喜过关");
        game.ChallengePassAllLevelPanel = Obj("PassAllLevelPanel", t, 0, 0, false);
        Txt("Text", game.ChallengePassAllLevelPanel.transform, "已通过全部关卡");
        game.Hand = Obj("Hand", t);
        game.ChallengePassFinishPanel = Obj("PassFinishPanel", t, 0, 0, false);
        var finish = game.ChallengePassFinishPanel.transform;
        Txt("NextBtn", finish, "下一关");
        Txt("HomeBtn", finish, "主页");
        // In hole mode the finish panel object itself gets a HoleFinishPanel of type finish, and
        // the hole overlay is added under Game.
        if (hole)
        {
            FinishPanel(finish, HoleFinishPanel.PanelType.finish);
            BuildHoleGame(t, gameObj.transform.Find("Circle"));
        }
    }

    // 洞洞模式：完成面板与失败面板
    static HoleFinishPanel FinishPanel(Transform t, HoleFinishPanel.PanelType type)
    {
        // Attaches to the given object rather than creating a child, so the score, level, coin,
        // star and reward objects are added directly under that panel.
        var panel = t.gameObject.AddComponent<HoleFinishPanel>();
        panel.panelType = type;
        panel.bestScoreTxt = Txt("BestScore", t, "");
        panel.currentLevelTxt = Txt("Level", t, "");
        panel.rewardCoinTxt = Txt("Coins", t, "0");
        // Three stars named Star1 to Star3, with star n stored at index n-1.
        panel.stars = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            panel.stars[i] = Img("Star" + (i + 1), t);
        }
        panel.rewardBtnObj = Obj("RewardBtn", t, 0, 0, false);
        panel.rewardBtnObj.AddComponent<Button>();
        Txt("Text", panel.rewardBtnObj.transform, "三倍领取");
        return panel;
    }

    static void BuildHoleGame(Transform game, Transform circle)
    {
        // The hole overlay is a child of the Game screen, so it is shown and hidden together with
        // that screen.
        var t = Obj("Hole", game).transform;
        var manager = t.gameObject.AddComponent<GameHoleManager>();
        // Found by name, so BuildWorld must already have made SideAnim under the Circle.
        manager.sideAnimTrans = circle.Find("SideAnim");
        manager.superBtn = Obj("SuperBtn", t).AddComponent<Button>();
        // TimeImg is created hidden and is not stored anywhere; it exists only as a child of the
        // super button.
        Img("TimeImg", manager.superBtn.transform, false);
        manager.scoreText = Txt("Score", t, "0");
        // The score text is scaled down to one hundredth and, like the other score labels, is
        // bound through ShowGameData.
        manager.scoreText.transform.localScale = Vector3.one * 0.01f;
        manager.scoreText.gameObject.AddComponent<ShowGameData>().Type = GameManager.DataType.Score;
        manager.circleAnim = circle.GetComponent<Animation>();
        var clear = Txt("ClearScreen", t, "全部清除", false);
        manager.clearScreenCG = clear.gameObject.AddComponent<CanvasGroup>();
        // The fail panel starts hidden and is reached through its CanvasGroup. FinishPanel then
        // adds the fail type labels onto this same object.
        var fail = Obj("FailPanel", t, 0, 0, false);
        manager.failPanel = fail.AddComponent<CanvasGroup>();
        FinishPanel(fail.transform, HoleFinishPanel.PanelType.fail);
        // 编辑器里两个按钮的 OnClick：调用管理器，并隐藏失败面板
        var restart = Txt("RestartBtn", fail.transform, "重新开始").gameObject.AddComponent<Button>();
        // Listeners run in the order they were added: the manager's handler runs first, then the
        // fail panel is hidden. The home button works the same way.
        restart.onClick.AddListener(manager.HoleGameReStart);
        restart.onClick.AddListener(() => fail.SetActive(false));
        var home = Txt("HomeBtn", fail.transform, "主页").gameObject.AddComponent<Button>();
        home.onClick.AddListener(manager.HoleGameHomeClick);
        home.onClick.AddListener(() => fail.SetActive(false));
        manager.pauseImg = Img("PauseBtn", t);
    }

    static void BuildRevive(Transform canvas)
    {
        var revive = MakeScreen<ReviveScene>("Revive", canvas);
        revive.TimeText = Txt("Time", revive.transform, "10");
        revive.TimeCircle = Img("TimeCircle", revive.transform);
        revive.NoObj = Obj("No", revive.transform);
        Txt("Text", revive.NoObj.transform, "不用了");
        Txt("Continue", revive.transform, "复活");
    }

    static void BuildSkinShop(Transform canvas)
    {
        var shop = MakeScreen<SkinShopScene>("SkinShop", canvas);
        var t = shop.transform;
        var scroll = Obj("Scroll", t);
        var rect = scroll.AddComponent<ScrollRect>();
        rect.content = Obj("Content", scroll.transform).GetComponent<RectTransform>();
        for (int i = 0; i < SkinCount; i++)
        {
            var item = Obj(i.ToString(), rect.content).AddComponent<UIBalloonSkin>();
            item.SkinImg = Img("Skin", item.transform);
        }
        scroll.AddComponent<mScrollRect>();
        // The select button starts hidden, and the price label shows 60.
        shop.BtnObj = Obj("Btn", t, 0, 0, false);
        shop.BtnText = Txt("Text", shop.BtnObj.transform, "选择");
        shop.PriceObj = Obj("Price", t);
        Txt("Text", shop.PriceObj.transform, "60");
        shop.WatchAdBtn = Obj("WatchAdBtn", t);
        shop.WatchAdBtn.AddComponent<Button>();
        shop.WatchAdText = Txt("WatchAdText", t, "");
        shop.LeftTimeText = Txt("LeftTimeText", t, "", false);
        Txt("Close", t, "关闭");
    }

    static void BuildGoldShop(Transform canvas)
    {
        var shop = MakeScreen<GoldShopScene>("GoldShop", canvas);
        var t = shop.transform;
        shop.LimitText = Txt("LimitText", t, "");
        shop.bg = Img("Bg", t);
        // The remove ad object starts hidden. The gold options and the close button below are each
        // named by their own label.
        shop.romaveAdGo = Obj("RemoveAd", t, 0, 0, false);
        Txt("Text", shop.romaveAdGo.transform, "移除广告");
        foreach (var label in new[] { "60金币", "90金币", "210金币", "360金币", "关闭" })
        {
            Txt(label, t, label);
        }
    }

    static void BuildGift(Transform canvas)
    {
        var gift = MakeScreen<GiftScene>("Gift", canvas);
        gift.Tip = Txt("Tip", gift.transform, "");
        gift.inputText = Obj("Input", gift.transform).AddComponent<InputField>();
        Txt("Sure", gift.transform, "确定");
        Txt("Close", gift.transform, "关闭");
    }

    static void BuildSelectLevel<TScene, TItem>(string name, Transform canvas)
        where TScene : SceneCtrl where TItem : MonoBehaviour
    {
        var scene = MakeScreen<TScene>(name, canvas);
        var items = Obj("Items", scene.transform).transform;
        // Both sprites are shared by every item and by the scene, and each item starts with the
        // locked one.
        Sprite locked = Blank("lock"), unlocked = Blank("unlock");
        for (int i = 0; i < LevelItemCount; i++)
        {
            // Names are 1-based while LevelItemIndex is 0-based; for example, i 0 gives the item
            // named "1" with index 0.
            var item = Obj((i + 1).ToString(), items);
            item.AddComponent<Image>().sprite = locked;
            var num = Txt("Num", item.transform, (i + 1).ToString());
            // For LevelItemClick the pattern test matches the new component. For CrazyItemClick
            // that test fails, and GetComponent fetches the component just added. Any other TItem
            // gets neither field set.
            if (item.AddComponent<TItem>() is LevelItemClick level)
            {
                level.LevelItemNameText = num;
                level.LevelItemIndex = i;
            }
            else if (item.GetComponent<CrazyItemClick>() is CrazyItemClick crazy)
            {
                crazy.LevelItemNameText = num;
                crazy.LevelItemIndex = i;
            }
        }
        Txt("Back", scene.transform, "返回");
        // Both scene types receive the same items parent and sprites; the type test only decides
        // which fields are filled.
        if (scene is SelectLevelScene select)
        {
            select.LevelItemFatherGameObject = items;
            select.LockImage = locked;
            select.UnLockImage = unlocked;
        }
        else if (scene is SelectCrazyScene crazyScene)
        {
            crazyScene.LevelItemFatherGameObject = items;
            crazyScene.LockImage = locked;
            crazyScene.UnLockImage = unlocked;
        }
    }

    // ---------- 洞洞模式首页面板：帮助、签到、皮肤、设置 ----------
    static void BuildHolePanel(Transform canvas, Transform circle)
    {
        var t = Obj("HolePanel", canvas).transform;
        var panel = t.gameObject.AddComponent<HoleNewPanel>();
        panel.circle = circle;
        // Index 0 is the white hole and index 1 the rainbow hole in both arrays, so the two arrays
        // must keep the same order.
        panel.holeSprites = new[] { Blank("hole_white"), Blank("hole_rainbow") };
        panel.holeSideSprites = new[] { Blank("side_white"), Blank("side_rainbow") };
        panel.tipsTxt = Txt("Tips", t, "", false);

        // Panel gives each dialog a hidden root with a Bg child, which the Find("Bg") calls below
        // rely on.
        panel.helpPanel = Panel("HelpPanel", t);
        Txt("Text", panel.helpPanel.Find("Bg"), "拖动黑洞吞掉方块");
        panel.settingPanel = Panel("SettingPanel", t);
        // The music button gets Off and On children, both active at the start.
        panel.settingMusicBtn = Obj("MusicBtn", panel.settingPanel.Find("Bg")).transform;
        Obj("Off", panel.settingMusicBtn);
        Obj("On", panel.settingMusicBtn);

        panel.qiandaoPanel = Panel("QianDaoPanel", t);
        var qiandaoBg = panel.qiandaoPanel.Find("Bg");
        // The three arrays are parallel by slot. Slot i is the object named i+1, with its
        // animation, its hidden Had marker and its particle effect.
        panel.qiandaoHadItems = new GameObject[7];
        panel.qiandaoEffectAnims = new Animation[7];
        panel.qiandaoEffectObjs = new ParticleSystem[7];
        for (int i = 0; i < 7; i++)
        {
            var item = Obj((i + 1).ToString(), qiandaoBg);
            panel.qiandaoEffectAnims[i] = item.AddComponent<Animation>();
            panel.qiandaoHadItems[i] = Obj("Had", item.transform, 0, 0, false);
            panel.qiandaoEffectObjs[i] = Particle("Effect", item.transform).GetComponent<ParticleSystem>();
            // The effect object is deactivated after its particle system has been added.
            panel.qiandaoEffectObjs[i].gameObject.SetActive(false);
        }
        Txt("SingleBtn", qiandaoBg, "领取");
        // The double reward button starts hidden.
        panel.qiandaoDoubleBtn = Obj("DoubleBtn", qiandaoBg, 0, 0, false);
        Txt("Text", panel.qiandaoDoubleBtn.transform, "双倍领取");

        panel.skinPanel = Panel("SkinPanel", t);
        var skinBg = panel.skinPanel.Find("Bg");
        // The lock label depends on i: item 0 reads "in use", item 1 "can try", and items 2 to 6
        // "locked".
        panel.skinLockItems = new Text[7];
        for (int i = 0; i < 7; i++)
        {
            var item = Img(i.ToString(), skinBg);
            panel.skinLockItems[i] = Txt("Lock", item.transform, i == 0 ? "使用中" : i == 1 ? "可试用" : "未解锁");
        }
        // Finds the item created with i equal to 1, the one labelled as available to try.
        panel.skinTrialItem = skinBg.Find("1").gameObject;
        panel.skinSureBtn = Obj("SureBtn", skinBg).transform;
        Txt("Select", panel.skinSureBtn, "确定");
        // UnLock and Trial start hidden. Under Trial, On is hidden and Off is shown.
        var unlock = Obj("UnLock", panel.skinSureBtn, 0, 0, false);
        Txt("Txt", unlock.transform, "");
        var trial = Obj("Trial", panel.skinSureBtn, 0, 0, false);
        Txt("On", trial.transform, "试用中", false);
        Txt("Off", trial.transform, "看视频试用");
        panel.skinTrialTxt = Txt("TrialTime", skinBg, "", false);
    }

    static Transform Panel(string name, Transform parent)
    {
        // Returns the transform of a hidden root that holds a Bg child and a Close label.
        var panel = Obj(name, parent, 0, 0, false);
        Obj("Bg", panel.transform);
        Txt("Close", panel.transform, "关闭");
        return panel.transform;
    }

    // ---------- 小工具 ----------
    static T MakeScreen<T>(string name, Transform canvas) where T : Component
    {
        // Every screen starts hidden. A CanvasGroup is added before its controller component T,
        // and T is returned.
        var go = Obj(name, canvas, 0, 0, false);
        go.AddComponent<CanvasGroup>();
        return go.AddComponent<T>();
    }

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        // A null parent leaves the object at the scene root, where its local position is also its
        // world position.
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        // Set after parenting, so x and y are always relative to the parent.
        go.transform.localPosition = new Vector3(x, y, 0);
        // The active state is set last. An object made inactive here also keeps every child added
        // later inactive in the hierarchy.
        go.SetActive(active);
        return go;
    }

    static Text Txt(string name, Transform parent, string text, bool active = true)
    {
        var label = Obj(name, parent, 0, 0, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Img(string name, Transform parent, bool active = true)
    {
        var image = Obj(name, parent, 0, 0, active).AddComponent<Image>();
        // Each image gets a blank sprite named after its object; for example, Img("Close", ...)
        // gets a sprite named Close.
        image.sprite = Blank(name);
        return image;
    }

    static GameObject Particle(string name, Transform parent)
    {
        var go = Obj(name, parent);
        go.AddComponent<ParticleSystem>();
        return go;
    }

    // 空白占位美术资源
    static Sprite Blank(string name)
    {
        return new Sprite { name = name };
    }

    static AudioClip Clip(string name)
    {
        // Each clip carries only its name and a fixed length of one second.
        return new AudioClip { name = name, length = 1f };
    }
}
