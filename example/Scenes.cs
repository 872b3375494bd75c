// The game's scenes as code (Unity builds them from scene files): each builder creates the objects the
// scripts expect and wires their public fields as the Inspector would, with the UI buttons' onClick and
// EventTrigger entries. Art and sound are blank placeholders. World objects use plain Transforms (one
// unit is one screen pixel, the screen centre is (0, 0)); UI objects use RectTransforms whose
// anchoredPosition is the position in pixels around their parent's centre.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds only static builders and shared static fields, so every builder call adds to the one scene
/// being built; calling a scene method a second time would overwrite the shared fields with the
/// newer objects.
/// </summary>
static class Scenes
{
    /// <summary>
    /// Layer given to the colour circle and to every palette tile, the two kinds of board object a
    /// press can land on.
    /// </summary>
    const int TouchBoardLayer = 8;

    // Objects made by one part of a builder and wired by a later part.
    static Camera mainCamera;
    /// <summary>
    /// Root RectTransform of all UI, 640 by 1136. CameraAndCanvas must run before any builder that
    /// passes it as a parent; with a null parent, UI leaves the new object at the top of the
    /// hierarchy.
    /// </summary>
    static Transform canvas;
    static GameView gameView;
    static InGameController inGame;
    static InGameView inGameView;
    static TutorialController tutorial;
    static PuzzleTileGenerator generator;
    static SkillRingObj skillRing;
    static IAPController iap;
    static LoadingMenuController loadingMenu;
    static GameMenuController gameMenu;
    static MainMenuController mainMenu;
    /// <summary>
    /// Set only in Dialogs, which runs after InGameUI. The share buttons built in InGameUI read it
    /// through lambdas when clicked, not when built, so the later assignment still reaches them.
    /// </summary>
    static SocialController social;

    #region Scenes
    /// <summary>
    /// Builds the full game scene. The order follows the shared fields: PlayField needs mainCamera,
    /// InGameUI needs inGame and skillRing from PlayField, SettingMenu needs tutorial from
    /// InGameUI, and Dialogs needs iap and inGame before it can give them gameMenu.
    /// </summary>
    public static void Main()
    {
        // Runs before Services, whose loading menu is parented to the canvas.
        CameraAndCanvas();
        Services();
        PlayField();
        InGameUI();
        MainMenu();
        SettingMenu();
        SkillMenu();
        StoreMenu();
        // After the screens (Unity's script execution order): the dialogs and the IAP store see Escape
        // after the screen below them, so one Escape is taken by one of them.
        Dialogs();
        // gameMenu exists only after Dialogs, so this link to the main menu cannot move above that
        // call.
        mainMenu.gameMenuController = gameMenu;
        BottomTrigger();
        // The Init screen is created after every other canvas child, so it is the canvas's last
        // sibling.
        Init();
        // Last, so every menu has subscribed when its Start announces the MainMenu state.
        Root<GameController>("GameController").gameView = gameView;
    }

    /// <summary>
    /// A reduced scene for one level: the same camera, services, board and in-game UI, with no
    /// main, setting, skill or store menus. TestLevel_GameController takes the in-game controller
    /// in place of GameController's view.
    /// </summary>
    public static void TestLevel()
    {
        CameraAndCanvas();
        Services();
        PlayField();
        InGameUI();
        // Dialogs still runs here because it gives inGame and iap their gameMenuController and
        // creates the social object that the end-of-round share buttons call.
        Dialogs();
        Root<TestLevel_GameController>("TestLevel_GameController").inGameController = inGame;
        BottomTrigger();
    }

    /// <summary>
    /// Scene of standalone test objects. It shares only the camera and canvas with the other
    /// scenes; none of the game services or controllers are created.
    /// </summary>
    public static void Debug()
    {
        CameraAndCanvas();
        Root<TestHeyzap>("TestHeyzap");
        Root<ThreadTest>("ThreadTest");
        Root<GameColor>("GameColor");
        GameObject panel = UI("Panel", canvas, 0, 100, 400, 300, typeof(CanvasGroup), typeof(Image));
        Label("Text", panel.transform, 0, 0, "DOTween");
        // TestDoTween gets the CanvasGroup on the panel created two lines above.
        Root<TestDoTween>("TestDoTween").canvasGroup = panel.GetComponent<CanvasGroup>();
        GameObject button = UI("TestButton", canvas, 0, -300, 240, 90, typeof(Image), typeof(Button), typeof(TestUIButton));
        Label("Label", button.transform, 0, 0, "Test");
        // The click reaches the TestUIButton on the same object through its OnClick.
        button.GetComponent<Button>().onClick.AddListener(button.GetComponent<TestUIButton>().OnClick);
    }
    #endregion

    #region Parts
    static void CameraAndCanvas()
    {
        // No rotation is set, so the camera at z -10 looks along +z. Every world object built
        // later, from z -3 to z 20, lies in front of it, and a smaller z is nearer.
        GameObject cameraObject = Obj("Main Camera", null, new Vector3(0, 0, -10), typeof(Camera));
        // The MainCamera tag is what Camera.main looks up.
        cameraObject.tag = "MainCamera";
        mainCamera = cameraObject.GetComponent<Camera>();
        // The EventSystem dispatches the pointer and click events that the UI buttons below
        // subscribe to.
        Root<EventSystem>("EventSystem");
        // No extra components: only a RectTransform sized to the 640 by 1136 screen, which every
        // UI builder uses as the top parent.
        canvas = UI("Canvas", null, 0, 0, 640, 1136).transform;
    }

    static void Services()
    {
        // AudioController gets two AudioSource children, one for music and one for effects, plus
        // one clip per event loaded from Resources.
        AudioController audio = Root<AudioController>("AudioController");
        audio.backgroundAudio = Obj("BGM", audio.transform, Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();
        // Only the music source loops; the effect source keeps the default of no looping.
        audio.backgroundAudio.loop = true;
        audio.sfxAudio = Obj("SFX", audio.transform, Vector3.zero, typeof(AudioSource)).GetComponent<AudioSource>();
        // Clip paths are "Sound/" plus the name. Resources.Load returns null when nothing is
        // found, which leaves that field null.
        audio.menuBGM = Clip("BGM_Menu");
        audio.ingameBGM = Clip("BGM_InGame");
        audio.sfx_Tap = Clip("SFX_Tap");
        audio.sfx_MenuTranstion = Clip("SFX_MenuTransition");
        audio.sfx_Action = Clip("SFX_Action");
        audio.sfx_DrawTile = Clip("SFX_DrawTile");
        audio.sfx_ChangeColor = Clip("SFX_ChangeColor");
        audio.sfx_Explode = Clip("SFX_Explode");
        audio.sfx_Fire = Clip("SFX_Fire");
        audio.sfx_Coin = Clip("SFX_Coin");
        audio.sfx_GameOver = Clip("SFX_GameOver");
        audio.sfx_Skill = Clip("SFX_Skill");
        audio.sfx_Fever = Clip("SFX_Fever");
        audio.sfx_Wrong = Clip("SFX_Wrong");

        // These five services are created as bare components; no fields are set here.
        Root<AnalyticController>("AnalyticController");
        Root<ADController>("ADController");
        Root<AchievementController>("AchievementController");
        Root<PlatformSocialController>("PlatformSocialController");
        Root<LocalizationController>("LocalizationController");

        // The loading screen covers the whole canvas. Its blocker and its spinner both start
        // inactive.
        loadingMenu = UI("Loading", canvas, 0, 0, 640, 1136, typeof(LoadingMenuController)).GetComponent<LoadingMenuController>();
        loadingMenu.blocker = Img("Blocker", loadingMenu.transform, 0, 0, 640, 1136).gameObject;
        loadingMenu.blocker.SetActive(false);
        loadingMenu.loading = UI("Spinner", loadingMenu.transform, 0, 0, 200, 40);
        // The dot image sits 50 pixels left of the spinner's centre. The controller gets both its
        // Graphic and its Transform.
        loadingMenu.loadingDotGraphic = Img("Dot", loadingMenu.loading.transform, -50, 0, 20, 20);
        loadingMenu.loadingDot = loadingMenu.loadingDotGraphic.transform;
        loadingMenu.loading.SetActive(false);

        // Before the IAP buttons: their Start reads the product list this one's Start makes.
        iap = Root<IAPController>("IAPController");
        // The loading screen must exist before the IAP controller takes it, which is why it is
        // built earlier in the same method.
        iap.loadingMenu = loadingMenu;
    }

    /// <summary>Background circles, palette, colour circle, life trigger, falling tiles, skill ring,
    /// effects and the object pool.</summary>
    static void PlayField()
    {
        // InputHandler receives the camera made by CameraAndCanvas, so that method must run first.
        Root<InputHandler>("InputHandler").rayCastCamera = mainCamera;

        // One circle per TileInfo.Color value, index == value; the view starts on index 2 (Blue).
        gameView = Obj("GameView", null, new Vector3(0, 0, 20), typeof(GameView)).GetComponent<GameView>();
        var circles = new List<BGCircleObj>();
        foreach (TileInfo.Color color in Enum.GetValues(typeof(TileInfo.Color)))
        {
            BGCircleObj circle = Sprite("BGCircle_" + color, gameView.transform, Vector3.zero, typeof(BGCircleObj)).GetComponent<BGCircleObj>();
            circle.color = color;
            circle.spriteRenderer = circle.GetComponent<SpriteRenderer>();
            circle.spriteRenderer.color = Helper.GetColorValue(color);
            // Only the Blue circle starts visible: scale 30 and sorting order 3 put it on top.
            // Every other circle has zero scale and order 1.
            bool current = color == TileInfo.Color.Blue;
            circle.spriteRenderer.sortingOrder = current ? 3 : 1;
            circle.transform.localScale = current ? new Vector3(30, 30, 1) : Vector3.zero;
            circles.Add(circle);
        }
        // Enum.GetValues returns the values sorted by their underlying value, so the array follows
        // the enum's value order.
        gameView.bgColorCircles = circles.ToArray();

        // Behind the palette over the whole play area: a press here is on the colour circle.
        GameObject colorCircle = Obj("ColorCircle", null, new Vector3(0, 0, 10), typeof(BoxCollider));
        colorCircle.tag = "ColorCircle";
        colorCircle.layer = TouchBoardLayer;
        colorCircle.GetComponent<BoxCollider>().size = new Vector3(640, 1136, 1);

        // Four columns of three tiles (tileList[0] lowest) near the bottom; hidden until a level
        // shows them.
        Transform palette = Obj("Palette", null, new Vector3(0, -470, 0)).transform;
        var columns = new List<TileColumnObj>();
        for (int c = 0; c < 4; c++)
        {
            // Columns are 85 apart, starting at x -127.5. For c from 0 to 3 the centres are
            // -127.5, -42.5, 42.5 and 127.5, so the four 85-wide columns span x -170 to 170, 340
            // pixels in all.
            TileColumnObj column = Obj("Column" + c, palette, new Vector3(-127.5f + c * 85, 0, 0), typeof(TileColumnObj)).GetComponent<TileColumnObj>();
            column.tileList = new List<PaletteTileObj>();
            for (int i = 0; i < 3; i++)
            {
                // Tiles stack 85 apart upward from the column base, at y 0, 85 and 170. Each has
                // an 85 by 85 collider on the touch layer, so presses can hit it.
                PaletteTileObj tile = Sprite("Tile" + i, column.transform, new Vector3(0, i * 85, 0), typeof(BoxCollider), typeof(PaletteTileObj)).GetComponent<PaletteTileObj>();
                tile.gameObject.layer = TouchBoardLayer;
                tile.GetComponent<BoxCollider>().size = new Vector3(85, 85, 1);
                // The shadow sits 4 pixels lower and 0.1 farther from the camera, so it shows
                // behind its tile's lower edge.
                tile.shadow = Sprite("Shadow", tile.transform, new Vector3(0, -4, 0.1f));
                column.tileList.Add(tile);
            }
            // Each column starts inactive, and the list keeps all four in left-to-right order.
            column.gameObject.SetActive(false);
            columns.Add(column);
        }

        // Over the palette: one unit of height per life, 85 pixels each.
        PaletteLifeTrigger lifeTrigger = Obj("LifeTrigger", palette, new Vector3(0, 85, 0), typeof(BoxCollider), typeof(PaletteLifeTrigger)).GetComponent<PaletteLifeTrigger>();
        // Scale and collider size multiply: 340 by 85 by 100 times 1 by 3 by 1 gives a 340 by 255
        // box. Centred 85 above the palette, it spans palette y -42.5 to 212.5, which is exactly
        // the three tile rows.
        lifeTrigger.transform.localScale = new Vector3(340, 85, 100);
        lifeTrigger.boxCollider = lifeTrigger.GetComponent<BoxCollider>();
        // A trigger collider reports overlaps without pushing the falling rows.
        lifeTrigger.boxCollider.isTrigger = true;
        lifeTrigger.boxCollider.size = new Vector3(1, 3, 1);

        generator = Root<PuzzleTileGenerator>("PuzzleTileGenerator");
        // Spawned tiles are parented under this separate Tiles object at the origin.
        generator.tileParent = Obj("Tiles", null, Vector3.zero).transform;

        // The ring starts at zero scale, slightly nearer the camera than the palette.
        skillRing = Obj("SkillRing", null, new Vector3(0, 0, -1), typeof(SkillRingObj)).GetComponent<SkillRingObj>();
        skillRing.transform.localScale = Vector3.zero;
        // The segment is built like a Prefab root. Its icon child is added before MakePrefab takes
        // it out of the scene.
        SkillRingSegmentObj segment = new GameObject("SkillRingSegment", typeof(SpriteRenderer), typeof(SkillRingSegmentObj)).GetComponent<SkillRingSegmentObj>();
        segment.renderer = segment.GetComponent<SpriteRenderer>();
        // The icon sits 110 above the segment's origin and 0.1 nearer the camera.
        segment.iconRenderer = Sprite("Icon", segment.transform, new Vector3(0, 110, -0.1f));
        EngineLoop.MakePrefab(segment.gameObject);
        skillRing.skillRingSegmentPrefab = segment;

        ObjectPoolController pool = Root<ObjectPoolController>("ObjectPool");
        // Every pool prefab below is completed, children and fields included, before the
        // MakePrefab loop, which follows the rule on Prefab that children come first.
        pool.tilePrefab = Prefab("Tile", typeof(SpriteRenderer), typeof(BlockTileObj));
        pool.tilePrefab.GetComponent<BlockTileObj>().shadow = Sprite("Shadow", pool.tilePrefab.transform, new Vector3(0, -4, 0.1f));
        // The row collider matches the palette's four columns, 340 wide and one 85-pixel row high.
        // The kinematic Rigidbody lets rows take part in Unity trigger events with the life and
        // bottom triggers while physics does not move them.
        pool.tileRowPrefab = Prefab("TileRow", typeof(BoxCollider), typeof(Rigidbody), typeof(TileRowObj));
        pool.tileRowPrefab.GetComponent<BoxCollider>().size = new Vector3(340, 85, 100);
        pool.tileRowPrefab.GetComponent<Rigidbody>().isKinematic = true;
        pool.tileEffect1Prefab = Prefab("TileEffect", typeof(EffectObj_Tile_1));
        EffectObj_Tile_1 blast = pool.tileEffect1Prefab.GetComponent<EffectObj_Tile_1>();
        // The only tile effect made is a Blast with four fly lines. Each fly line is a FlyLineObj
        // holding a SpriteRenderer child, stored both as renderer and as transform.
        blast.type = EffectObj_Tile.Type.Blast;
        blast.flyLines = new FlyLineObj[4];
        for (int i = 0; i < blast.flyLines.Length; i++)
        {
            FlyLineObj line = Obj("FlyLine" + i, blast.transform, Vector3.zero, typeof(FlyLineObj)).GetComponent<FlyLineObj>();
            line.spriteRenderer = Sprite("Sprite", line.transform, Vector3.zero);
            line.sprite = line.spriteRenderer.transform;
            blast.flyLines[i] = line;
        }
        pool.tileCoinPrefab = Prefab("TileCoin", typeof(SpriteRenderer));
        pool.effectFeverBarPrefab = Prefab("FeverBar", typeof(SpriteRenderer), typeof(EffectObj_Fever_FlyBar));
        pool.effectFeverBarPrefab.GetComponent<EffectObj_Fever_FlyBar>().sprite = pool.effectFeverBarPrefab.GetComponent<SpriteRenderer>();
        pool.effectTileFlyParticlePrefab = Prefab("TileFlyParticle", typeof(ParticleSystem));
        // The six prefab roots, all finished above, are handed over together.
        foreach (GameObject prefab in new[] { pool.tilePrefab, pool.tileRowPrefab, pool.tileEffect1Prefab, pool.tileCoinPrefab, pool.effectFeverBarPrefab, pool.effectTileFlyParticlePrefab })
        {
            EngineLoop.MakePrefab(prefab);
        }

        EffectController effects = Root<EffectController>("EffectController");
        effects.mainCamera = mainCamera;
        // The effect array holds the EffectObj_Tile_1 component on the prefab root itself.
        effects.tileEffects = new EffectObj_Tile[] { blast };
        effects.tapEffect = Sprite("TapEffect", effects.transform, new Vector3(0, 0, -2), typeof(EffectObj_Tap)).GetComponent<EffectObj_Tap>();
        // The tap effect starts at zero scale, 2 units nearer the camera than the board.
        effects.tapEffect.transform.localScale = Vector3.zero;
        effects.feverCover = Sprite("FeverCover", effects.transform, new Vector3(0, 0, 1));
        // The fever cover starts as fully transparent black.
        effects.feverCover.color = new Color(0, 0, 0, 0);
        effects.feverEffectBaseParent = Obj("FeverBases", effects.transform, new Vector3(0, 0, 2)).transform;
        effects.feverEffectPools = new List<EffectObj_Fever_Pool>();
        for (int i = 0; i < 3; i++)
        {
            EffectObj_Fever_Pool feverPool = Obj("FeverPool" + i, effects.transform, Vector3.zero, typeof(EffectObj_Fever_Pool)).GetComponent<EffectObj_Fever_Pool>();
            feverPool.flyBases = new List<EffectObj_Fever_FlyBase>();
            // Each fever pool is 100 faster than the one before: pool 0 gets 400 to 700, pool 1
            // gets 500 to 800 and pool 2 gets 600 to 900.
            feverPool.speedRangeLow = 400 + 100 * i;
            feverPool.speedRangeHigh = 700 + 100 * i;
            effects.feverEffectPools.Add(feverPool);
        }

        inGame = Root<InGameController>("InGameController");
        // inGame gets the four palette columns in left-to-right order.
        inGame.allInputIiles = columns;
        inGame.paletteLifeTrigger = lifeTrigger;
        inGame.puzzleGenerator = generator;
        inGame.skillRing = skillRing;
        // Three lives, matching the three tiles per column and the life trigger's three-row
        // height.
        inGame.maxLife = 3;
    }

    /// <summary>InGameView, tutorial, the in-game canvas, pause and game-end panels.</summary>
    static void InGameUI()
    {
        // Runs after PlayField, because it fills fields on inGame and skillRing, which are made
        // there.
        inGameView = Root<InGameView>("InGameView");
        tutorial = Root<TutorialController>("TutorialController");
        inGame.inGameView = inGameView;
        inGame.tutorialController = tutorial;
        // The banner, 100 high and centred at y -518, spans -568 to -468: the bottom strip of the
        // 1136-high screen. It starts inactive.
        inGame.ingameBannerObj = UI("Banner", canvas, 0, -518, 640, 100);
        inGame.ingameBannerObj.SetActive(false);

        // There are two full-screen layers: this background with the fever bar, and then the play
        // layer. Both start hidden through Hidden and carry an Animation for the view.
        GameObject background = UI("InGameBG", canvas, 0, 0, 640, 1136, typeof(CanvasGroup), typeof(Animation));
        inGameView.inGameBGCanvasGroup = Hidden(background.GetComponent<CanvasGroup>());
        inGameView.inGameBGCanvasGroupAnimation = background.GetComponent<Animation>();
        // The fever bar, 40 high at y -548, covers the bottom 40 pixels of the screen, from -568
        // to -528. The fill and the circle start at its centre.
        GameObject feverBar = UI("FeverBar", background.transform, 0, -548, 640, 40);
        inGameView.feverBar_fill = Img("Fill", feverBar.transform, 0, 0, 640, 40);
        inGameView.feverBar_circle = Img("Circle", feverBar.transform, 0, 0, 40, 40).rectTransform;

        GameObject play = UI("InGame", canvas, 0, 0, 640, 1136, typeof(CanvasGroup), typeof(Animation));
        inGameView.inGameCanvasGroup = Hidden(play.GetComponent<CanvasGroup>());
        inGameView.inGameCanvasGroupAnimation = play.GetComponent<Animation>();
        inGameView.scoreText = Label("Score", play.transform, 0, 480, "0", null, 60);
        // The pause button sits at the top right, 260 right of centre and 500 up.
        inGameView.pauseButton = PlainButton("PauseButton", play.transform, 260, 500, 80, 80, null, inGame.OnPauseButtonPressed);
        skillRing.skillButtonList = new List<UISkillButton>();
        for (int i = 0; i < 3; i++)
        {
            // Three skill buttons run down the right edge at y -60, -170 and -280. Each starts
            // inactive, and its onClick calls its own OnPressed.
            UISkillButton skillButton = UI("SkillButton" + i, play.transform, 270, -60 - i * 110, 100, 100, typeof(Image), typeof(Button), typeof(UISkillButton)).GetComponent<UISkillButton>();
            skillButton.background = skillButton.GetComponent<Image>();
            skillButton.icon = Img("Icon", skillButton.transform, 0, 0, 60, 60);
            skillButton.GetComponent<Button>().onClick.AddListener(skillButton.OnPressed);
            skillButton.gameObject.SetActive(false);
            skillRing.skillButtonList.Add(skillButton);
        }
        // Coin readout at the top left, hidden by its own CanvasGroup.
        GameObject coin = UI("Coin", play.transform, -220, 480, 160, 60, typeof(CanvasGroup));
        inGameView.coinCanvasGroup = Hidden(coin.GetComponent<CanvasGroup>());
        Img("CoinIcon", coin.transform, -50, 0, 40, 40);
        inGameView.coinText = Label("CoinText", coin.transform, 20, 0, "0");
        GameObject nextLevel = UI("NextLevel", play.transform, 0, 100, 640, 300, typeof(CanvasGroup));
        inGameView.nextLevelGroup = nextLevel.GetComponent<CanvasGroup>();
        Text levelTitle = Label("Title", nextLevel.transform, 0, 80, "", "Game_Level");
        Image levelLine = Img("Line", nextLevel.transform, 0, 30, 400, 8);
        // The title and the line start with alpha 0, and the panel starts inactive, so nothing
        // shows until the view makes them visible.
        levelTitle.color = levelLine.color = new Color(1, 1, 1, 0);
        inGameView.nextLevelGraphics = new Graphic[] { levelTitle, levelLine };
        inGameView.nextLevelLabel = Label("Number", nextLevel.transform, 0, -60, "1", null, 80);
        nextLevel.SetActive(false);
        // The mix tutorial follows the same pattern, and its CanvasGroup is also hidden.
        GameObject mix = UI("MixTutorial", play.transform, 0, 0, 640, 300, typeof(CanvasGroup));
        inGameView.mixTutorialGroup = Hidden(mix.GetComponent<CanvasGroup>());
        Text mixMessage = Label("Message", mix.transform, 0, 40, "", "Game_MixColor");
        Image mixPalette = Img("Palette", mix.transform, 0, -60, 200, 60);
        mixMessage.color = mixPalette.color = new Color(1, 1, 1, 0);
        inGameView.mixTutorialGraphics = new Graphic[] { mixMessage, mixPalette };
        mix.SetActive(false);
        inGameView.tutorialController = tutorial;

        tutorial.inGameController = inGame;
        tutorial.puzzleGenerator = generator;
        // The message label hangs on the canvas itself, not under the play layer, so hiding the
        // play layer's CanvasGroup does not hide it.
        tutorial.messageLabel = Label("TutorialMessage", canvas, 0, 300, "", null, 36);
        // At z -3 the tutorial animation is the nearest world object to the camera.
        TutorialAnimationObj animation = Obj("TutorialAnimation", tutorial.transform, new Vector3(0, 0, -3), typeof(Animation), typeof(TutorialAnimationObj)).GetComponent<TutorialAnimationObj>();
        animation.animation = animation.GetComponent<Animation>();
        // Off returns its object, so each sprite is created, deactivated and stored in one line.
        // Finger and finger effect sit at y -385, which is -470 plus 85: the centre of the
        // palette's middle tile row.
        animation.tutorialFingerObj = Off(Sprite("Finger", animation.transform, new Vector3(0, -385, 0)).gameObject);
        animation.tutorialFingerEffectObj = Off(Sprite("FingerEffect", animation.transform, new Vector3(0, -385, 0)).gameObject);
        animation.tutorialSkillObj = Off(Sprite("Skill", animation.transform, Vector3.zero).gameObject);
        animation.tutorialSkillObj.transform.localScale = Vector3.zero;
        // Sprites makes disabled renderers, each named after one string and given the art of that
        // name.
        animation.blankImages = Sprites(animation.transform, "Blank0", "Blank1");
        animation.singleTouchs = Sprites(animation.transform, "SingleTouch");
        animation.doubleTouchs = Sprites(animation.transform, "DoubleTouch0", "DoubleTouch1");
        animation.touchAnimObjs = Sprites(animation.transform, "TouchAnim");
        animation.doubleTouchAnimObjs = Sprites(animation.transform, "DoubleTouchAnim0", "DoubleTouchAnim1");
        tutorial.tutorialAnimation = animation;
        // Both arrows start inactive, 3 units nearer the camera.
        tutorial.tutorialArrows = new[]
        {
            Off(Sprite("Arrow1", tutorial.transform, new Vector3(0, -200, -3)).gameObject),
            Off(Sprite("Arrow2", tutorial.transform, new Vector3(0, 100, -3)).gameObject),
        };
        tutorial.colorSequence = Sprite("ColorSequence", tutorial.transform, new Vector3(0, 20, 0));

        // The pause group is made with alpha 0, which also turns off interaction and raycast
        // blocking.
        UICanvasGroup pause = Group("Pause", canvas, 0);
        inGameView.pauseGroup = pause;
        inGame.pausedLabel = Label("PausedLabel", pause.transform, 0, 350, "", "Game_Paused", 60);
        // The Text component is disabled while its object stays active.
        inGame.pausedLabel.enabled = false;
        inGame.resumeButton = MenuButton("ResumeButton", pause.transform, 0, 100, UGUIMenuButton.Size.Pause, "Game_Resume", inGame.OnResumeButtonPressed);
        inGame.restartButton = MenuButton("RestartButton", pause.transform, -150, -150, UGUIMenuButton.Size.M, "Game_Restart", inGame.OnRestartButtonPressed);
        inGame.quitButton = MenuButton("QuitButton", pause.transform, 150, -150, UGUIMenuButton.Size.M, "Game_Quit", inGame.OnQuitButtonPressed);
        // The pause group's menuButtons replaces the empty array that MakeGroup set.
        pause.menuButtons = new[] { inGame.resumeButton, inGame.restartButton, inGame.quitButton };

        // The board waits above the screen (y 900) until the round ends.
        Image board = Img("GameEndBoard", canvas, 0, 900, 560, 560);
        inGameView.gameEndBoard = board.rectTransform;
        Label("ScoreTitle", board.transform, 0, 220, "", "Game_Score");
        inGameView.gameEndScoreText = Label("Score", board.transform, 0, 150, "0", null, 80);
        Label("BestTitle", board.transform, -120, 60, "", "Game_Best");
        inGameView.gameEndTopScoreText = Label("Best", board.transform, -120, 10, "0");
        Label("CoinTitle", board.transform, 120, 60, "", "Game_Coin");
        inGameView.gameEndCoinText = Label("Coin", board.transform, 120, 10, "0");
        inGame.rankLabel = Label("Rank", board.transform, 0, -60, "");
        // The double-coin button's container holds the coin icon, two multiplier labels that share
        // the spot (40, 0), and a tick and a cover that start inactive. The whole button starts
        // inactive.
        UGUIActionButton adButton = ActionButton("AdButton", board.transform, 0, -180, 200, 100, null, inGame.OnGameEndADButtonPressed);
        inGame.gameend_adButton = adButton.gameObject;
        // The view gets the Unity Button on the same object, while the controller gets the object
        // itself.
        inGameView.gameEdnDoubleCoinButton = adButton.GetComponent<Button>();
        inGameView.gameEndDoubleCoin = Img("DoubleCoin", adButton.container, -40, 0, 60, 60);
        inGame.gameend_adX2 = Label("X2", adButton.container, 40, 0, "x2").gameObject;
        inGame.gameend_adX3 = Label("X3", adButton.container, 40, 0, "x3").gameObject;
        inGameView.gameEndDoubleCoinTick = Off(Img("Tick", adButton.container, 70, 30, 40, 40).gameObject);
        inGameView.gameEndDoubleCoinCover = Off(Img("Cover", adButton.container, 0, 0, 200, 100).gameObject);
        adButton.gameObject.SetActive(false);

        UICanvasGroup endButtons = Group("GameEndButtons", canvas, 0);
        inGameView.gameEndButtonGroup = endButtons;
        // Restart and quit call the same handlers as in the pause group, so both panels share one
        // path.
        inGame.gameend_restartButton = MenuButton("RestartButton", endButtons.transform, -200, -330, UGUIMenuButton.Size.M, "Game_Restart", inGame.OnRestartButtonPressed);
        inGame.gameend_quitButton = MenuButton("QuitButton", endButtons.transform, 0, -330, UGUIMenuButton.Size.M, "Game_Quit", inGame.OnQuitButtonPressed);
        // The skill handler is called through a lambda rather than a method group.
        inGame.gameend_skillButton = MenuButton("SkillButton", endButtons.transform, 200, -330, UGUIMenuButton.Size.M, "Game_Skill", () => inGame.OnSkillButtonPressed());
        endButtons.menuButtons = new[] { inGame.gameend_restartButton, inGame.gameend_quitButton, inGame.gameend_skillButton };
        // The share buttons call social through lambdas because social is assigned only in
        // Dialogs, after this method. Both buttons start inactive.
        inGameView.facebookButton = Off(ActionButton("FacebookButton", endButtons.transform, -150, -480, 100, 100, "Setting_Facebook", () => social.OnFacebookButtonPressed()).gameObject);
        inGameView.twitterButton = Off(ActionButton("TwitterButton", endButtons.transform, 0, -480, 100, 100, "Setting_Twitter", () => social.OnTwitterButtonPressed()).gameObject);
        // The rank button stays active.
        ActionButton("RankButton", endButtons.transform, 150, -480, 100, 100, "Main_Leaderboard", inGame.OnGameCenterButtonPressed);
    }

    /// <summary>GameMenuController's store board and OK / OK-Cancel dialogs, and the twitter
    /// dialog of SocialController.</summary>
    static void Dialogs()
    {
        // In Main this runs after the menu screens, so the store board and the dialogs are later
        // siblings on the canvas than every menu.
        gameMenu = UI("GameMenu", canvas, 0, 0, 640, 1136, typeof(GameMenuController)).GetComponent<GameMenuController>();
        Transform menu = gameMenu.transform;
        gameMenu.iapBlocker = Off(Img("IAPBlocker", menu, 0, 0, 640, 1136).gameObject);
        // At y 1172 the 900-high board spans 722 to 1622, wholly above the screen's top edge at
        // 568.
        Image board = Img("IAPBoard", menu, 0, 1172, 600, 900);
        gameMenu.iapBoard = board.rectTransform;
        Label("Title", board.transform, 0, 380, "", "Store_Title", 60);
        // Each product button carries its product type, a localized label and a price label.
        Product("RemoveAdButton", board.transform, 0, 150, IAPAssets.IAPProductType.RemoveAd, "Store_RemoveAds");
        Product("Coin100Button", board.transform, 0, -50, IAPAssets.IAPProductType.Coin100, "Store_100Coins");
        // The back button holds its own CanvasGroup and UICanvasGroup, which MakeGroup needs on
        // the same object, and it starts at alpha 0.
        GameObject back = UI("IAPBackButton", menu, -250, 480, 100, 100, typeof(CanvasGroup), typeof(UICanvasGroup), typeof(Image), typeof(Button));
        gameMenu.iapBackButton = MakeGroup(back, 0);
        back.GetComponent<Button>().onClick.AddListener(gameMenu.OnIAPBackButtonPressed);
        gameMenu.iapCoinGroup = Group("IAPCoins", menu, 0);
        CoinLabel("Coins", gameMenu.iapCoinGroup.transform, 220, 480);

        // Each dialog has a full-screen blocker that starts inactive and a board parked at y 900,
        // above the screen: a 300-high dialog there spans 750 to 1050.
        gameMenu.okDialogBlocker = Off(Img("OKDialogBlocker", menu, 0, 0, 640, 1136).gameObject);
        Image ok = Img("OKDialog", menu, 0, 900, 500, 300);
        gameMenu.okDialog = ok.rectTransform;
        gameMenu.okDialogMessage = Label("Message", ok.transform, 0, 50, "", null, 32);
        // The one-button dialog's OK only dismisses. In the two-button dialog, OK goes to
        // OnOKButtonPressed and Cancel dismisses.
        PlainButton("OKButton", ok.transform, 0, -90, 160, 70, "Dialog_OK", gameMenu.DismissOKDialog);
        gameMenu.okCancelDialogBlocker = Off(Img("OKCancelDialogBlocker", menu, 0, 0, 640, 1136).gameObject);
        Image okCancel = Img("OKCancelDialog", menu, 0, 900, 500, 300);
        gameMenu.okCancelDialog = okCancel.rectTransform;
        gameMenu.okCancelDialogMessage = Label("Message", okCancel.transform, 0, 50, "", null, 32);
        PlainButton("OKButton", okCancel.transform, -100, -90, 160, 70, "Dialog_OK", gameMenu.OnOKButtonPressed);
        PlainButton("CancelButton", okCancel.transform, 100, -90, 160, 70, "Dialog_Cancel", gameMenu.DismissOKCancelDialog);
        // Both controllers made earlier get the menu now that it exists.
        inGame.gameMenuController = gameMenu;
        iap.gameMenuController = gameMenu;

        social = UI("Social", canvas, 0, 0, 640, 1136, typeof(SocialController)).GetComponent<SocialController>();
        social.twitterBlocker = Off(Img("TwitterBlocker", social.transform, 0, 0, 640, 1136).gameObject);
        // The twitter dialog follows the same pattern of blocker plus parked board. It is 400 high
        // at y 900, so it spans 700 to 1100.
        Image dialog = Img("TwitterDialog", social.transform, 0, 900, 560, 400);
        social.twitterDialog = dialog.rectTransform;
        social.twitterInput = UI("Input", dialog.transform, 0, 50, 500, 200, typeof(Image), typeof(InputField)).GetComponent<InputField>();
        PlainButton("TweetButton", dialog.transform, -100, -140, 160, 70, "Twitter_Tweet", social.OnTweetButtonPressed);
        PlainButton("CancelButton", dialog.transform, 100, -140, 160, 70, "Twitter_Cancel", social.OnTwitterCancelButtonPressed);
    }

    static void MainMenu()
    {
        // MakeGroup needs CanvasGroup and UICanvasGroup on the object, so the screen root gets
        // them alongside its controller.
        GameObject menu = UI("MainMenu", canvas, 0, 0, 640, 1136, typeof(CanvasGroup), typeof(UICanvasGroup), typeof(MainMenuController));
        // Stored both locally and in the static field to which Main later gives gameMenu.
        MainMenuController main = mainMenu = menu.GetComponent<MainMenuController>();
        main.mainmenuGroup = MakeGroup(menu, 0);

        main.titleCanvas = Group("Title", menu.transform, 0);
        main.titles = new RectTransform[5];
        main.titleTargets = new Vector2[5];
        for (int i = 0; i < 5; i++)
        {
            // All five title images start stacked at (0, 330). titleTargets spreads them 100
            // apart: i 0 gives x -200 and i 4 gives 200.
            main.titles[i] = Img("Title" + i, main.titleCanvas.transform, 0, 330, 100, 120).rectTransform;
            main.titleTargets[i] = new Vector2(-200 + i * 100, 330);
        }
        main.topScoreLabel = Label("TopScore", menu.transform, 0, 180, "");

        main.playButtonCanvas = Group("PlayButtons", menu.transform, 0);
        Transform play = main.playButtonCanvas.transform;
        // The play button uses the Play size, a 240-pixel square.
        main.playButton = MenuButton("PlayButton", play, 0, -40, UGUIMenuButton.Size.Play, "Main_Play", main.OnPlayButtonPressed);
        main.playButton.type = MenuButtonType.Play;
        main.continuePlayButton = MenuButton("ContinueButton", play, -130, -40, UGUIMenuButton.Size.M, "Main_Continue", main.OnContinuePlayButton);
        main.continueIcon = Img("VideoIcon", main.continuePlayButton.container, 0, -50, 50, 50);
        main.continueNoVideoIcon = Img("NoVideoIcon", main.continuePlayButton.container, 0, -50, 50, 50);
        main.confirmPlayButton = MenuButton("NewGameButton", play, 130, -40, UGUIMenuButton.Size.M, "Main_NewGame", main.OnConfirmPlayButton);
        // The continue and new-game buttons start at zero scale, flanking the play button 130 to
        // each side.
        main.continuePlayButton.transform.localScale = main.confirmPlayButton.transform.localScale = Vector3.zero;
        main.continueLevelLabel = FitLabel("ContinueLevel", play, 0, -200, 300, "");
        // The label's object stays active; only its Text is disabled.
        main.continueLevelLabel.label.enabled = false;
        main.playButtonCanvas.menuButtons = new[] { main.playButton, main.continuePlayButton, main.confirmPlayButton };

        main.settingButtonCanvas = Group("SettingButtons", menu.transform, 0);
        // Size S is a 100-pixel square.
        main.settingButton = MenuButton("SettingButton", main.settingButtonCanvas.transform, -200, -330, UGUIMenuButton.Size.S, "Main_Setting", main.OnSettingButtonPressed);
        main.settingButtonCanvas.menuButtons = new[] { main.settingButton };

        main.buttonsGroupCanvas = Group("Buttons", menu.transform, 0);
        Transform buttons = main.buttonsGroupCanvas.transform;
        main.skillButton = MenuButton("SkillButton", buttons, 200, -330, UGUIMenuButton.Size.S, "Main_Skill", main.OnSkillButtonPressed);
        main.buttonsGroupCanvas.menuButtons = new[] { main.skillButton };
        // These action buttons and the coin label sit in the buttons group but outside its
        // menuButtons list.
        ActionButton("LeaderboardButton", buttons, -80, -470, 100, 100, "Main_Leaderboard", main.OnLeaderboardButtonPressed);
        ActionButton("AchievementButton", buttons, 80, -470, 100, 100, "Main_Achievement", main.OnAchievementButtonPressed);
        CoinLabel("Coins", buttons, 220, 500);
    }

    static void SettingMenu()
    {
        // Same screen-root pattern as the main menu.
        GameObject menu = UI("SettingMenu", canvas, 0, 0, 640, 1136, typeof(CanvasGroup), typeof(UICanvasGroup), typeof(SettingMenuController));
        SettingMenuController setting = menu.GetComponent<SettingMenuController>();
        Transform t = menu.transform;
        setting.settingMenuGroup = MakeGroup(menu, 0);
        // tutorial comes from InGameUI, so this method must run after it.
        setting.tutorialController = tutorial;
        Label("Title", t, 0, 450, "", "Setting_Title", 60);
        setting.backButton = MenuButton("BackButton", t, -250, 480, UGUIMenuButton.Size.S, "Setting_Back", setting.OnBackButtonPressed);
        UGUIActionButton music = ActionButton("MusicButton", t, -150, 250, 120, 120, "Setting_Music", setting.OnMusicButtonPressed);
        setting.musicDisableLine = Img("DisableLine", music.container, 0, 0, 120, 10);
        UGUIActionButton sound = ActionButton("SoundButton", t, 0, 250, 120, 120, "Setting_Sound", setting.OnSoundButtonPressed);
        setting.soundDisableLine = Img("DisableLine", sound.container, 0, 0, 120, 10);
        // There is no key: the language button's text comes from languageLabel, a FitLabel placed
        // 80 below the icon.
        UGUIActionButton language = ActionButton("LanguageButton", t, 150, 250, 120, 120, null, setting.OnLocalizationButtonPressed);
        setting.languageLabel = FitLabel("Language", language.container, 0, -80, 160, "");
        ActionButton("StoreButton", t, -150, 50, 120, 120, "Setting_Store", setting.OnStoreButtonPressed);
        ActionButton("TutorialButton", t, 0, 50, 120, 120, "Setting_Tutorial", setting.OnTutorialButtonPressed);
        ActionButton("CreditsButton", t, 150, 50, 120, 120, "Setting_Credits", setting.OnCreditButtonPressed);
        ActionButton("RestoreButton", t, -150, -150, 120, 120, "Setting_Restore", setting.OnRestoreButtonPressed);
        ActionButton("SupportButton", t, 0, -150, 120, 120, "Setting_Support", setting.OnSupportButtonPressed);
        ActionButton("FacebookButton", t, 150, -150, 120, 120, "Setting_Facebook", setting.OnFacebookButtonPressed);
        ActionButton("TwitterButton", t, 0, -350, 120, 120, "Setting_Twitter", setting.OnTwitterButtonPressed);
        setting.versionLabel = Label("Version", t, 0, -520, "", null, 24);
        // The credit page waits above the screen (y 1300) until opened.
        Image credits = Img("CreditPage", t, 0, 1300, 640, 1136);
        setting.creditPage = credits.rectTransform;
        Label("Title", credits.transform, 0, 450, "", "Credits_Title", 60);
        Label("Text", credits.transform, 0, 0, "", "Credits_Text");
        // The credit page's close button calls the same back handler as the screen's back button.
        PlainButton("CloseButton", credits.transform, -250, 480, 100, 100, "Setting_Back", setting.OnBackButtonPressed);
        // A full-screen image, kept with its Image disabled.
        setting.backBackground = Img("BackBackground", t, 0, 0, 640, 1136);
        setting.backBackground.enabled = false;
    }

    static void SkillMenu()
    {
        GameObject menu = UI("SkillMenu", canvas, 0, 0, 640, 1136, typeof(CanvasGroup), typeof(UICanvasGroup), typeof(SkillMenuController));
        SkillMenuController skills = menu.GetComponent<SkillMenuController>();
        Transform t = menu.transform;
        skills.skillMenuGroup = MakeGroup(menu, 0);
        Label("Title", t, 0, 450, "", "Skill_Title", 60);
        MenuButton("BackButton", t, -250, 480, UGUIMenuButton.Size.S, "Setting_Back", skills.OnBackButtonPressed);
        CoinLabel("Coins", t, 220, 480);

        // Three pie slices, and for 1, 2 and 3 equipped skills the angles of each slice.
        GameObject preview = UI("Preview", t, 0, 180, 400, 400);
        skills.skillPreviews = new List<SkillMenuPreview>();
        for (int i = 0; i < 3; i++)
        {
            // All three slots share the preview's centre and size and start with fillAmount 0.
            // Each gets an Anchor child and a link back to the controller.
            SkillMenuPreview slot = UI("Slot" + i, preview.transform, 0, 0, 400, 400, typeof(Image), typeof(SkillMenuPreview)).GetComponent<SkillMenuPreview>();
            slot.skillMenuController = skills;
            slot.previewImage = slot.GetComponent<Image>();
            slot.previewImage.fillAmount = 0;
            slot.anchor = UI("Anchor", slot.transform, 0, 0, 10, 10).transform;
            skills.skillPreviews.Add(slot);
        }
        // PreviewInfo(1) to PreviewInfo(3) go in order, so index count - 1 holds the angles for
        // count equipped skills.
        skills.skillPreViewInfos = new[] { PreviewInfo(1), PreviewInfo(2), PreviewInfo(3) };
        // The icons wait, hidden, until a slice takes one; indexed by Skill.Type value.
        GameObject icons = UI("DisabledIcons", t, 0, 0, 10, 10);
        skills.disabledIconParent = icons.transform;
        // One icon per Skill.Type, all created at (0, 120) under the inactive parent.
        skills.previewIcons = Enum.GetValues(typeof(Skill.Type)).Cast<Skill.Type>()
            .Select(type => Img("Icon_" + type, icons.transform, 0, 120, 100, 100).rectTransform).ToArray();
        icons.SetActive(false);

        // Only these four types get a select tile. skillIndex is the position in this array, not
        // the enum value.
        Skill.Type[] purchasable = { Skill.Type.Freeze, Skill.Type.Fever, Skill.Type.FastRelease, Skill.Type.Heal };
        skills.skillSelects = new SkillMenuSelect[purchasable.Length];
        for (int i = 0; i < purchasable.Length; i++)
        {
            // Four tiles 150 apart, at x -225, -75, 75 and 225.
            SkillMenuSelect select = UI("Select" + i, t, -225 + i * 150, -150, 140, 140, typeof(Image), typeof(Button), typeof(SkillMenuSelect)).GetComponent<SkillMenuSelect>();
            select.skillType = purchasable[i];
            select.skillIndex = i;
            select.selectedBG = Img("SelectedBG", select.transform, 0, 0, 150, 150);
            select.selectedBG.color = new Color(1, 1, 1, 0);
            Img("Icon", select.transform, 0, 10, 80, 80);
            Label("Name", select.transform, 0, 90, "", "Skill_" + purchasable[i], 24);
            // The buy and equip groups share the spot below the icon.
            select.buyGroup = UI("BuyGroup", select.transform, 0, -50, 140, 40);
            select.priceLabel = Label("Price", select.buyGroup.transform, 0, 0, "", null, 28);
            select.equipGroup = UI("EquipGroup", select.transform, 0, -50, 140, 40);
            Img("Check", select.equipGroup.transform, 0, 0, 40, 40);
            // select is declared inside the loop, so each lambda captures its own tile.
            select.GetComponent<Button>().onClick.AddListener(() => skills.OnSkillSelected(select));
            skills.skillSelects[i] = select;
        }
        skills.descriptionLabel = Label("Description", t, 0, -300, "", null, 28);
        // The purchase, equip and unequip buttons share one spot at y -420 and all start inactive.
        // The purchase button's Image is kept as well.
        Button purchase = PlainButton("PurchaseButton", t, 0, -420, 240, 90, "Skill_Purchase", skills.OnPurchaseButtonPressed);
        skills.purchaseButton = Off(purchase.gameObject);
        skills.purchaseButtonGraphic = purchase.GetComponent<Image>();
        skills.equipButton = Off(PlainButton("EquipButton", t, 0, -420, 240, 90, "Skill_Equip", skills.OnEquipButtonPressed).gameObject);
        skills.unequipButton = Off(PlainButton("UnequipButton", t, 0, -420, 240, 90, "Skill_Unequip", skills.OnUnequipButtonPressed).gameObject);
        PlainButton("StoreButton", t, 200, -520, 200, 70, "Skill_Store", skills.OnStoreButtonPressed);
        skills.backBackground = Img("BackBackground", t, 0, 0, 640, 1136);
        skills.backBackground.enabled = false;
    }

    static void StoreMenu()
    {
        // The store screen has only its group, a title and the back button.
        GameObject menu = UI("StoreMenu", canvas, 0, 0, 640, 1136, typeof(CanvasGroup), typeof(UICanvasGroup), typeof(StoreMenuController));
        StoreMenuController store = menu.GetComponent<StoreMenuController>();
        store.storeMenuGroup = MakeGroup(menu, 0);
        Label("Title", menu.transform, 0, 450, "", "Store_Title", 60);
        store.backButton = MenuButton("BackButton", menu.transform, -250, 480, UGUIMenuButton.Size.S, "Setting_Back", store.OnBackButtonPressed);
    }

    /// <summary>Below the screen: a row that falls past the palette ends the round.</summary>
    static void BottomTrigger()
    {
        // At y -620 the 40-high trigger spans -640 to -600, just under the screen's bottom edge at
        // -568.
        BoxCollider bottom = Obj("BottomTrigger", null, new Vector3(0, -620, 0), typeof(BoxCollider), typeof(BottomTrigger)).GetComponent<BoxCollider>();
        bottom.isTrigger = true;
        // Its depth of 100 matches the tile row collider's.
        bottom.size = new Vector3(640, 40, 100);
    }

    static void Init()
    {
        // The Init screen gets a logo, the pig-nose image and the shared loading menu made in
        // Services.
        InitController init = UI("Init", canvas, 0, 0, 640, 1136, typeof(InitController)).GetComponent<InitController>();
        init.logo = Img("Logo", init.transform, 0, 100, 400, 400);
        init.pigNose = Img("PigNose", init.transform, 0, 60, 100, 60).rectTransform;
        init.loadingMenu = loadingMenu;
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Adds the given components when the object is created. SetParent with false keeps the local
    /// values, and the position is then set in the parent's space. With a null parent the object
    /// stays at the scene root.
    /// </summary>
    static GameObject Obj(string name, Transform parent, Vector3 localPosition, params Type[] types)
    {
        var go = new GameObject(name, types);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static T Root<T>(string name) where T : Component
    {
        // A parentless object carrying exactly one component, which is returned directly.
        return new GameObject(name, typeof(T)).GetComponent<T>();
    }

    static GameObject Off(GameObject go)
    {
        // Returns its argument, so creation, deactivation and assignment fit in one expression.
        go.SetActive(false);
        return go;
    }

    /// <summary>A prefab root, built outside the scene's hierarchy; EngineLoop.MakePrefab takes it
    /// out once its children are added.</summary>
    static GameObject Prefab(string name, params Type[] types)
    {
        return new GameObject(name, types);
    }

    static Sprite Art(string name)
    {
        // Art paths are "Art/" plus the object name. Resources.Load returns null when nothing is
        // found, and the renderer or image is still created.
        return Resources.Load<Sprite>("Art/" + name);
    }

    static AudioClip Clip(string name)
    {
        return Resources.Load<AudioClip>("Sound/" + name);
    }

    static SpriteRenderer Sprite(string name, Transform parent, Vector3 localPosition, params Type[] more)
    {
        // The SpriteRenderer comes first, then any extra components. The sprite is looked up by
        // the object's own name.
        GameObject go = Obj(name, parent, localPosition, new[] { typeof(SpriteRenderer) }.Concat(more).ToArray());
        SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
        renderer.sprite = Art(name);
        return renderer;
    }

    static SpriteRenderer[] Sprites(Transform parent, params string[] names)
    {
        return names.Select(name =>
        {
            SpriteRenderer renderer = Sprite(name, parent, Vector3.zero);
            // The renderers start disabled while their objects stay active.
            renderer.enabled = false;
            return renderer;
        }).ToArray();
    }

    static GameObject UI(string name, Transform parent, float x, float y, float width, float height, params Type[] types)
    {
        // Putting RectTransform in the component list gives the object a RectTransform instead of
        // a plain Transform, so the cast below holds.
        var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(types).ToArray());
        if (parent != null) go.transform.SetParent(parent, false);
        var rect = (RectTransform)go.transform;
        rect.anchoredPosition = new Vector2(x, y);
        // sizeDelta equals width and height while the anchors stay together, which is Unity's
        // default for a new RectTransform.
        rect.sizeDelta = new Vector2(width, height);
        return go;
    }

    static Image Img(string name, Transform parent, float x, float y, float width, float height)
    {
        Image image = UI(name, parent, x, y, width, height, typeof(Image)).GetComponent<Image>();
        image.sprite = Art(name);
        return image;
    }

    /// <summary>A text; with a key it is a UILocalizedLabel showing that key's translation.</summary>
    static Text Label(string name, Transform parent, float x, float y, string text, string key = null, int fontSize = 40)
    {
        // The width is always 400 and the height is the font size plus 20: the default 40 gives a
        // 400 by 60 box.
        Text label = UI(name, parent, x, y, 400, fontSize + 20, typeof(Text)).GetComponent<Text>();
        label.text = text;
        label.fontSize = fontSize;
        // Without a key the text stays as passed. With one, a UILocalizedLabel is added and given
        // the Text and the key.
        if (key != null)
        {
            UILocalizedLabel localized = label.gameObject.AddComponent<UILocalizedLabel>();
            localized.label = label;
            localized.key = key;
        }
        return label;
    }

    static UILabel FitLabel(string name, Transform parent, float x, float y, float width, string text)
    {
        // Fixed height of 60 and font size 40. The UILabel gets its own RectTransform and Text.
        UILabel label = UI(name, parent, x, y, width, 60, typeof(Text), typeof(UILabel)).GetComponent<UILabel>();
        label.rectTransform = (RectTransform)label.transform;
        label.label = label.GetComponent<Text>();
        label.label.fontSize = 40;
        label.label.text = text;
        return label;
    }

    static UICoinLabel CoinLabel(string name, Transform parent, float x, float y)
    {
        UICoinLabel coins = UI(name, parent, x, y, 160, 60, typeof(Text), typeof(UICoinLabel)).GetComponent<UICoinLabel>();
        coins.coinLabel = coins.GetComponent<Text>();
        coins.coinLabel.fontSize = 40;
        return coins;
    }

    static UICanvasGroup MakeGroup(GameObject go, float alpha)
    {
        // The object must already carry both UICanvasGroup and CanvasGroup. An alpha above 0 makes
        // the group interactable and raycast-blocking; every call here passes 0, so all groups
        // start hidden and inert.
        UICanvasGroup group = go.GetComponent<UICanvasGroup>();
        group.canvasGroup = go.GetComponent<CanvasGroup>();
        group.canvasGroup.alpha = alpha;
        group.canvasGroup.interactable = group.canvasGroup.blocksRaycasts = alpha > 0;
        // An empty array rather than null, until a builder assigns the group's buttons.
        group.menuButtons = new UGUIMenuButton[0];
        return group;
    }

    static UICanvasGroup Group(string name, Transform parent, float alpha)
    {
        // A full-screen group under the parent, with both components that MakeGroup needs.
        return MakeGroup(UI(name, parent, 0, 0, 640, 1136, typeof(CanvasGroup), typeof(UICanvasGroup)), alpha);
    }

    static CanvasGroup Hidden(CanvasGroup group)
    {
        group.alpha = 0;
        // The same hidden state MakeGroup sets, applied to a plain CanvasGroup.
        group.interactable = group.blocksRaycasts = false;
        return group;
    }

    static Button PlainButton(string name, Transform parent, float x, float y, float width, float height, string key, UnityAction onClick)
    {
        GameObject go = UI(name, parent, x, y, width, height, typeof(Image), typeof(Button));
        // The Image sprite is looked up by the button's name. A key, when given, adds a centred
        // localized label at font size 32.
        go.GetComponent<Image>().sprite = Art(name);
        if (key != null) Label("Label", go.transform, 0, 0, "", key, 32);
        Button button = go.GetComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static void OnPointer(EventTrigger trigger, EventTriggerType type, UnityAction action)
    {
        var entry = new EventTrigger.Entry { eventID = type };
        // The trigger's event data is dropped, since action takes no arguments.
        entry.callback.AddListener(data => action());
        trigger.triggers.Add(entry);
    }

    /// <summary>A UGUIMenuButton: canvas group, container with out-background, background and
    /// icon, press animation, pointer down/up entries and onClick to the handler and the button's
    /// own OnClick.</summary>
    static UGUIMenuButton MenuButton(string name, Transform parent, float x, float y, UGUIMenuButton.Size size, string key, UnityAction onClick)
    {
        // Play gives 240, S gives 100, L gives 200, and any other size, such as M or Pause, gives
        // 150.
        float side = size == UGUIMenuButton.Size.Play ? 240 : size == UGUIMenuButton.Size.S ? 100 : size == UGUIMenuButton.Size.L ? 200 : 150;
        GameObject go = UI(name, parent, x, y, side, side, typeof(CanvasGroup), typeof(Animation), typeof(EventTrigger), typeof(Button), typeof(UGUIMenuButton));
        UGUIMenuButton button = go.GetComponent<UGUIMenuButton>();
        button.canvasGroup = go.GetComponent<CanvasGroup>();
        button.size = size;
        button.container = UI("Container", go.transform, 0, 0, side, side).transform;
        // The outer background is 12 larger than the background, 6 per side, and the icon is half
        // the side. The label sits 30 below the bottom edge: at -105 for a 150 button.
        button.outBackground = Img("OutBackground", button.container, 0, 0, side + 12, side + 12);
        button.background = Img("Background", button.container, 0, 0, side, side);
        button.icon = Img("Icon", button.container, 0, 0, side / 2, side / 2);
        if (key != null) Label("Label", button.container, 0, -side / 2 - 30, "", key, 32);
        button.eventTrigger = go.GetComponent<EventTrigger>();
        // Pointer down and up reach the button's OnDown and OnUp through the EventTrigger.
        OnPointer(button.eventTrigger, EventTriggerType.PointerDown, button.OnDown);
        OnPointer(button.eventTrigger, EventTriggerType.PointerUp, button.OnUp);
        // onClick gets the handler first, then the button's own OnClick.
        go.GetComponent<Button>().onClick.AddListener(onClick);
        go.GetComponent<Button>().onClick.AddListener(button.OnClick);
        return button;
    }

    static UGUIActionButton ActionButton(string name, Transform parent, float x, float y, float width, float height, string key, UnityAction onClick)
    {
        GameObject go = UI(name, parent, x, y, width, height, typeof(Image), typeof(EventTrigger), typeof(Button), typeof(UGUIActionButton));
        UGUIActionButton button = go.GetComponent<UGUIActionButton>();
        // The container matches the button's size and holds one icon image. A keyed label sits 24
        // below the bottom edge at font size 28.
        button.container = UI("Container", go.transform, 0, 0, width, height).transform;
        Img("Icon", button.container, 0, 0, width, height);
        if (key != null) Label("Label", button.container, 0, -height / 2 - 24, "", key, 28);
        EventTrigger trigger = go.GetComponent<EventTrigger>();
        OnPointer(trigger, EventTriggerType.PointerDown, button.OnDown);
        OnPointer(trigger, EventTriggerType.PointerUp, button.OnUp);
        go.GetComponent<Button>().onClick.AddListener(onClick);
        go.GetComponent<Button>().onClick.AddListener(button.OnClick);
        return button;
    }

    static void Product(string name, Transform parent, float x, float y, IAPAssets.IAPProductType type, string key)
    {
        // A 440 by 120 button. The localized name sits 60 left of centre and the price label, 120
        // wide, sits 150 right; a click goes to the IAPButton's OnClick.
        GameObject go = UI(name, parent, x, y, 440, 120, typeof(Image), typeof(Button), typeof(IAPButton));
        IAPButton product = go.GetComponent<IAPButton>();
        product.iapProductType = type;
        Label("Label", go.transform, -60, 0, "", key, 32);
        product.priceLabel = FitLabel("Price", go.transform, 150, 0, 120, "");
        go.GetComponent<Button>().onClick.AddListener(product.OnClick);
    }

    static SkillMenuPreviewInfo PreviewInfo(int count)
    {
        // Each equipped skill gets 360 / count degrees.
        float slice = 360f / count;
        var info = new SkillMenuPreviewInfo { angles = new float[3], revertAngles = new float[3], anchorAngles = new float[3] };
        for (int i = 0; i < 3; i++)
        {
            // Slice i starts i slices back: count 3 gives 0, -120 and -240.
            info.angles[i] = -slice * i;
            // The index is capped at count: count 1 gives 0, -360, -360 and count 2 gives 0, -180,
            // -360.
            info.revertAngles[i] = -slice * Math.Min(i, count);
            // Every slot is half a slice back: -180, -90 or -60 for counts 1 to 3.
            info.anchorAngles[i] = -slice / 2;
        }
        return info;
    }
    #endregion
}
