/*
 * Builds every scene in code: Register gives Host one builder per scene index, with 0 the menu, 1
 * to 3 the worlds, and 4 the export scene, which reuses world 0. Each builder starts with Common
 * for Settings and music. It then creates a canvas and one manager object that holds many
 * components together. Next it fills the fields those scripts read and wires button listeners
 * through the New, Ui, Label, Img, Btn, Panel and Trigger helpers. Level data is read from JSON
 * once and kept in a static cache shared by every world load, and the one static Mixer is shared
 * by all scenes. Register also hooks ShowBricks into the device's text screen so that bricks are
 * listed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Utility;

/// <summary>
/// The scenes, built in code as the engine would load them: every object the scripts look up, with
/// its inspector values and button wiring.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Indexed by world number 0 to 2; the menu's loader gets this same array.
    /// </summary>
    static readonly string[] WorldNames = { "Bamboo Grove", "Lotus Pond", "Stone Garden" };
    /// <summary>
    /// Static, so every scene build points its snapshots and the settings sliders at this one
    /// instance.
    /// </summary>
    static readonly AudioMixer Mixer = new AudioMixer { name = "Master" };
    /// <summary>
    /// Null until the first world scene calls LevelAssets, then reused by every later world load.
    /// </summary>
    static World[] levelAssets;
    /// <summary>
    /// Guards the OnShow subscription, so calling Register again does not add ShowBricks a second
    /// time and print every brick twice.
    /// </summary>
    static bool registered;

    public static void Register()
    {
        Host.RegisterScene(0, "Menu", Menu);
        for (int i = 1; i <= 3; i++)
        {
            // A fresh copy per pass is needed because all lambdas share the one loop variable i,
            // which ends at 4; without it all three worlds would build World(4).
            int index = i;
            Host.RegisterScene(index, "World" + index, () => World(index));
        }
        // World maps index 4 to world 0, so this scene is the first world built again under
        // another name.
        Host.RegisterScene(4, "ScreenShooot", () => World(4));
        if (!registered)
            Device.OnShow += ShowBricks;
        registered = true;
    }

    /// <summary>
    /// The live bricks, each with its type, the screen point of its top where the camera sees it
    /// best, and its colour.
    /// </summary>
    static void ShowBricks(List<string> lines)
    {
        // Only objects tagged brick are listed; those with no Brick component, dead ones, or any
        // when there is no main camera are skipped.
        foreach (GameObject go in GameObject.FindGameObjectsWithTag("brick"))
        {
            Brick b = go.GetComponent<Brick>();
            if (b == null || b.isDead || Camera.main == null)
                continue;
            BoxCollider box = go.GetComponent<BoxCollider>();
            // The local point is the collider centre raised by half its height to the top face and
            // moved forward by 0.3 of its depth. With World's collider (centre 0.5, 0.2, -0.68;
            // size 0.96, 0.4, 1.3), that gives (0.5, 0.4, -0.29), which is then taken to world
            // space and on to screen pixels.
            Vector3 p = Camera.main.WorldToScreenPoint(go.transform.TransformPoint(box.center + new Vector3(0, box.size.y / 2, box.size.z * 0.3f)));
            // Screen coordinates are rounded to whole pixels; the colour comes from the first
            // material only.
            lines.Add(string.Format("brick {0} type {1} at {2:0} {3:0} colour {4}", b.ID, b.Type, p.x, p.y, go.GetComponent<MeshRenderer>().materials[0].color));
        }
    }

    // ---- building blocks ----

    static GameObject New(string name, UnityEngine.Object parent, params Type[] types)
    {
        // All components are added at creation, in the order given.
        var go = new GameObject(name, types);
        if (parent != null)
            go.transform.SetParent(parent is GameObject ? ((GameObject)parent).transform : ((Component)parent).transform, false);
        return go;
    }

    static GameObject Ui(string name, UnityEngine.Object parent, params Type[] types)
    {
        // Every UI object gets a RectTransform, which Menu and World rely on when they cast
        // transforms to RectTransform.
        return New(name, parent, types.Concat(new[] { typeof(RectTransform) }).ToArray());
    }

    static Text Label(string name, UnityEngine.Object parent, string text = "")
    {
        Text t = Ui(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(string name, UnityEngine.Object parent, string sprite = null)
    {
        Image i = Ui(name, parent, typeof(Image)).GetComponent<Image>();
        // With no sprite name the image stays blank, and Device.Show then lists it only if its
        // fill or colour differs from the default.
        i.sprite = sprite == null ? null : Sprite(sprite);
        return i;
    }

    static Button Btn(string name, UnityEngine.Object parent, params UnityAction[] calls)
    {
        // The Button sits with an Image on the same object; World's LevelButton later takes that
        // Image as its back image.
        Button b = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        // Listeners run in the order given, so a button such as Next hides the dialog before it
        // starts the next level.
        foreach (UnityAction call in calls)
            b.onClick.AddListener(call);
        return b;
    }

    static T Panel<T>(string name, UnityEngine.Object parent, string openState) where T : Component
    {
        GameObject go = Ui(name, parent, typeof(CanvasGroup), typeof(Animator), typeof(T));
        // The isOpen bool switches between the open state and the same name with Show replaced by
        // Hide, for example DialogShow and DialogHide. While isOpen is false, Device.Visible hides
        // everything under the panel.
        go.GetComponent<Animator>().AddBoolState("isOpen", openState, openState.Replace("Show", "Hide"));
        return go.GetComponent<T>();
    }

    /// <summary>
    /// The info dialog; its button closes it before the message's own listeners run.
    /// </summary>
    static DialogMenu Info(UnityEngine.Object canvas, UnityAction close)
    {
        DialogMenu info = Panel<DialogMenu>("InfoDialog", canvas, "DialogShow");
        InfoPanel panel = info.gameObject.AddComponent<InfoPanel>();
        // One icon, shown in the InfoIcon image created below.
        panel.icons = new[] { Sprite("InfoIcon") };
        panel.imageHolder = Img("InfoIcon", info);
        panel.infoText = Label("InfoText", info);
        panel.button = Btn("InfoButton", info, close);
        return info;
    }

    static Animator Trigger(Component on, string trigger, string state, params StateMachineBehaviour[] behaviours)
    {
        // An existing Animator is reused, so a panel keeps its isOpen state and gains the trigger
        // as well.
        Animator a = on.GetComponent<Animator>() ?? on.gameObject.AddComponent<Animator>();
        a.AddTriggerState(trigger, state, 1, behaviours);
        return a;
    }

    static Sprite Sprite(string name) { return new Sprite { name = name }; }

    /// <summary>
    /// Three sprites named name1 to name3, for example Locked1, Locked2 and Locked3.
    /// </summary>
    static Sprite[] Sprites(string name) { return Enumerable.Range(1, 3).Select(i => Sprite(name + i)).ToArray(); }

    static AudioClip Clip(string name) { return new AudioClip(name); }

    /// <summary>
    /// Sets a private field that the inspector would fill.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        // The field name must match exactly, public or not; for a name that does not exist,
        // GetField gives null and SetValue then throws a NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static void SignIn(PlayGames play)
    {
        // The menu and world scenes give PlayGames these same ID lists.
        play.A_string = new[] { "achievement_world1_started", "achievement_world3_started", "achievement_world2_started", "achievement_eagle_eye" };
        play.StepA_string = new[] { "achievement_world1_perfect", "achievement_world2_perfect", "achievement_world3_perfect" };
        play.S_string = new[] { "leaderboard_world1", "leaderboard_world2", "leaderboard_world3" };
    }

    /// <summary>
    /// Settings and the music are in every scene; the copies keep one instance across loads
    /// themselves. A world scene's Settings names its own world, so that it can be started alone.
    /// </summary>
    static void Common(int world)
    {
        // The menu passes -1 and a world its number from 0 to 2.
        New("Settings", null, typeof(Settings)).GetComponent<Settings>().SelectedWorld = world;
        MusicScript music = New("Music", null, typeof(MusicScript)).GetComponent<MusicScript>();
        music.musicSource = New("MusicSource", music, typeof(AudioSource)).GetComponent<AudioSource>();
        music.backgroundSource = New("AmbienceSource", music, typeof(AudioSource)).GetComponent<AudioSource>();
        music.waterSource = New("WaterSource", music, typeof(AudioSource)).GetComponent<AudioSource>();
        music.waterSource.clip = Clip("Water");
        // Four music clips with the menu's first, so world w's music sits at w + 1, while ambience
        // has one clip per world at w.
        music.musicClip = new[] { Clip("MenuMusic"), Clip("World1Music"), Clip("World2Music"), Clip("World3Music") };
        music.backgroundClip = new[] { Clip("World1Ambience"), Clip("World2Ambience"), Clip("World3Ambience") };
        // All three snapshots belong to the shared static Mixer.
        music.mainSnapshotPause = new AudioMixerSnapshot { name = "Paused", audioMixer = Mixer };
        music.mainSnapshotNormal = new AudioMixerSnapshot { name = "Normal", audioMixer = Mixer };
        music.mainAmbientSnapshot = new AudioMixerSnapshot { name = "Ambient", audioMixer = Mixer };
    }

    /// <summary>
    /// levels/&lt;world&gt;/0&lt;index&gt;.json, read once into level assets, from the folder
    /// nearest above the program.
    /// </summary>
    static World[] LevelAssets()
    {
        // The files are read only once per run, and later world loads get the same objects.
        if (levelAssets != null)
            return levelAssets;
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        // This climbs from the program's folder towards the root until one holds levels. TrimEnd
        // makes GetDirectoryName drop the last folder and not just a trailing separator. If no
        // ancestor has a levels folder, the climb reaches the root and an exception ends it.
        while (!Directory.Exists(Path.Combine(dir, "levels")))
            dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
        // This makes three worlds of twenty levels, with folders 0 to 2.
        levelAssets = Enumerable.Range(0, 3).Select(w => new World
        {
            Levels = Enumerable.Range(0, 20).Select(i =>
            {
                LevelInfo info = ScriptableObject.CreateInstance<LevelInfo>();
                // The file name is "0" followed by the index, so level 3 of world 1 is
                // levels/1/03.json and level 12 is levels/1/012.json. The JSON fields overwrite
                // those of a new LevelInfo.
                JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(dir, "levels", w.ToString(), "0" + i + ".json")), info);
                return info;
            }).ToArray()
        }).ToArray();
        return levelAssets;
    }

    // ---- scene 0: the menu ----

    static void Menu()
    {
        Common(-1);
        GameObject canvas = Ui("Canvas", null, typeof(Canvas), typeof(MenuManager));
        // The loader, stats, sign-in and bank components share one object.
        GameObject host = New("GameLoader", null, typeof(LevelsStats), typeof(PlayGames), typeof(Bank), typeof(GameLoader));
        GameLoader loader = host.GetComponent<GameLoader>();
        SignIn(host.GetComponent<PlayGames>());
        host.GetComponent<Bank>().LotteryRange = 4;
        loader.ShowDranefenLogo = true;
        loader.WorldName = WorldNames;

        MainMenu main = Panel<MainMenu>("MainMenu", canvas.transform, "MainMenuShow");
        MainMenu worlds = Panel<MainMenu>("WorldMenu", canvas.transform, "MainMenuShow");
        MainMenu logo = Panel<MainMenu>("LogoMenu", canvas.transform, "MainMenuShow");
        Img("Logo", logo, "StudioLogo");
        // Slots 0, 1 and 3 hold the main, world and logo menus; slot 2 is left null.
        loader.Menus = new[] { main, worlds, null, logo };

        Btn("Play", main, () => loader.ShowMenu(worlds));
        Btn("Leaderboard", main, loader.ShowLeaderboard);
        Btn("Website", main, loader.OpenWWW);
        Btn("Quit", main, loader.Quit);
        Btn("Lottery", main, loader.ShowWin);
        Ui("Version", main, typeof(Text), typeof(verInfo));

        // The worlds lie on pages of a scrolled view, one page a world.
        GameObject view = Ui("WorldsView", worlds, typeof(ScrollRect), typeof(ScrollTo));
        // The container is the scrolled content, 1200 wide, or three pages of the 400-wide view,
        // one page a world, with Screens set to match.
        var container = (RectTransform)Ui("WorldsContainer", view).transform;
        ((RectTransform)view.transform).sizeDelta = new Vector2(400, 300);
        container.sizeDelta = new Vector2(1200, 300);
        view.GetComponent<ScrollRect>().content = container;
        ScrollTo scrollTo = view.GetComponent<ScrollTo>();
        scrollTo.Screens = 3;
        scrollTo.ScreensContainer = container;
        var buttons = new Transform[3];
        var particles = new ParticleSystem[3];
        loader.worldStars = new Text[3];
        loader.worldOpened = new Text[3];
        loader.worldTime = new Text[3];
        for (int w = 0; w < 3; w++)
        {
            // world is the 0-based number passed to SelectWorld, and page is the 1-based number
            // used in names and in ScrollToNR. Both are declared inside the loop, so each lambda
            // keeps its own pair.
            int world = w, page = w + 1;
            Button b = Btn("World" + page, container, () => loader.SelectWorld(world));
            // Each world button gets an Unlock trigger and an Open bool on one animator, moving
            // between the Opened and Locked states.
            Animator a = Trigger(b, "Unlock", "Unlock");
            a.AddBoolState("Open", "Opened", "Locked");
            buttons[w] = b.transform;
            particles[w] = New("World" + page + "Particles", b, typeof(ParticleSystem), typeof(ParticleSystemDestroyer)).GetComponent<ParticleSystem>();
            // The destroyer starts disabled.
            particles[w].GetComponent<ParticleSystemDestroyer>().enabled = false;
            loader.worldStars[w] = Label("World" + page + "Stars", b);
            loader.worldOpened[w] = Label("World" + page + "Opened", b);
            loader.worldTime[w] = Label("World" + page + "Points", b);
            Btn("WorldPage" + page, worlds, () => scrollTo.ScrollToNR(page));
        }
        // Both arrays skip the first world, so index 0 is the second world, and worldButton[1] is
        // the World3 button.
        loader.worldButton = buttons.Skip(1).ToArray();
        loader.worldParticle = particles.Skip(1).ToArray();
        Btn("Back", worlds, () => loader.ShowMenu(main));
        loader.loadProgress = Ui("LoadProgress", worlds, typeof(Slider)).GetComponent<Slider>();

        // Its button runs the loader's HideDialog.
        DialogMenu info = Info(canvas, loader.HideDialog);

        DialogMenu lotteryDialog = Panel<DialogMenu>("LotteryDialog", canvas.transform, "DialogShow");
        lotteryDialog.gameObject.AddComponent<AudioSource>();
        Lottery lottery = lotteryDialog.gameObject.AddComponent<Lottery>();
        lottery.WinText = Label("LotteryText", lotteryDialog);
        lottery.BackImage = Img("LotteryBack", lotteryDialog);
        // Each of the three coin images gets its own animator with a Show trigger into CoinShow.
        lottery.anims = Enumerable.Range(1, 3).Select(i => Trigger(Img("LotteryCoin" + i, lotteryDialog, "Coin"), "Show", "CoinShow")).ToArray();
        Btn("LotteryClose", lotteryDialog, loader.HideDialog);
        // Slot 0 is the info dialog and slot 2 the lottery; slot 1 stays null.
        loader.Dialogs = new[] { info, null, lotteryDialog };
    }

    // ---- scenes 1 to 3: the worlds, and 4: the same for the export tool ----

    static void World(int index)
    {
        // Scene 1 gives world 0, 2 gives 1, 3 gives 2, and 4 gives 0 again.
        int world = index == 4 ? 0 : index - 1;
        Common(world);

        // The board lies about the camera's target; the prefabs wait far below it.
        New("Target", null).tag = "Respawn";
        GameObject cam = New("Main Camera", null, typeof(Camera), typeof(AudioListener), typeof(GUILayer), typeof(CameraController));
        cam.tag = "MainCamera";
        CameraController controller = cam.GetComponent<CameraController>();
        controller.StartOffset = new Vector3(0, 18, -10);
        New("Light", null, typeof(Light), typeof(LightDisturb));
        GameObject water = New("Water", null, typeof(MeshRenderer), typeof(UV_panner));
        water.transform.position = new Vector3(0, -2, 0);
        New("Fps", null, typeof(fps));
        New("Gestures", null, typeof(EasyGesture));
        // Thirty-six bricks lie 2 apart along x at height -1000, so Brick35 sits at x 70. They
        // have no Brick component here, so ShowBricks skips them until one is added.
        for (int t = 0; t < 36; t++)
        {
            GameObject brick = New("Brick" + t, null, typeof(MeshRenderer), typeof(BoxCollider));
            brick.tag = "brick";
            brick.transform.position = new Vector3(t * 2, -1000, 0);
            // These collider numbers give the top-face point that ShowBricks works out.
            brick.GetComponent<BoxCollider>().center = new Vector3(0.5f, 0.2f, -0.68f);
            brick.GetComponent<BoxCollider>().size = new Vector3(0.96f, 0.4f, 1.3f);
        }
        GameObject marker = Host.MakePrefab(New("SelectMarker", null, typeof(MeshRenderer)));
        marker.tag = "SelectParticle";
        GameObject burst = Host.MakePrefab(New("BrickParticles", null, typeof(ParticleSystem)));
        GameObject pointText = Host.MakePrefab(New("PointText", null, typeof(TextMesh), typeof(PointText)));
        GameObject starBurst = Host.MakePrefab(New("StarParticles", null, typeof(ParticleSystem)));
        GameObject renderCam = New("RenderCamera", null, typeof(Camera));
        // The export dialog later takes this 256 by 256 texture, with a 24-bit depth buffer, as
        // its render target.
        renderCam.GetComponent<Camera>().targetTexture = new RenderTexture(256, 256, 24);

        GameObject canvas = Ui("Canvas", null, typeof(Canvas), typeof(CanvasGroup), typeof(UIManager));
        UIManager ui = canvas.GetComponent<UIManager>();

        // All gameplay components share this one object, and the GetComponent calls below fetch
        // them from it.
        GameObject gmGo = New("GameManager", null, typeof(LevelsStats), typeof(Levels), typeof(Bank), typeof(UnityAnalytics), typeof(PlayGames),
            typeof(Board), typeof(Simulator), typeof(Score), typeof(LevelsManager), typeof(GameManager));
        GameObject sfx = New("SFX", gmGo, typeof(AudioSource), typeof(Sounds));
        GameManager gm = gmGo.GetComponent<GameManager>();
        Bank bank = gmGo.GetComponent<Bank>();
        Levels levels = gmGo.GetComponent<Levels>();
        Simulator simulator = gmGo.GetComponent<Simulator>();
        Score score = gmGo.GetComponent<Score>();
        SignIn(gmGo.GetComponent<PlayGames>());
        bank.LotteryRange = 4;
        // Every world scene shares the cached levels from LevelAssets.
        levels.LevelAssets = LevelAssets();
        // This is the tenth level of world 0, from levels/0/09.json; it is the same object as in
        // the cache, so a change made through TempLevelAsset shows in LevelAssets too.
        levels.TempLevelAsset = levels.LevelAssets[0].Levels[9];
        // Each clip's name is also the name of the Sounds field it fills, so Set needs these
        // strings to match the fields exactly.
        foreach (string clip in new[] { "SoundSelect", "SoundDeselect", "SoundScore", "ComboGone", "CoinAdd", "CoinTake", "UIclick", "UIshow", "UIhide" })
            Set(sfx.GetComponent<Sounds>(), clip, Clip(clip));

        Board board = gmGo.GetComponent<Board>();
        // Ten identical offsets.
        Set(board, "positionOffset", Enumerable.Repeat(new Vector3(-8, 0, 6.12f), 10).ToArray());
        Set(board, "NormalColor", new Color32(255, 255, 255, 255));
        Set(board, "SelectionColor", new Color32(255, 220, 80, 255));
        Set(board, "HintColor", new Color32(120, 255, 120, 255));
        // The field name is spelled as the Board field is, because Set looks it up by that exact
        // string.
        Set(board, "ParticleDestory", burst.transform);
        Set(board, "SelectTransform", marker.transform);

        // Level select: twenty level buttons on a snapping scroll view.
        MainMenuGamePlay select = Panel<MainMenuGamePlay>("LevelSelect", canvas, "MainMenuShow");
        ImgLevelColor background = Img("LevelSelectBackground", select).gameObject.AddComponent<ImgLevelColor>();
        background.UIcolors = new[] { new Color32(170, 210, 140, 255), new Color32(240, 190, 200, 255), new Color32(190, 190, 190, 255) };
        // The colour is applied here, once, when the scene is built.
        background.GetComponent<Image>().color = background.GetColor(world);
        GameObject scroll = Ui("LevelScroll", select, typeof(ScrollRect), typeof(ScrollSnap));
        var content = (RectTransform)Ui("LevelButtons", scroll).transform;
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(1200, 500);
        // The content is 300 wide per level button: 20 × 300 = 6000.
        content.sizeDelta = new Vector2(20 * 300, 500);
        scroll.GetComponent<ScrollRect>().content = content;
        // All twenty buttons share these same three arrays.
        Sprite[] locked = Sprites("Locked"), unlocked = Sprites("Unlocked"), open = Sprites("Open");
        for (int n = 1; n <= 20; n++)
        {
            string name = "Level" + n;
            // The LevelButton goes on the Button's own object, so it shares that Button and Image.
            LevelButton lb = Btn(name, content).gameObject.AddComponent<LevelButton>();
            lb.rImage = Ui(name + "Thumb", lb, typeof(RawImage)).GetComponent<RawImage>();
            lb.LevelNumberText = Label(name + "Number", lb);
            lb.LevelCostText = Label(name + "Cost", lb);
            lb.bricksCount = Label(name + "Bricks", lb);
            lb.backImage = lb.GetComponent<Image>();
            lb.brickImage = Img(name + "BrickIcon", lb);
            lb.Partikle = New(name + "Sparkle", lb, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            lb.LockedSprite = locked;
            lb.UnlockedSprite = unlocked;
            lb.OpenSprite = open;
            lb.starsInfo = Label(name + "Stars", lb);
            lb.pointsInfo = Label(name + "Points", lb);
            lb.timeInfo = Label(name + "Time", lb);
            lb.BuyButton = Img(name + "Buy", lb, "Buy").gameObject;
        }
        LevelsManager levelsManager = gmGo.GetComponent<LevelsManager>();
        // The manager reaches the level buttons through this container.
        levelsManager.ButtonsContainer = content;
        levelsManager.scrollSnap = scroll.GetComponent<ScrollSnap>();
        levelsManager.coinsText = Label("LevelCoins", select);
        Trigger(levelsManager.coinsText, "Deposit", "CoinsDeposit");
        Btn("BackToMenu", select, () => gm.ExitToMenu(false));
        // The level select starts hidden; gm.Menus lists it with the play screen.
        select.gameObject.SetActive(false);

        // The play screen.
        MainMenuGamePlay play = Panel<MainMenuGamePlay>("GamePlay", canvas, "MainMenuShow");
        ui.GamePlayCanvas = play.GetComponent<CanvasGroup>();
        ui.TimerText = Label("Timer", play);
        ui.CounterText = Label("Counter", play);
        ui.MovesText = Label("Moves", play);
        ui.HintsText = Label("Hints", play);
        ui.CoinsText = Label("Coins", play);
        Trigger(ui.CoinsText, "Deposit", "CoinsDeposit");
        // The score texts and images are children of this bar.
        ui.PointsBar = Ui("PointsBar", play);
        score.pointText = Label("Points", ui.PointsBar.transform);
        score.comboText = Label("Combo", ui.PointsBar.transform);
        score.comboImage = Img("ComboImage", ui.PointsBar.transform);
        score.timerImage = Img("ComboTimer", ui.PointsBar.transform);
        score.pointTextPrefab = pointText;
        score.baseColor = Color.white;
        score.flashColor = new Color(1, 0.85f, 0.2f);
        gm.imgWin = Img("WinBar", play);
        gm.imgFail = Img("FailBar", play);
        gm.WinColor = new Color32(60, 200, 60, 255);
        gm.FailColor = new Color32(220, 50, 50, 255);
        gm.FifthSenseEnabled = true;
        gm.UI = ui;
        gm.GamePlayCanvas = canvas.GetComponent<Canvas>();
        // This builds a left and a right coin, each an animator with an Open trigger and two
        // labels, the old and the new value, then sets the matching UI fields.
        foreach (bool left in new[] { true, false })
        {
            string side = left ? "CoinLeft" : "CoinRight";
            Animator coin = Trigger(Img(side, play, "Coin"), "Open", "CoinOpen");
            Text was = Label(side + "Text", coin), now = Label(side + "NewText", coin);
            if (left)
            {
                ui.CoinLeftAnim = coin;
                ui.CoinLeftText = was;
                ui.CoinLeftNewText = now;
            }
            else
            {
                ui.CoinRightAnim = coin;
                ui.CoinRightText = was;
                ui.CoinRightNewText = now;
            }
        }
        Btn("Hint", play, simulator.ShowHint);
        Btn("Undo", play, gm.GoBack);
        Btn("PlayAlone", play, gm.PlayAlone);
        Btn("Restart", play, gm.Restart);
        Btn("Exit", play, () => gm.ExitToMenu(false));
        Btn("ReturnToLevelSelect", play, gm.ReturnToLevelSelect);
        Btn("ResetGame", play, gm.ResetGame);
        Btn("ServerLevel", play, () => levels.GetLevelNet(1));
        // A click first runs CameraFixPosition and then ChangePinSprite; PinSprites holds the off
        // sprite first, then the on sprite.
        ui.PinButton = Btn("Pin", play, controller.CameraFixPosition, ui.ChangePinSprite);
        ui.PinSprites = new[] { Sprite("PinOff"), Sprite("PinOn") };

        // Camera controls: the joystick, the tilt and the gyro switch.
        ui.CameraPanel = Ui("CameraPanel", play);
        ui.CameraJogControl = Ui("Joystick", ui.CameraPanel.transform, typeof(CanvasGroup));
        ui.JoyCanvas = ui.CameraJogControl.GetComponent<CanvasGroup>();
        ui.TiltControl = New("Tilt", ui.CameraPanel.transform, typeof(TiltInput));
        ui.tiltOffset = ui.TiltControl.GetComponent<TiltInput>();
        Button gyro = Btn("Gyro", ui.CameraPanel.transform, ui.ShowGyroToogle);
        // A plain click runs ShowGyroToogle, and a long press runs ShowGyroLong.
        gyro.gameObject.AddComponent<ButtonLongPress>().onLongPress.AddListener(ui.ShowGyroLong);
        ui.GyroTogglePanel = Ui("GyroPanel", ui.CameraPanel.transform, typeof(Animator));
        // While this panel's isOpen is false, Device.Visible keeps the gyro toggle off the screen.
        ui.GyroTogglePanel.GetComponent<Animator>().AddBoolState("isOpen", "GyroPanelShow", "GyroPanelHide");
        ui.GyroToggle = Ui("GyroToggle", ui.GyroTogglePanel.transform, typeof(Toggle)).GetComponent<Toggle>();
        ui.GyroToggle.onValueChanged.AddListener(ui.SetGyroONtoggle);

        // Settings: a panel that opens over the play screen, with the volume sliders.
        Menu settings = Panel<Menu>("SettingsPanel", play, "SettingsShow");
        settings.OpenAnimation = "SettingsShow";
        ui.SettingsPanel = settings.gameObject;
        // Each click flips the panel between open and closed.
        Btn("SettingsButton", play, () => settings.IsOpen = !settings.IsOpen);
        GameObject list = Ui("SettingsList", settings, typeof(Accordion));
        ui.MusicPlayer = Ui("MusicPlayer", list);
        foreach (string name in new[] { "MusicSlider", "SFXSlider" })
        {
            Slider slider = Ui(name, list, typeof(Slider)).GetComponent<Slider>();
            // Both sliders run from -80 up to 0.
            slider.minValue = -80;
            slider.maxValue = 0;
            // The cast gives both branches the listener's delegate type.
            slider.onValueChanged.AddListener(name == "MusicSlider" ? (UnityAction<float>)ui.SetMusicVol : ui.SetSFXVol);
        }
        ui.Mixer = Mixer;
        play.gameObject.SetActive(false);
        gm.Menus = new[] { select, play };

        // Dialogs, in the order the game numbers them.
        var dialogs = new DialogMenu[10];
        DialogMenu over = dialogs[0] = Panel<DialogMenu>("GameOverDialog", canvas, "DialogShow");
        over.gameObject.AddComponent<AudioSource>();
        ShowOverPoints points = over.gameObject.AddComponent<ShowOverPoints>();
        points.PointsText = Label("GameOverPoints", over);
        points.Stars = Enumerable.Range(1, 3).Select(i => Img("Star" + i, over, "Star")).ToArray();
        foreach (Image star in points.Stars)
            Trigger(star, "Start", "StarStart").AddBoolState("Cash", "StarCash", "StarLit", 1, ScriptableObject.CreateInstance<t1>());
        points.StarShowSound = Clip("StarShow");
        points.CoinAddSound = Clip("CoinAdd");
        points.particlesPrefab = starBurst;
        // Each button hides the dialog first, then runs its action.
        points.buttons = new[]
        {
            Btn("Next", over, gm.HideDialog, gm.NextLevel),
            Btn("Replay", over, gm.HideDialog, gm.Restart),
            Btn("GameOverExit", over, gm.HideDialog, () => gm.ExitToMenu(true))
        };

        DialogMenu question = dialogs[1] = Panel<DialogMenu>("NewGameDialog", canvas, "DialogShow");
        DialogPanel ask = question.gameObject.AddComponent<DialogPanel>();
        ask.icons = new[] { Sprite("QuestionIcon") };
        ask.imageHolder = Img("QuestionIcon", question);
        ask.infoText = Label("QuestionText", question, "Start a new game?");
        Btn("Yes", question, ask.Yes);
        Btn("No", question, ask.No);

        DialogMenu exportDialog = dialogs[2] = Panel<DialogMenu>("ExportDialog", canvas, "DialogShow");
        Export export = exportDialog.gameObject.AddComponent<Export>();
        export.gm = gm;
        export.RenderCamera = renderCam.GetComponent<Camera>();
        export.RenderText = export.RenderCamera.targetTexture;
        export.rawImage = Ui("ExportImage", exportDialog, typeof(RawImage)).GetComponent<RawImage>();
        export.txtField = Ui("ExportJson", exportDialog, typeof(InputField)).GetComponent<InputField>();
        Btn("Save", exportDialog, export.SaveToCloud);
        Btn("ExportClose", exportDialog, () => export.OpenJsonPanel(false));

        DialogMenu coinsDialog = dialogs[3] = Panel<DialogMenu>("WinCoinsDialog", canvas, "DialogShow");
        coinsDialog.gameObject.AddComponent<AudioSource>();
        WinCoins winCoins = coinsDialog.gameObject.AddComponent<WinCoins>();
        Lottery lottery = coinsDialog.gameObject.AddComponent<Lottery>();
        // WinCoins and Lottery write to the one shared label.
        winCoins.WinText = lottery.WinText = Label("WinCoinsText", coinsDialog);
        winCoins.coins = Enumerable.Range(1, 3).Select(i => Img("WinCoin" + i, coinsDialog, "Coin")).ToArray();
        // The lottery's animators sit on WinCoins' own coin images, so both components drive the
        // same three images.
        lottery.anims = winCoins.coins.Select(c => Trigger(c, "Show", "CoinShow")).ToArray();
        Btn("WinCoinsClose", coinsDialog, lottery.Close);
        // This links the game-over dialog to the win-coins dialog.
        points.winCoins = coinsDialog;

        DialogMenu more = dialogs[5] = Panel<DialogMenu>("MoreCoinsDialog", canvas, "DialogShow");
        MoreCoins moreCoins = more.gameObject.AddComponent<MoreCoins>();
        moreCoins.text = Label("MoreCoinsText", more, "Get more coins!");
        moreCoins.adbtn = Btn("WatchAd", more, bank.ShowRewardedAd);
        Btn("MoreCoinsClose", more, gm.HideDialog);

        dialogs[6] = Info(canvas, gm.HideDialog);

        string[] tutorials = { "Tap two free bricks of one kind to take them.", "A brick is free when one long side is open and nothing lies on it.", "Quick pairs raise the combo." };
        // Tutorial i + 1 goes to slot 7 + i, so the third tutorial sits at slot 9 and shows the
        // third text.
        for (int i = 0; i < 3; i++)
        {
            DialogMenu tutorial = dialogs[7 + i] = Panel<DialogMenu>("Tutorial" + (i + 1), canvas, "DialogShow");
            Label("Tutorial" + (i + 1) + "Text", tutorial, tutorials[i]);
            Btn("Tutorial" + (i + 1) + "Close", tutorial, gm.HideDialog);
        }
        gm.Dialogs = dialogs;
    }
}
