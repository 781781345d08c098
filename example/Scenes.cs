using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes, as the engine would load them: each builder creates the objects and components that
/// the scene's scripts look up and wires their serialized fields. Sprites are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>Height of the lane a player runs in above row 0 of a section.</summary>
    public const float FirstLane = -2.85f;
    /// <summary>Where the player starts: just off the left edge, in the first lane.</summary>
    public static readonly Vector3 PlayerStart = new Vector3(-3.3f, FirstLane, 0);
    /// <summary>The row of every level section that holds the door.</summary>
    public const int DoorRow = 4;

    static readonly Sprite Blank = new Sprite("blank");

    /// <summary>Registers every scene; build indices follow Navigation.LEVEL, then Menu and
    /// Gameover, then the two scenes of the older level code.</summary>
    public static void Register()
    {
        EngineHost.RegisterScene("Gameplay", Gameplay);
        EngineHost.RegisterScene("Purchase", Purchase);
        EngineHost.RegisterScene("Stat", StatScene);
        EngineHost.RegisterScene("Language", Language);
        EngineHost.RegisterScene("More", More);
        EngineHost.RegisterScene("Menu", Menu);
        EngineHost.RegisterScene("Gameover", Menu);
        EngineHost.RegisterScene("Round", RoundScene);
        EngineHost.RegisterScene("Endless", Endless);
    }

    #region Helpers

    static GameObject New(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    static GameObject New(string name, GameObject parent, bool active = true)
    {
        return New(name, parent.transform, 0, 0, active);
    }

    static Text NewText(string name, GameObject parent, string text = "")
    {
        Text t = New(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image NewImage(string name, GameObject parent)
    {
        Image image = New(name, parent).AddComponent<Image>();
        image.sprite = Blank;
        return image;
    }

    static SpriteRenderer NewSprite(GameObject go, float width = 1, float height = 1)
    {
        SpriteRenderer r = go.AddComponent<SpriteRenderer>();
        r.sprite = width == 1 && height == 1 ? Blank : new Sprite("blank", width, height);
        return r;
    }

    static GameObject Piece(string name, Transform parent, float x, float y, float width, float height, string tag)
    {
        GameObject go = New(name, parent, x, y);
        go.transform.localScale = new Vector3(width, height, 1);
        go.tag = tag;
        NewSprite(go);
        go.AddComponent<BoxCollider2D>();
        return go;
    }

    static GameObject Round(string name, Transform parent, float x, float y, string tag)
    {
        GameObject go = New(name, parent, x, y);
        go.tag = tag;
        NewSprite(go);
        go.AddComponent<CircleCollider2D>().radius = 0.3f;
        return go;
    }

    /// <summary>Sets a field, private [SerializeField] ones included.</summary>
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    #endregion

    #region Shared parts

    /// <summary>The services kept across scenes: a duplicate is destroyed by Localize on waking.</summary>
    static void Services()
    {
        GameObject root = New("Services");
        root.AddComponent<Localize>();
        root.AddComponent<JSONService>();
        root.AddComponent<Stat>();
        root.AddComponent<AdScheme>();
        root.AddComponent<SocialService>();
        SoundManager sound = root.AddComponent<SoundManager>();
        foreach (FieldInfo field in typeof(SoundManager).GetFields())
        {
            if (field.FieldType == typeof(AudioSource))
            {
                field.SetValue(sound, New(field.Name, root).AddComponent<AudioSource>());
            }
        }
        sound.soundOnSprite = Blank;
        sound.soundOffSprite = Blank;
        Popups(root);
    }

    static void Popups(GameObject root)
    {
        GameObject go = New("Notification", root);
        Notification n = go.AddComponent<Notification>();
        n.canvas = New("PopUpCanvas", go);
        n.NotificationPanel = NewImage("NotificationPanel", n.canvas);
        n.UIParentPopUp = New("PopUp", n.canvas);
        n.UIPopUpTitle = NewText("PopUpTitle", n.UIParentPopUp);
        n.UIPopUpDescription = NewText("PopUpDescription", n.UIParentPopUp);
        n.UIRateImage = New("RateImage", n.UIParentPopUp);
        n.UIRevivalImage = New("RevivalImage", n.UIParentPopUp);
        n.UISuccessImage = New("SuccessImage", n.UIParentPopUp);
        n.UIErrorImage = New("ErrorImage", n.UIParentPopUp);
        n.UIPAUSEImage = New("PauseImage", n.UIParentPopUp);
        n.UIFacebook = New("FacebookImage", n.UIParentPopUp);
        string[] buttons = { "Confirm", "Decline", "Acknowledge" };
        n.buttons = new GameObject[3];
        n.buttonTexts = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            n.buttons[i] = New(buttons[i] + "Button", n.UIParentPopUp);
            n.buttonTexts[i] = NewText(buttons[i] + "Text", n.buttons[i]);
        }
        n.UIParentProgressBar = New("ProgressBar", n.canvas, false);
        n.UIProgressBarLoading = New("ProgressBarLoading", n.UIParentProgressBar);
        n.UIProgressBarLoading.AddComponent<Loading>();
        n.UIProgressBarLoadingText = NewText("ProgressBarText", n.UIParentProgressBar);
        n.UIProgressBarPanel = NewImage("ProgressBarPanel", n.UIParentProgressBar);
    }

    static void Navigation()
    {
        GameObject go = New("Navigation");
        go.AddComponent<Navigation>().loadingPanel = NewImage("LoadingPanel", go);
    }

    /// <summary>The shop's characters, char0 to char3, each with its colours.</summary>
    static GameObject CharacterPanel()
    {
        GameObject panel = New("CharacterPanel");
        panel.AddComponent<Animation>();
        panel.AddComponent<ShakeAnim>();
        panel.AddComponent<PurchasePage>();
        var selected = new Sprite("selected");
        var deselected = new Sprite("deselected");
        for (int i = 0; i < 4; i++)
        {
            GameObject c = New("char" + i, panel);
            PlayerInfo p = c.AddComponent<PlayerInfo>();
            p.selectedSprite = selected;
            p.deslectedSprite = deselected;
            p.bg = NewImage("Background", c);
            p.playerParticle = New("Particle", c);
            p.playerDestroyParticle = New("DestroyParticle", c);
            p.playerMainSprite = NewSprite(New("MainSprite", c));
            p.itemImage = New("ItemImage", c);
            p.itemImage.AddComponent<Image>().sprite = new Sprite("char" + i);
            p.price = NewText("Price", c, IStore.CHARACTER_PRICE.ToString()).gameObject;
            p.lockedItemImage = New("Lock", c);
            p.bgColor = new Color(0.1f * i, 0.2f, 0.3f, 0.5f);
            p.levelColor = new Color(0.9f, 0.1f * i, 0.4f, 0.5f);
            p.barColor = new Color(0.5f, 0.5f, 0.1f * i, 0.5f);
        }
        return panel;
    }

    #endregion

    #region Menu

    /// <summary>The menu, and the Gameover screen that is the same menu after a run.</summary>
    static void Menu()
    {
        Services();
        Navigation();
        GameObject characters = CharacterPanel();
        PlayerPurchaseManager purchases = New("PlayerPurchaseManager").AddComponent<PlayerPurchaseManager>();
        purchases.playerCharacterHolder = New("PlayerCharacterHolder", purchases.gameObject);
        purchases.purchasableItems = new GameObject[characters.transform.childCount];
        for (int i = 0; i < purchases.purchasableItems.Length; i++)
        {
            purchases.purchasableItems[i] = characters.transform.GetChild(i).gameObject;
        }

        GameObject incentive = New("IncentiveService");
        BonusCurrency bonus = New("BonusCurrency").AddComponent<BonusCurrency>();
        bonus.watchAdButton = New("WatchAdButton", incentive, false);
        bonus.successButton = New("SuccessButton", incentive, false);
        bonus.successButton80 = New("SuccessButton80", incentive, false);
        bonus.freeButton = New("FreeButton", incentive, false);
        bonus.successParticle = New("SuccessParticle", incentive).AddComponent<ParticleSystem>();
        bonus.successParticle80 = New("SuccessParticle80", incentive).AddComponent<ParticleSystem>();
        bonus.fbOption = New("FBOption", null, -400, 0).transform;
        bonus.likeButton = SocialButton("LikeButton", bonus.fbOption);
        bonus.shareButton = SocialButton("ShareButton", bonus.fbOption);
        bonus.inviteButton = SocialButton("InviteButton", bonus.fbOption);
        bonus.settingsOption = New("SettingsOption", null, 200, 0).transform;
        bonus.music = New("Music", bonus.settingsOption.gameObject);
        PauseButtons musicButtons = bonus.music.AddComponent<PauseButtons>();
        musicButtons.soundOnButton = New("SoundOn", bonus.music);
        musicButtons.soundOffButton = New("SoundOff", bonus.music);
        bonus.language = New("LanguageButton", bonus.settingsOption.gameObject);
        bonus.unlockCharacterButton = New("UnlockCharacterButton", null, 0, 0, false);
        bonus.characterUnlockSuccess = New("CharacterUnlockSuccess", null, 0, 0, false);
        bonus.characterImage = NewImage("CharacterImage", bonus.characterUnlockSuccess);
        bonus.characterUnclockSuccesParticle = New("UnlockParticle", bonus.characterUnlockSuccess).AddComponent<ParticleSystem>();

        New("FPSHandler").AddComponent<FPSHandler>();
        Manage manage = New("Manage").AddComponent<Manage>();
        manage.statusLayer = New("StatusLayer");
        manage.levelLayer = New("LevelLayer");
        manage.ball = New("Ball");
        manage.bar1 = New("Bar1", null, 0, 300);
        manage.bar2 = New("Bar2", null, 0, -300);
        manage.playButton = New("PlayButton");
        manage.playButton.AddComponent<Buttons>();
        manage.highscoreBadge = New("HighscoreBadge");
        manage.incentiveService = incentive;
        manage.characterPanel = characters;
        manage.bgs = new[] { Blank };
        manage.background = NewSprite(New("Background"));
        Set(manage, "_pause", New("PausePanel", null, 0, 0, false));
        Set(manage, "scoreText", NewText("Score", manage.statusLayer));
        Set(manage, "highscoreText", NewText("HighScore", manage.statusLayer));
        Set(manage, "cherryScoreText", NewText("CherryScore", manage.statusLayer));
        New("Title", null, 0, 500).AddComponent<MoveOutAnim>().moveLeft = true;
        New("BottomBar", null, 0, -500).AddComponent<MoveOutAnim>();
    }

    static GameObject SocialButton(string name, Transform parent)
    {
        GameObject button = New(name, parent.gameObject);
        NewImage("Image", button);
        return button;
    }

    #endregion

    #region Gameplay

    /// <summary>The game: player, camera, the two endless sections and the two tutorial sections,
    /// the extra gap block, score, pause panel and spike pool.</summary>
    static void Gameplay()
    {
        PlayerController controller = Stage();

        PlayerTrail trail = New("PlayerTrail").AddComponent<PlayerTrail>();
        trail.trailPrefab = New("TrailPart", null, 0, 0, false);
        NewSprite(trail.trailPrefab);
        trail.player = controller.gameObject;

        GameObject spike = New("Spike", null, 0, 0, false);
        spike.transform.localScale = new Vector3(0.1f, 0.1f, 1);
        NewSprite(spike);
        New("SpikePooler").AddComponent<SpikePooler>().spike = spike;

        InfinteLevelManagerV2 levels = New("LevelManager").AddComponent<InfinteLevelManagerV2>();
        Transform level1 = Section("LevelBlock1", 0, spike, 8, DoorRow).transform;
        Transform level2 = Section("LevelBlock2", 16, spike, 8, DoorRow).transform;
        levels.levelBlocks = new[] { level1, level2 };
        levels.player = controller;
        Set(levels, "levelBlock1", level1);
        Set(levels, "levelBlock2", level2);
        Set(levels, "tutoBlock1", Tutorial("TutoBlock1", 0, spike, new[] { 0f, -1f, 1f, -1.3f, 0.6f, -0.4f, 1.3f, -0.8f }).transform);
        Set(levels, "tutoBlock2", Tutorial("TutoBlock2", 16, spike, new[] { 0.9f, -1f, 0.2f, 1.2f, -1.2f, 0.4f, -0.6f, 1f }).transform);
        Set(levels, "tempBlock", TempBlock(spike));
        Set(levels, "enableRandomLevel", true);
        Status();
    }

    /// <summary>The start of each play scene: the services, the camera following the player, and
    /// the player with its explosion, which hides itself once it has played.</summary>
    static PlayerController Stage()
    {
        Services();
        Navigation();
        GameObject cameraParent = New("CameraParent");
        GameObject camera = New("Main Camera", cameraParent);
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        GameObject player = New("Player", null, PlayerStart.x, PlayerStart.y);
        NewSprite(New("Sprite", player), 0.6f, 0.6f);
        PlayerController controller = player.AddComponent<PlayerController>();
        player.AddComponent<Rigidbody2D>().isKinematic = true;
        player.AddComponent<CircleCollider2D>().radius = 0.3f;
        NewSprite(player, 0.6f, 0.6f);
        controller.trail = player.AddComponent<TrailRenderer>();
        controller.sprite = player.transform.GetChild(0).GetComponent<SpriteRenderer>();
        controller.snakeSprite = controller.sprite;
        controller.explosionParticle = New("Explosion", null, 0, 0, false);
        controller.explosionParticle.AddComponent<ParticleSystem>().duration = 1;
        controller.explosionParticle.AddComponent<PSAutoDisable>();
        controller.cameraParent = cameraParent;
        camera.AddComponent<CameraFollow>().player = player.transform;
        return controller;
    }

    /// <summary>The end of each play scene: Manage with its pause panel, the score and the
    /// tutorial hints.</summary>
    static void Status()
    {
        Manage manage = New("Manage").AddComponent<Manage>();
        manage.statusLayer = New("StatusLayer");
        manage.bgs = new[] { Blank, new Sprite("background2"), new Sprite("background3") };
        manage.background = NewSprite(New("Background"));
        GameObject pause = New("PausePanel", null, 0, 0, false);
        Set(manage, "_pause", pause);
        PauseButtons pauseButtons = pause.AddComponent<PauseButtons>();
        pauseButtons.soundOnButton = New("SoundOn", pause);
        pauseButtons.soundOffButton = New("SoundOff", pause);

        ScoreManager score = New("ScoreManager").AddComponent<ScoreManager>();
        score.UIGamePlayScore = NewText("Score", manage.statusLayer, "0");
        score.UIRubyScore = NewText("CherryScore", manage.statusLayer, "0");
        score.UIGameOverScore = NewText("GameOverScore", manage.statusLayer);
        score.UIGameOverHighScore = NewText("GameOverHighScore", manage.statusLayer);
        score.tapAnim = NewImage("TapHint", manage.statusLayer);
        score.tutorial = NewText("TutorialText", manage.statusLayer, Messages.tutorial);
        score.okButton = New("OK", manage.statusLayer);
        Tutorial tutorial = New("Tutorial").AddComponent<Tutorial>();
        tutorial.text = score.tutorial.gameObject;
        tutorial.ok = score.okButton;
    }

    /// <summary>
    /// A section of rows 2 apart, each a SingleBlock with its Platform (two halves of two edge
    /// pieces, a fist and two shadows, then the TutoCollide hint), its SideBlocks walls in the lane
    /// above and its side Box; with a cherry, a door and three teleporters with their exits.
    /// </summary>
    public static LevelBlock Section(string name, float y, GameObject spike, int rows, int doorRow)
    {
        GameObject go = New(name, null, 0, y);
        LevelBlock block = go.AddComponent<LevelBlock>();
        block.singleBlocks = new SingleBlock[rows];
        for (int i = 0; i < rows; i++)
        {
            block.singleBlocks[i] = Row(go.transform, i, spike);
            block.singleBlocks[i].isDoor = i == doorRow;
        }
        block.doorColor = new Color(1, 0.8f, 0.2f, 1);
        block.smashParticle = New("Smash", go).AddComponent<ParticleSystem>();
        block.entry1 = Teleporter(go.transform, 1, 2, 100, -2, 100);
        block.entry2 = Teleporter(go.transform, 2, 2, 100, -2, 100);
        block.cherry = Round("Cherry", go.transform, 1.5f, -0.85f, "Cherry").transform;
        block.door = Round("Door", go.transform, 10, -0.85f, "Door").transform;
        if (rows < 8)
        {
            return block;
        }
        block.entry3 = Teleporter(go.transform, 3, 2, 100, -2, 100);
        return block;
    }

    static Transform Teleporter(Transform section, int number, float x, float y, float exitX, float exitY)
    {
        GameObject entry = Round("Entry" + number, section, x, y, "Teleporter");
        entry.AddComponent<Teleporter>().exit = Round("Exit" + number, section, exitX, exitY, "Exit");
        return entry.transform;
    }

    /// <summary>
    /// The block put in the extra 4-unit gap: a gap in its first row, its second row closed, and a
    /// teleporter at each edge of its first lane to the same edge one lane up, so the player turns
    /// back, as the section above it is mirrored the other way. Its cherry stands off screen,
    /// beside its door.
    /// </summary>
    static LevelBlock TempBlock(GameObject spike)
    {
        LevelBlock temp = Section("TempBlock", -100, spike, 2, -1);
        temp.cherry.localPosition = temp.door.localPosition;
        temp.singleBlocks[0].transform.Find("Platform").localPosition = new Vector3(-0.8f, 0, 0);
        Transform closed = temp.singleBlocks[1].transform.Find("Platform");
        closed.GetChild(0).localPosition = Vector3.zero;
        closed.GetChild(1).localPosition = Vector3.zero;
        temp.singleBlocks[1].isClosed = true;
        temp.entry1.localPosition = new Vector3(2, FirstLane, 0);
        temp.entry1.GetComponent<Teleporter>().exit.transform.localPosition = new Vector3(2, FirstLane + 2, 0);
        temp.entry2.localPosition = new Vector3(-2, FirstLane, 0);
        temp.entry2.GetComponent<Teleporter>().exit.transform.localPosition = new Vector3(-2, FirstLane + 2, 0);
        return temp;
    }

    static SingleBlock Row(Transform section, int index, GameObject spike)
    {
        GameObject row = New("Row" + index, section, 0, -3.85f + 2 * index);
        SingleBlock block = row.AddComponent<SingleBlock>();
        Platform platform = NewPlatform(row.transform, 0, spike);

        GameObject sides = New("SideBlocks", row.transform, 0, 1);
        SideBlocks walls = sides.AddComponent<SideBlocks>();
        walls.left = Piece("LeftWall", sides.transform, -2.8f, 0, 0.3f, 0.363f, "DoNotCollide").transform;
        walls.right = Piece("RightWall", sides.transform, 2.8f, 0, 0.3f, 0.363f, "DoNotCollide").transform;
        walls.left.GetComponent<BoxCollider2D>().size = new Vector2(1, 5);
        walls.right.GetComponent<BoxCollider2D>().size = new Vector2(1, 5);

        GameObject box = New("Box", row);
        NewSprite(New("BoxLeft", box));
        NewSprite(New("BoxRight", box));

        block.platform = platform;
        block.sideBlocks = walls;
        Set(block, "canWrap", true);
        return block;
    }

    /// <summary>A platform with a gap of 2: its two halves, then the TutoCollide hint below the
    /// gap (inactive).</summary>
    public static Platform NewPlatform(Transform parent, float y, GameObject spike)
    {
        GameObject go = New("Platform", parent, 0, y);
        Platform platform = go.AddComponent<Platform>();
        platform.left = Half("Left", go.transform, -1);
        platform.right = Half("Right", go.transform, 1);
        Piece("TutoCollide", go.transform, 0, -1, 0.2f, 0.6f, "TutoCollide").SetActive(false);
        platform.spike = spike;
        return platform;
    }

    /// <summary>A platform half at the gap's edge: edge pieces outward from it, a fist piece
    /// inward, and a shadow for each edge piece.</summary>
    static Transform Half(string name, Transform platform, int side)
    {
        Transform half = New(name, platform, side, 0).transform;
        GameObject edge = Piece("Edge", half, side * 0.5f, 0, 1, 0.3f, "LevelBlocks");
        GameObject outer = Piece("OuterEdge", half, side * 3, 0, 4, 0.3f, "LevelBlocks");
        GameObject fist = Piece("Fist", half, -side * 0.2f, 0, 0.4f, 0.3f, "LevelBlocks");
        fist.SetActive(false);
        foreach (GameObject piece in new[] { edge, outer })
        {
            GameObject shadow = New("Shadow", half, piece.transform.localPosition.x, -0.2f);
            shadow.transform.localScale = new Vector3(piece.transform.localScale.x, 0.1f, 1);
            NewSprite(shadow).color = new Color(0, 0, 0, 1);
            piece.AddComponent<AttachSpike>().black = shadow.transform;
        }
        return half;
    }

    /// <summary>A tutorial section laid out by hand: a gap in every row at the given x, a hint
    /// below each gap, every lane wrapping, no door (it stands off screen).</summary>
    static Transform Tutorial(string name, float y, GameObject spike, float[] gaps)
    {
        LevelBlock block = Section(name, y, spike, 8, -1);
        for (int i = 0; i < gaps.Length; i++)
        {
            Transform platform = block.singleBlocks[i].transform.Find("Platform");
            platform.localPosition = new Vector3(gaps[i], 0, 0);
            platform.GetChild(2).gameObject.SetActive(true);
        }
        block.cherry.localPosition = new Vector3(-1.5f, 3.15f, 0);
        return block.transform;
    }

    #endregion

    #region Other scenes

    static void Purchase()
    {
        Services();
        Navigation();
        CharacterPanel();
    }

    static void StatScene()
    {
        Services();
        Navigation();
        GameObject page = New("StatPage");
        StatPage stats = page.AddComponent<StatPage>();
        stats.UIBestScore = NewText("BestScore", page);
        stats.UIGamePlayed = NewText("GamePlayed", page);
        stats.UITotalScore = NewText("TotalScore", page);
        stats.UIAvg = NewText("Average", page);
        stats.UITimeSpent = NewText("TimeSpent", page);
    }

    /// <summary>Texts named by their Messages key, translated on Start.</summary>
    static void Language()
    {
        Services();
        Navigation();
        GameObject page = New("LanguagePage");
        foreach (string key in new[] { "language", "stats", "more_games", "settings", "best", "rate" })
        {
            NewText(key, page, (string)typeof(Messages).GetField(key).GetValue(null)).gameObject.AddComponent<UILocalization>();
        }
    }

    static void More()
    {
        Services();
        Navigation();
        MoreGames more = New("MoreGames").AddComponent<MoreGames>();
        more.parent = New("Games");
        more.cell = New("GameCell", null, 0, 0, false);
        more.cell.AddComponent<GamesCell>().image = more.cell.AddComponent<RawImage>();
    }

    #endregion

    #region Older level code

    /// <summary>
    /// The round of the older LevelManager: eight platforms (row 0 is never laid out), a place
    /// for the player in each row, two borders of eight wall segments, a door and a cherry, all
    /// under one root. The rows start 2.1 apart, so the layout sets them 1.5 apart, with room for
    /// the player between them. Beside it the snake (a head and the part behind it) and the touch
    /// axes (a vertical rectangle on the left half of the screen, a horizontal one on the right),
    /// which no scene of the game holds.
    /// </summary>
    static void RoundScene()
    {
        PlayerController controller = Stage();
        GameObject root = New("Round");
        LevelManager round = New("LevelManager").AddComponent<LevelManager>();
        round.player = controller.gameObject;
        round.levelBlocksRoot1 = New("Rows", root).transform;
        round.levelBlocks1 = new Transform[8];
        for (int i = 0; i < 8; i++)
        {
            round.levelBlocks1[i] = NewPlatform(round.levelBlocksRoot1, 2.1f * i - 6.6f, null).transform;
            round.levelBlocks1[i].name = "Row" + i;
        }
        round.positions = Column("Positions", root.transform, 0, false);
        round.levelBlocksRoot2 = New("Walls", root).transform;
        round.leftBorder = Column("LeftBorder", round.levelBlocksRoot2, -2, true)[0].parent;
        round.rightBorder = Column("RightBorder", round.levelBlocksRoot2, 2, true)[0].parent;
        round.door = Round("Door", root.transform, 0, 0, "Door").transform;
        round.cherry = Round("Cherry", root.transform, 0, 0, "Cherry");

        GameObject head = New("SnakeHead"), body = New("SnakeBody", null, -0.1f, 0);
        SnakePart main = head.AddComponent<SnakePart>();
        main.isMain = true;
        main.prevPart = body;
        main.nextPart = body;
        body.AddComponent<SnakePart>().prevPart = head;

        InputSystem input = New("InputSystem").AddComponent<InputSystem>();
        input.axisVert = new[] { new Rect(0, 0, 360, 1280) };
        input.axisHor = new[] { new Rect(360, 0, 360, 1280) };
        Status();
    }

    /// <summary>Eight children of a new object at x, with a wall sprite each when asked.</summary>
    static Transform[] Column(string name, Transform parent, float x, bool walls)
    {
        Transform column = New(name, parent, x, 0).transform;
        var children = new Transform[8];
        for (int i = 0; i < 8; i++)
        {
            children[i] = New(name + i, column).transform;
            if (walls)
            {
                NewSprite(children[i].gameObject);
            }
        }
        return children;
    }

    /// <summary>
    /// The first endless code: InfiniteLevelManager on the camera, so that its own height is the
    /// camera's, with two sections of six rows that it lays out from LevelData, and the background
    /// and bars it colours. The second section stands right above the first one's six rows, and a
    /// section's door row is its first, the row the manager closes while the door below is still
    /// there. The sections come first, so they keep their start heights before the manager resets
    /// them there.
    /// </summary>
    static void Endless()
    {
        LevelBlock one = Section("LevelBlock1", 0, null, 6, 0), two = Section("LevelBlock2", 12, null, 6, 0);
        PlayerController controller = Stage();
        InfiniteLevelManager levels = controller.cameraParent.transform.GetChild(0).gameObject.AddComponent<InfiniteLevelManager>();
        Set(levels, "levelBlock1", one.transform);
        Set(levels, "levelBlock2", two.transform);
        Set(levels, "player", controller);
        levels.bg = NewSprite(New("Bg"));
        levels.topbar = New("TopBar").AddComponent<Image>();
        levels.bottombar = New("BottomBar").AddComponent<Image>();
        levels.tutoObject = New("TutoObject", null, 0, 0, false);
        NewSprite(levels.tutoObject);
        Status();
    }

    #endregion
}
