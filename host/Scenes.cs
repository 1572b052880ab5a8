/*
 * Registers scene builders by name, each of which fills a scene with GameObjects made by small
 * helpers. Make places objects under a parent and sets them active or not. Label, Picture and
 * Tappable add a Text, an Image or a Button with its sound. Zone makes trigger boxes tagged with a
 * TrackTrigger kind, and Cart assembles the vehicle. The builders then copy references between
 * components as inspector fields would. Register also builds the five stage assets at once, while
 * scenes are only stored to be built on load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GolfCarController;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds what the game's scene files and prefabs would hold, wired as their inspectors would be,
/// with blank placeholder art and silent placeholder clips. Components with an Awake are made
/// first, in the order their Awake calls need.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Filled by Add in registration order, beginning with MainMenu, Tutorial and GamePlay.
    /// </summary>
    public static readonly List<string> Names = new List<string>();

    /// <summary>
    /// Indexed by stage index from 0 to 4 and read in MainMenu. Stage 1 has no unlock text, so its
    /// entry is empty.
    /// </summary>
    static readonly string[] s_UnlockTexts =
    {
        "",
        "Finish stage 1 to unlock stage 2.",
        "Finish stage 2 to unlock stage 3.",
        "Finish stage 3 and collect 7 stars in stages 1 to 3 to unlock stage 4.",
        "Finish stage 4 and collect 10 stars in stages 1 to 4 to unlock stage 5."
    };

    public static void Register()
    {
        // Set before anything is built, so any code that reads Screen while a scene is set up sees
        // a 1080 by 1920 portrait screen.
        Screen.width = 1080;
        Screen.height = 1920;
        Add("MainMenu", MainMenu);
        Add("Tutorial", Tutorial);
        Add("GamePlay", GamePlay);
        RegisterOtherScenes();
        // n is copied to stage so that each lambda captures its own number rather than the loop
        // variable.
        for (int n = 1; n <= 5; n++)
        {
            int stage = n;
            Engine.AddAsset("Stage" + n, () => Stage(stage));
        }
    }

    static void Add(string name, Action build)
    {
        Names.Add(name);
        Engine.AddScene(name, build);
    }

    /// <summary>
    /// With no parent the object is a scene root. active set to false makes it start hidden, which
    /// the panels use to stay out of sight until shown.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    static Text Label(GameObject parent, string name)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    /// <summary>
    /// fill defaults to 1, a full image; loading bars and gauges pass 0 to start empty.
    /// </summary>
    static Image Picture(GameObject parent, string name, float fill = 1f, bool active = true)
    {
        Image image = Make(name, parent, active).AddComponent<Image>();
        image.fillAmount = fill;
        return image;
    }

    static AudioClip Clip(string name, float seconds)
    {
        // Mono, 44100 samples per second. For example, 0.1 s gives 4410 samples and 60 s gives
        // 2646000.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    /// <summary>
    /// A button whose click plays its ButtonSound, then does its work.
    /// </summary>
    static GameObject Tappable(GameObject parent, string name, UnityAction onClick, bool active = true)
    {
        GameObject go = Make(name, parent, active);
        Button button = go.AddComponent<Button>();
        ButtonSound sound = go.AddComponent<ButtonSound>();
        sound._buttonSound = Clip("Click", 0.1f);
        button.onClick.AddListener(sound.PlayOneShot);
        // Listeners that callers add later, such as those on Exit and No, run after onClick.
        button.onClick.AddListener(onClick);
        return go;
    }

    /// <summary>
    /// The trigger box is centred at the local position and turned heading degrees about y. With no
    /// parent, local coordinates are world coordinates.
    /// </summary>
    static GameObject Zone(string name, TrackTrigger.Kind kind, GameObject parent, Vector3 position, Vector3 size, float heading = 0f)
    {
        GameObject go = Make(name, parent);
        go.transform.localPosition = position;
        go.transform.localRotation = Quaternion.Euler(0f, heading, 0f);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        go.AddComponent<TrackTrigger>().kind = kind;
        return go;
    }

    static void SoundAndAds()
    {
        // Called first by each scene builder shown here, so the sound manager and ads exist before
        // the scene's managers.
        SoundManager sound = Make("SoundManager").AddComponent<SoundManager>();
        sound.levelCompleteSound = Clip("LevelComplete", 2f);
        sound.levelFailSound = Clip("LevelFail", 2f);
        sound.objectiveCompleteAchievedSound = Clip("Objective", 1f);
        sound.menuAudioClip = Clip("MenuMusic", 60f);
        sound.gamePlayAudioClip = Clip("GamePlayMusic", 60f);
        sound.refreeSoundClip = Clip("Whistle", 1f);
        sound.crowdRoarOnGoal = Clip("CrowdRoar", 2f);
        sound.abilityClickSound = Clip("Ability", 0.5f);
        sound.unlockCharacterSound = Clip("Unlock", 1f);
        Make("Ads").AddComponent<Ads>();
    }

    /// <summary>
    /// The game's cart: a body, four wheels, the launch gauge, the centre of mass marker and its
    /// sounds; it crosses a stage in some seconds.
    /// </summary>
    static CarControllerDrived Cart(string name, bool active)
    {
        // The Rigidbody and collider are added before CarControllerDrived, so they are already
        // there when the controller is added.
        GameObject go = Make(name, null, active);
        go.AddComponent<Rigidbody>();
        go.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 3f);
        CarControllerDrived car = go.AddComponent<CarControllerDrived>();
        // Wheel order is front left, front right, rear left, rear right, each a child of the cart.
        car.m_WheelCollider = new[] { "Wheel FL", "Wheel FR", "Wheel RL", "Wheel RR" }.Select(w => Make(w, go).AddComponent<WheelCollider>()).ToArray();
        car.m_CenterOfMass = Make("CenterOfMass", go);
        // The centre-of-mass marker sits 0.3 below the cart's origin.
        car.m_CenterOfMass.transform.localPosition = new Vector3(0f, -0.3f, 0f);
        // The launch gauge starts empty.
        car.pointer = Picture(go, "LaunchGauge", 0f);
        car.amount = 10f;
        car.rotationSmoothness = 60f;
        car.m_Downforce = 0.1f;
        PlayCarSound sound = go.AddComponent<PlayCarSound>();
        sound.accelClip = Clip("Engine", 1f);
        sound.idleClip = Clip("Idle", 1f);
        sound.groundHitClip = Clip("GroundHit", 0.5f);
        sound.treeHitClip = Clip("TreeHit", 0.5f);
        sound.vlcHitClip = Clip("VlcHit", 0.5f);
        sound.rockHitClip = Clip("RockHit", 0.5f);
        sound.groundHitPitch = 0.8f;
        sound.hitPitch = 1f;
        sound.maxAccelPitch = 1f;
        sound.minAccelPitch = 0.5f;
        sound.mixer = new AudioMixerGroup { name = "Cart" };
        return car;
    }

    static void MainMenu()
    {
        SoundAndAds();
        // The menu manager is made right after the sound manager, before the canvas and the panels
        // it refers to.
        MainMenuManager menu = Make("MainMenuManager").AddComponent<MainMenuManager>();
        menu.gamePlaySceneName = "GamePlay";
        menu.tutorialSceneName = "Tutorial";
        menu.moreAppsUrl = "https://example.com/more-apps";
        menu.speed = 1f;
        GameObject canvas = Make("Canvas");
        menu.mainMenuPanel = Make("MainMenuPanel", canvas);
        // The logo is the developer's hidden check that analytics events go out.
        menu.logo = Tappable(menu.mainMenuPanel, "Logo", menu.AnalyticsCheck);
        menu.playButton = Tappable(menu.mainMenuPanel, "Play", menu.OnPlay);
        menu.playButton.AddComponent<Animation>();
        Tappable(menu.mainMenuPanel, "More Apps", menu.OnMoreApps);
        // The play button's animation stops while the exit panel is up and plays again after No.
        Tappable(menu.mainMenuPanel, "Exit", menu.OnExit).GetComponent<Button>().onClick.AddListener(menu.StopPlayButtonAnimation);
        Tappable(menu.mainMenuPanel, "Help", menu.OnHelp);
        // Only the main menu panel starts visible; the exit, notification, stage selection and
        // loading panels start hidden.
        menu.exitPanel = Make("ExitPanel", canvas, false);
        Tappable(menu.exitPanel, "Yes", menu.OnExitYes);
        Tappable(menu.exitPanel, "No", menu.OnExitNo).GetComponent<Button>().onClick.AddListener(menu.PlayPlayButtonAnimation);
        menu.notificationPanel = Make("NotificationPanel", canvas, false);
        menu.notificationText = Label(menu.notificationPanel, "NotificationText");
        Tappable(menu.notificationPanel, "OK", menu.OnOkayNotification);
        menu.stageSelectionPanel = Make("StageSelectionPanel", canvas, false);
        menu.stageSelectionBackButton = Tappable(menu.stageSelectionPanel, "Back", menu.OnStageSelectionBack);
        menu.stageSelection = new MainMenuManager.StageSelection[5];
        for (int i = 0; i < 5; i++)
        {
            // i is copied so that each stage button's click passes its own index, from 0 to 4.
            int index = i;
            GameObject button = Tappable(menu.stageSelectionPanel, "Stage" + (i + 1), () => menu.OnStageClick(index));
            // Every stage starts locked, with only its Locked picture showing and the Unlocked and
            // star pictures hidden.
            menu.stageSelection[i] = new MainMenuManager.StageSelection
            {
                levelIndex = i,
                levelButton = button.GetComponent<Button>(),
                isLocked = true,
                lockedObj = Picture(button, "Locked").gameObject,
                unlockedObj = Picture(button, "Unlocked", 1f, false).gameObject,
                levelStars = new[] { "1 Star", "2 Stars", "3 Stars" }.Select(s => Picture(button, s, 1f, false).gameObject).ToArray(),
                howToUnlockStageText = s_UnlockTexts[i]
            };
        }
        menu.loadingPanel = Make("LoadingPanel", canvas, false);
        menu.loadingBar = Picture(menu.loadingPanel, "LoadingBar", 0f);
        menu.car = Make("MenuCart");
        // The menu cart is a bare object placed 5 units along z.
        menu.car.transform.position = new Vector3(0f, 0f, 5f);
    }

    static void Tutorial()
    {
        SoundAndAds();
        TutorialManager tutorial = Make("TutorialManager").AddComponent<TutorialManager>();
        GameManager game = Make("GameManager").AddComponent<GameManager>();
        // The tutorial cart is active from the start, unlike the game-play cart, and the
        // GameManager holds it.
        CarControllerDrived car = Cart("TutorialCart", true);
        game.car = car.gameObject;
        GameObject canvas = Make("Canvas");
        tutorial.tutorialStrings = new[] { "Pull back and let go to launch the cart.", "Pull back, drag sideways to steer, then let go." };
        tutorial.animationTextCompleteTime = 0.5f;
        tutorial.textContainer = Make("TextContainer", canvas, false);
        tutorial.textBlock = Label(tutorial.textContainer, "TutorialText");
        tutorial.hand = Make("Hand", canvas, false);
        tutorial.hand.AddComponent<Animator>();
        tutorial.blocker = Picture(canvas, "Blocker", 1f, false).gameObject;
        // The back button starts hidden.
        tutorial.backButtton = Tappable(canvas, "Back", tutorial.OnBack, false);
        tutorial.tutorialCompletePanel = Make("TutorialCompletePanel", canvas, false);
        Tappable(tutorial.tutorialCompletePanel, "OK", tutorial.OnOkay);
        tutorial.LoadingPanel = Make("LoadingPanel", canvas, false);
        tutorial.loadingBar = Picture(tutorial.LoadingPanel, "LoadingBar", 0f);
        // A full-size picture carries the drag handler, which steers the same cart the GameManager
        // holds.
        tutorial.tutorialInputHandler = Picture(canvas, "DragPanel").gameObject.AddComponent<TutorialInputHandler>();
        tutorial.tutorialInputHandler.car = car;
        tutorial.tutorialInputHandler.rotationHandler = 5f;
        tutorial.tutorialInputHandler.swipeBackDistance = 100f;
        tutorial.tutorialInputHandler.swipeRightLeftDistance = 4f;
        // The finish lies off to the right: only a cart that has been steered reaches it.
        Zone("TurnZone", TrackTrigger.Kind.TurnZone, null, new Vector3(0f, 0f, 25f), new Vector3(30f, 20f, 4f));
        // The finish spans x from 15 to 75 and z from 0 to 400. A cart driven straight along x 0
        // passes west of it and never enters.
        Zone("FinishZone", TrackTrigger.Kind.FinishZone, null, new Vector3(45f, 0f, 200f), new Vector3(60f, 20f, 400f));
    }

    static void GamePlay()
    {
        SoundAndAds();
        // The UI and game managers come right after the sound manager, ahead of the canvas they
        // point into.
        UIManager ui = Make("UIManager").AddComponent<UIManager>();
        GameManager game = Make("GameManager").AddComponent<GameManager>();
        ui._GamePlaySceneName = "GamePlay";
        ui._MenuSceneName = "MainMenu";
        ui.bundleID = "com.example.cartgame";
        GameObject canvas = Make("Canvas");
        // Every panel in this scene is made active.
        ui.gameUIPanel = Make("GameUIPanel", canvas);
        ui.turnCount = Label(ui.gameUIPanel, "TurnCount");
        ui.wrongIndicatorImage = Picture(ui.gameUIPanel, "WrongWay", 1f, false);
        ui.trackProgressBar = Picture(ui.gameUIPanel, "ProgressBar", 0f);
        ui.scalarObj = Picture(ui.gameUIPanel, "ScalarObj");
        // The ScalarObj image sits at (1000, 400, 0), and its RefPointCar child sits 1000 above it
        // in local space.
        ui.scalarObj.transform.position = new Vector3(1000f, 400f, 0f);
        ui.refPointCar = Picture(ui.scalarObj.gameObject, "RefPointCar");
        ui.refPointCar.transform.localPosition = new Vector3(0f, 1000f, 0f);
        ui.carImage = Picture(ui.gameUIPanel, "CarIcon");
        // Pause sits on the canvas itself, not inside the game UI panel.
        ui.pauseButton = Tappable(canvas, "Pause", game.OnPause);
        ui.pausePanel = Make("PausePanel", canvas);
        Tappable(ui.pausePanel, "Resume", game.OnResume);
        Tappable(ui.pausePanel, "Restart", game.OnRestart);
        Tappable(ui.pausePanel, "Home", game.OnHome);
        ui.levelCompletePanel = Make("LevelCompletePanel", canvas);
        ui.star_1 = Picture(ui.levelCompletePanel, "Star1", 1f, false).gameObject;
        ui.star_2 = Picture(ui.levelCompletePanel, "Star2", 1f, false).gameObject;
        ui.star_3 = Picture(ui.levelCompletePanel, "Star3", 1f, false).gameObject;
        ui.allTimeBestTurnScore = Label(ui.levelCompletePanel, "BestTurns");
        ui.currentTurnScore = Label(ui.levelCompletePanel, "YourTurns");
        Tappable(ui.levelCompletePanel, "Next", game.OnNext);
        Tappable(ui.levelCompletePanel, "Restart", game.OnRestart);
        Tappable(ui.levelCompletePanel, "Home", game.OnHome);
        ui.levelFailPanel = Make("LevelFailPanel", canvas);
        Tappable(ui.levelFailPanel, "Restart", game.OnRestart);
        Tappable(ui.levelFailPanel, "Home", game.OnHome);
        ui.rewardedPanel = Make("RewardedPanel", canvas);
        Tappable(ui.rewardedPanel, "Watch", game.OnRewarded_WatchVideo);
        Tappable(ui.rewardedPanel, "No Thanks", game.OnRewarded_NoThanks);
        ui.RateUsPanel = Make("RateUsPanel", canvas);
        Tappable(ui.RateUsPanel, "Rate", ui.OnRateUs);
        Tappable(ui.RateUsPanel, "No Thanks", ui.OnRateUsNoThanks);
        ui.loadingPanel = Make("LoadingPanel", canvas);
        ui.loadingBar = Picture(ui.loadingPanel, "LoadingBar", 0f);

        // The game-play cart is built inactive.
        CarControllerDrived car = Cart("Cart", false);
        // AdjustCenterOfMass gets the same centre-of-mass marker the controller holds.
        car.gameObject.AddComponent<AdjustCenterOfMass>().m_COM = car.m_CenterOfMass;
        // Both input handlers sit on the cart and drive it, and the GameManager keeps a reference
        // to each.
        TouchInputHandler touch = car.gameObject.AddComponent<TouchInputHandler>();
        touch.car = car;
        touch.swipeBackDistance = 100f;
        touch.swipeRightLeftDistance = 4f;
        InputHandler drag = car.gameObject.AddComponent<InputHandler>();
        drag.car = car;
        game.car = car.gameObject;
        game.touchHandler = touch;
        game.inputHandler = drag;
        game.gameCamera = FollowCamera(car.transform);

        // Ten empty markers, all at the origin, one track position and one cart position per
        // stage.
        game.level1TrackPosition = Make("Stage1TrackPosition");
        game.level1CarPosition = Make("Stage1CarPosition");
        game.level2TrackPosition = Make("Stage2TrackPosition");
        game.level2CarPosition = Make("Stage2CarPosition");
        game.level3TrackPosition = Make("Stage3TrackPosition");
        game.level3CarPosition = Make("Stage3CarPosition");
        game.level4TrackPosition = Make("Stage4TrackPosition");
        game.level4CarPosition = Make("Stage4CarPosition");
        game.level5TrackPosition = Make("Stage5TrackPosition");
        game.level5CarPosition = Make("Stage5CarPosition");
    }

    static GameObject FollowCamera(Transform target)
    {
        GameObject go = Make("Main Camera");
        go.AddComponent<Camera>();
        Camera_Script follow = go.AddComponent<Camera_Script>();
        follow.target = target;
        // Keeps the camera 8 above and 12 behind the target, pitched 25 degrees, smoothed at 5 on
        // each axis.
        follow.targetOffsetPos = new Vector3(0f, 8f, -12f);
        follow.smootheness_X = 5f;
        follow.smoothness_Y = 5f;
        follow.smoothness_Z = 5f;
        follow.setRotation = new Vector3(25f, 0f, 0f);
        return go;
    }

    /// <summary>
    /// A placeholder stage along +z: north to a corner, east to a second corner, north to the end,
    /// 12 wide, with out-of-track zones all round. Stages differ in length only.
    /// </summary>
    static GameObject Stage(int n)
    {
        // Both legs grow with n. For n = 1, corner is 30 and end is 60; for n = 5, corner is 70
        // and end is 140. The path runs from (0,0) north to (0,corner), east to (30,corner) and
        // north to (30,end).
        float corner = 20f + 10f * n, end = corner + 20f + 10f * n;
        GameObject stage = Make("Stage" + n);
        GameObject points = Make("SpwanPoints", stage);
        Zone("SpwanPoint1", TrackTrigger.Kind.SpawnPoint, points, new Vector3(0f, 0f, 0f), new Vector3(12f, 20f, 6f));
        // The first corner's spawn point faces east (heading 90), along the east leg; the others
        // face north.
        Zone("SpwanPoint2", TrackTrigger.Kind.SpawnPoint, points, new Vector3(0f, 0f, corner), new Vector3(12f, 20f, 12f), 90f);
        Zone("SpwanPoint3", TrackTrigger.Kind.SpawnPoint, points, new Vector3(30f, 0f, corner), new Vector3(12f, 20f, 12f));
        Zone("SpwanPoint4", TrackTrigger.Kind.SpawnPoint, points, new Vector3(30f, 0f, end), new Vector3(12f, 20f, 6f));
        // The end point covers the same box as the last spawn point.
        Zone("EndPoint", TrackTrigger.Kind.EndPoint, stage, new Vector3(30f, 0f, end), new Vector3(12f, 20f, 6f));
        // The boxes close around the 12-wide track with walls 34 thick. For n = 1, West spans x
        // from -40 to -6, just past the north leg's edge at -6, and z from -40 to 100.
        Zone("OutOfTrack West", TrackTrigger.Kind.OutOfTrack, stage, new Vector3(-23f, 0f, end / 2), new Vector3(34f, 20f, end + 80f));
        // South spans x from -6 to 70 and z from -40 to -6, below the start box.
        Zone("OutOfTrack South", TrackTrigger.Kind.OutOfTrack, stage, new Vector3(32f, 0f, -23f), new Vector3(76f, 20f, 34f));
        // For n = 1, Inside spans x from 6 to 24 and z from -6 to 24, ending at 24, the south edge
        // of the east leg (z 24 to 36).
        Zone("OutOfTrack Inside", TrackTrigger.Kind.OutOfTrack, stage, new Vector3(15f, 0f, (corner - 12f) / 2), new Vector3(18f, 20f, corner));
        // For n = 1, East spans x from 36 to 70 and z from -6 to 100, beside the second leg (x 24
        // to 36).
        Zone("OutOfTrack East", TrackTrigger.Kind.OutOfTrack, stage, new Vector3(53f, 0f, (end + 34f) / 2), new Vector3(34f, 20f, end + 46f));
        // For n = 1, North spans x from -6 to 24 and z from 36 to 100, above the east leg.
        Zone("OutOfTrack North", TrackTrigger.Kind.OutOfTrack, stage, new Vector3(9f, 0f, (corner + end + 46f) / 2), new Vector3(30f, 20f, end + 34f - corner));
        // Past End starts 6 beyond the end point's centre. Like West, East and North, it reaches
        // end + 40 (100 for n = 1), so all sides stop at the same line.
        Zone("OutOfTrack Past End", TrackTrigger.Kind.OutOfTrack, stage, new Vector3(30f, 0f, end + 23f), new Vector3(12f, 20f, 34f));
        return stage;
    }
}
