// The host's part: the race (Gameplay) and tutorial (tutorialScene) scenes and the prefabs they load
// (racers, level pieces, power-up objects, birds, list rows, race-progress icon), built in code as
// Unity's editor holds them: objects, tags, layers, inspector values, blank sprites.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using PowerUps = PlayerControl.PowerUps;
using PlayerType = PlayerControl.PlayerType;

/// <summary>
/// Register must run before either scene is built: BuildGameplay and BuildTutorial only read the
/// prefabs that Register stores in the static fields below. The scene builders are handed to Engine
/// first and called later, by name.
/// </summary>
public static class GameplayScene
{
    /// <summary>
    /// The order counts. The tutorial picks players[PlayerPrefs "CurrentCharacter"], so index 0 is
    /// the default racer, and networkPlayers follow the same order under the names "Network" +
    /// name.
    /// </summary>
    static readonly string[] Characters = { "Javed", "Sheikh", "Mohsin", "Fahad" };
    static readonly string[] BotNames = { "Bot1", "Bot2", "Bot3" };
    /// <summary>
    /// Shared by the start lights (each starts Gray) and by both managers, which get all four.
    /// </summary>
    static readonly Sprite Red = Build.Pic("Red"), Yellow = Build.Pic("Yellow"), Green = Build.Pic("Green"), Gray = Build.Pic("Gray");
    /// <summary>
    /// Entry i belongs to power-up value i - 1. The NoPowerUp picture sits at index 0, and
    /// (PowerUps)0 maps to index 1, the Rocket icon. Racer and Pickup both rely on this shift of
    /// one.
    /// </summary>
    static readonly Sprite[] PowerUpPics = Array.ConvertAll(new[] { "NoPowerUp", "Rocket", "Shield", "Booster", "Bubble", "Smoke", "Ice" }, n => Build.Pic(n + "Icon"));

    /// <summary>
    /// The offline variants only. Racer, Pickup, the spawner and the managers take their prefabs
    /// from these fields; the network variants exist only as resources.
    /// </summary>
    static GameObject rocket, bubble, smoke, ice, icon, boardRow, rankRow;
    /// <summary>
    /// Slot i holds the offline piece of ObjectInfo type i, and slots with no piece stay null. Set
    /// once by Pieces and handed to TarainManager as this same array.
    /// </summary>
    static GameObject[] pieces = new GameObject[49], players, networkPlayers, bots;

    public static void Register()
    {
        Engine.RegisterScene("tutorialScene", BuildTutorial);
        Engine.RegisterScene("Gameplay", BuildGameplay);

        // The power-up objects come first, because Pieces (through Pickup) and Racer read rocket,
        // bubble, smoke and ice from the fields. The network variant of each is built only to be
        // registered.
        rocket = Rocket(false); Rocket(true);
        bubble = Bubble(false); Bubble(true);
        smoke = Smoke(false); Smoke(true);
        ice = Ice(false); Ice(true);
        // The birds prefab lives only as a resource; no field keeps it.
        Birds();
        icon = ProgressIcon();
        boardRow = Row("PositionPanel", true);
        rankRow = Row("PositionText", false);
        // Runs after the power-up objects, since the pickups point at them.
        Pieces();

        // Racers come last, because each captures the power-up objects in its availablePowerUps
        // table.
        players = Array.ConvertAll(Characters, n => Racer(n, PlayerType.Player, true));
        networkPlayers = Array.ConvertAll(Characters, n => Racer("Network" + n, PlayerType.NetworkPlayer, true));
        // the offline bots keep their names out of Resources, where the network bots (PhotonNetwork.Instantiate(AiBots[i].name)) are
        bots = Array.ConvertAll(BotNames, n => Racer(n, PlayerType.Bot, false));
        // The results are thrown away. These register the NetworkBot variants under the plain bot
        // names, so Resources finds the network bots while the bots array keeps the offline ones.
        foreach (var n in BotNames) Racer(n, PlayerType.NetworkBot, true);
    }

    // ---------- racers ----------

    static GameObject Racer(string name, PlayerType type, bool resource)
    {
        // Only the two human types get the Player tag and the bubble-burst button. Only the two
        // network types get a PhotonView and interpolation.
        bool human = type == PlayerType.Player || type == PlayerType.NetworkPlayer;
        bool network = type == PlayerType.NetworkPlayer || type == PlayerType.NetworkBot;
        // Every racer is on layer 8, and humans and bots are told apart only by tag.
        var go = (resource ? Build.Prefab(name) : Engine.Prefab(name)).Tagged(human ? "Player" : "Bot", 8);
        Build.Sprite(go);
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody2D>().gravityScale = 3;
        var capsule = go.AddComponent<CapsuleCollider2D>();
        capsule.size = new Vector2(0.9f, 2.69f);
        capsule.offset = new Vector2(0, 0.15f);
        if (network) go.AddComponent<PhotonView>();
        var pc = go.AddComponent<PlayerControl>();
        pc._playerType = type;
        pc.TimetoRespawn = 2;
        // 1 << 10 = 1024, a mask of layer 10 alone, the layer that Ground pieces and the tutorial
        // street are put on.
        pc.MyLayerMask = 1 << 10;
        pc.DefaultShieldTimer = 5;
        pc.DefaultPowerBoostTimer = 3;
        pc.DefaultIcedTime = 2;
        pc.interpolate = network;
        pc.interpolationTime = 1;
        pc.currentPowerUp = new PlayerControl.PowerUpClass();
        pc.startPowerUp = PowerUps.None;
        // One slot per PowerUpPics index. Index 0 (no power-up) and indices 2 and 3 (Shield,
        // Booster) spawn no object and stay null.
        var objects = new[] { null, rocket, null, null, bubble, smoke, ice };
        pc.availablePowerUps = new PlayerControl.PowerUpClass[7];
        for (int i = 0; i < 7; i++)
            pc.availablePowerUps[i] = new PlayerControl.PowerUpClass { PowerUpObject = objects[i], powerUpSprite = PowerUpPics[i], PowerUpType = (PowerUps)(i - 1) };
        pc.DefaultPowerUpSprite = PowerUpPics[0];

        // The shock look is a child renderer that starts switched off, not a separate object.
        pc.ShockState = Build.Sprite(Build.Obj("Shock", go.transform));
        pc.ShockState.enabled = false;
        pc.Shield = Effect("Shield", go);
        pc.PowerBoost = Effect("PowerBoost", go);
        pc.RocketBlast = Effect("RocketBlast", go);
        pc.ThunderEffect = Effect("ThunderEffect", go);
        pc.IceEffect = Effect("IceEffect", go);
        pc.IceEffect.AddComponent<Animator>();
        // BlastFx sits 0.5 in front of the racer and BoostEffect 0.8 behind it. The boost's
        // renderer and its PlayerboostEffet script both start disabled.
        pc.BlastFx = Build.Obj("BlastFx", go.transform, 0.5f, 0);
        pc.BlastFx.AddComponent<Animator>();
        pc.BoostEffect = Build.Obj("BoostEffect", go.transform, -0.8f, 0);
        Build.Sprite(pc.BoostEffect).enabled = false;
        pc.BoostEffect.AddComponent<PlayerboostEffet>().enabled = false;
        pc.Bubbletrap = Effect("Bubbletrap", go);
        // The bubble trap's health script gets the trap's own Animator and a link back to this
        // racer's PlayerControl.
        var health = pc.Bubbletrap.AddComponent<BubbleHeatlh>();
        health.anim = pc.Bubbletrap.AddComponent<Animator>();
        health.playerControl = pc;
        pc.EyesFront = Build.Obj("EyesFront", go.transform, 0.3f, 0.5f).transform;
        pc.EyesBack = Build.Obj("EyesBack", go.transform, -0.3f, 0.5f).transform;
        pc.soul = Effect("Soul", go);
        // The marker is tagged RacerPosition. Its two pictures are named after the prefab, so a
        // network racer gets names like "NetworkJavedIcon" and "NetworkJavedBoard".
        pc.positionGO = Build.Obj("RacerPosition", go.transform).Tagged("RacerPosition");
        var position = pc.positionGO.AddComponent<Position>();
        position.pic = Build.Pic(name + "Icon");
        position.overPic = Build.Pic(name + "Board");
        if (human)
        {
            // the button over the player's bubble: each tap takes health off it
            var burst = Build.Button("BubbleBurstButton", go.transform);
            burst.onClick.AddListener(health.Tapped);
            // The button starts inactive; it is shown only while the player is trapped.
            pc.bubbleBurstBtn = burst.gameObject.Inactive();
        }
        return go;
    }

    /// <summary>
    /// Effect children all start inactive with a blank sprite; the racer's scripts switch them on.
    /// </summary>
    static GameObject Effect(string name, GameObject racer)
    {
        var go = Build.Obj(name, racer.transform);
        Build.Sprite(go);
        return go.Inactive();
    }

    // ---------- power-up objects ----------

    static GameObject PowerUpObject(string name, bool network)
    {
        // The network variant is registered as, say, "RocketMultiPlayer" and then renamed. Both
        // variants therefore carry the plain object name while keeping separate resource keys.
        var go = Build.Prefab(name + (network ? "MultiPlayer" : ""));
        go.name = name;
        if (network) go.AddComponent<PhotonView>();
        Build.Sprite(go);
        go.AddComponent<Animator>();
        return go;
    }

    static GameObject Rocket(bool network)
    {
        var go = PowerUpObject("Rocket", network);
        Build.Sprite(Build.Obj("Flame", go.transform, -0.6f, 0));
        var r = go.AddComponent<Rocket>();
        // The rocket lasts 3 units of time at speed 25 and skips 2 frames; what those units mean
        // is up to the Rocket script.
        r.LifeTime = 3;
        r.speed = 25;
        r.FramesToSkip = 2;
        Build.Box(go, 1, 0.5f, true);
        // When the Blast trigger is set, DestroyeRocket is called on the rocket's scripts 0.4 s
        // later.
        ClipEvent.Add(go, "Blast", "DestroyeRocket", 0.4f);
        return go;
    }

    static GameObject Bubble(bool network)
    {
        var go = PowerUpObject("Bubble", network);
        // The bubble's own timer before it bursts, 6.
        go.AddComponent<Bubble>().TimetoBrust = 6;
        Circle(go, 0.8f);
        // With no trigger this fires 0.3 s after each enable, the clip the bubble starts with. The
        // burst trigger calls Destroy 0.3 s after it is set.
        ClipEvent.Add(go, null, "GenerateComplete", 0.3f);
        ClipEvent.Add(go, "Brust", "Destroy", 0.3f);
        return go;
    }

    static GameObject Smoke(bool network)
    {
        var go = PowerUpObject("Smoke", network);
        var s = go.AddComponent<Smoke>();
        // The same Animator that PowerUpObject added, so the smoke script drives the clip that
        // ClipEvent listens to.
        s.smokeAnim = go.GetComponent<Animator>();
        s.collider = Circle(go, 1);
        // Wait comes 0.3 s after the smoke appears; Destroy comes 0.5 s after the dissolve
        // trigger.
        ClipEvent.Add(go, null, "Wait", 0.3f);
        ClipEvent.Add(go, "dissolve", "Destroy", 0.5f);
        return go;
    }

    static GameObject Ice(bool network)
    {
        var go = PowerUpObject("Ice", network);
        go.AddComponent<Ice>();
        // Unlike bubble and smoke, the ice's trigger box is on from the start.
        Build.Box(go, 1, 1, true);
        return go;
    }

    // a trigger circle that the object's first animation switches on
    static CircleCollider2D Circle(GameObject go, float radius)
    {
        var c = go.AddComponent<CircleCollider2D>();
        c.radius = radius;
        c.isTrigger = true;
        c.enabled = false;
        return c;
    }

    static void Birds()
    {
        // Bird drives the Animator added in the same statement.
        var go = Build.Prefab("Birds");
        Build.Sprite(go);
        go.AddComponent<Bird>().anim = go.AddComponent<Animator>();
    }

    // ---------- UI prefabs ----------

    static GameObject ProgressIcon()
    {
        var go = Build.Prefab("RaceProgress");
        var rp = go.AddComponent<RaceProgress>();
        // The prefab root is a plain object, so it gets its RectTransform here and RaceProgress
        // keeps it as the rect the markers sit in.
        rp.iconsRect = go.AddComponent<RectTransform>();
        rp.iconsPic = Build.Image("Picture", go.transform);
        rp.playerIcon = Build.Image("PlayerMarker", go.transform).gameObject;
        rp.botIcon = Build.Image("BotMarker", go.transform).gameObject;
        return go;
    }

    // a row of the finishing board (board) or of the rank list shown while racing
    static GameObject Row(string name, bool board)
    {
        var go = Build.Prefab(name);
        go.AddComponent<RectTransform>();
        var back = go.AddComponent<Image>();
        back.sprite = Build.Blank;
        var row = go.AddComponent<PositionPanel>();
        row.backImage = back;
        row.pic = Build.Image("Picture", go.transform);
        row.text = Build.Text("Name", go.transform);
        // Rank-list rows end here with a picture and a name; only board rows get place, coins,
        // gems and the ad button.
        if (!board) return go;
        row.position = Build.Text("Place", go.transform);
        row.coins = Build.Text("Coins", go.transform);
        row.gems = Build.Text("Gems", go.transform);
        var ad = Build.Button("WatchAdButton", go.transform);
        ad.onClick.AddListener(row.WatchAd);
        row.adButton = ad.gameObject.Inactive();
        // The multiplier label is a child of the ad button, so it is hidden and shown with it.
        row.multiplierText = Build.Text("Multiplier", ad.transform);
        // Two backgrounds the row switches between: one for the player's own row and one for all
        // the others.
        row.playerBack = Build.Pic("PlayerRowBack");
        row.originalBack = Build.Pic("RowBack");
        return go;
    }

    // ---------- level pieces: PathPrefabs[i] is the piece of ObjectInfo type i ----------

    static void Pieces()
    {
        // Each of these is a 20-wide ground. Types 2 and 42 also slope up and 3 and 43 slope down,
        // through the scripts added next.
        foreach (int i in new[] { 0, 2, 3, 40, 42, 43 }) Ground(i, 20);
        Ground(1, 7); Ground(41, 7);
        pieces[2].AddComponent<InclindPlatform>(); pieces[42].AddComponent<InclindPlatform>();
        pieces[3].AddComponent<DecliPlatform>(); pieces[43].AddComponent<DecliPlatform>();
        Water(4, 6); Water(5, 3); Water(44, 6);

        // The splash child starts inactive. The mud's trigger box is 6 by 1, centred 0.5 up, so it
        // spans y 0 to 1 above the surface.
        var mud = Piece(6);
        Build.Sprite(Build.Obj("MudSplash", mud.transform)).gameObject.SetActive(false);
        mud.AddComponent<MudPit>();
        Offset(Build.Box(mud, 6, 1, true), 0.5f);

        // The belt is a 10-wide ground (solid box below the surface) and also gets a trigger box
        // of the same width sitting on top.
        var belt = Ground(7, 10);
        Offset(Build.Box(belt, 10, 1, true), 0.5f);
        // The index order is what the wiring below relies on: 0 Arrow, 1 ArrowStrip, 2 RearWheel,
        // 3 FrontWheel, 4 ArrowStrip1.
        var parts = Array.ConvertAll(new[] { "Arrow", "ArrowStrip", "RearWheel", "FrontWheel", "ArrowStrip1" }, n => Build.Sprite(Build.Obj(n, belt.transform)).transform);
        parts[1].localPosition = parts[4].localPosition = new Vector3(168.5f, 0, 0);
        parts[1].localScale = parts[4].localScale = new Vector3(0.01f, 0.01f, 1);
        var cb = belt.AddComponent<CoveyerBelt>();
        // Arrow and Arrow1 are the same object.
        cb.Arrow = cb.Arrow1 = parts[0].gameObject;
        cb.Arrow2 = parts[1].gameObject;
        cb.WheelRotationSpeed = -300;
        var cm = belt.AddComponent<ConveyrBeltMovemnet>();
        cm.rareWheel = parts[2]; cm.frontWheel = parts[3]; cm.arrows = parts[1]; cm.arrows1 = parts[4];

        // Cloud pieces are built only here: the offline one fills slot 9, and the Multiplayer one
        // is a separate networked resource.
        Cloud(""); Cloud("Multiplayer");
        Piece(10);
        Speedbreaker(13); Speedbreaker(48);
        // Bot hints are invisible triggers, 1 wide and 6 tall, that tell bots to jump or duck.
        BotHint(14, TriggerAction.ActionToPerform.Jump);
        BotHint(32, TriggerAction.ActionToPerform.Duck);
        var kinds = new[] { PowerUps.Rocket, PowerUps.Bubble, PowerUps.Smoke, PowerUps.Booster, PowerUps.Shield, PowerUps.Shield, PowerUps.Booster, PowerUps.Smoke, PowerUps.Bubble, PowerUps.Rocket };
        // Types 15 to 24 take kinds[i - 15]. For example, 15 is a rocket box, 19 a shield box and
        // 24 a rocket box again. Each type gets both an offline and a Multiplayer variant.
        for (int i = 15; i <= 24; i++) { Pickup(i, kinds[i - 15], ""); Pickup(i, kinds[i - 15], "Multiplayer"); }
        // Ice boxes, types 33 and 34, are built only in their offline form.
        Pickup(33, PowerUps.Ice, ""); Pickup(34, PowerUps.Ice, "");
        Lamp(25); Lamp(26);
        Coin(30, CoinCollctor.CollectType.Coin); Coin(31, CoinCollctor.CollectType.Gem);

        var cone = Piece(39);
        // A body with no gravity, so the cone stays where it is put while its trigger capsule
        // still reports contacts.
        cone.AddComponent<Rigidbody2D>().gravityScale = 0;
        var capsule = cone.AddComponent<CapsuleCollider2D>();
        capsule.size = new Vector2(0.8f, 1.2f);
        // The capsule is 1.2 tall with its centre 0.6 up, so it spans y 0 to 1.2 from the cone's
        // base.
        capsule.offset = new Vector2(0, 0.6f);
        capsule.isTrigger = true;
        cone.AddComponent<TrefficCone>();
    }

    // a piece of type i (its prefab named after the type), or its network variant under name + suffix
    static GameObject Piece(int i, string suffix = "", bool visible = true)
    {
        var type = (ObjectInfo.ObjectType)i;
        // For example, Piece(9, "Multiplayer") registers the type's name plus "Multiplayer" and
        // then renames the object to the plain type name.
        var go = Build.Prefab(type + suffix);
        go.name = type.ToString();
        // Only offline variants fill pieces, so PathPrefabs never holds a networked piece.
        // Networked ones get a PhotonView instead.
        if (suffix == "") pieces[i] = go;
        else go.AddComponent<PhotonView>();
        // Invisible pieces (the bot hints) get no renderer, only their script and trigger.
        if (visible) Build.Sprite(go);
        go.AddComponent<ObjectInfo>().type = type;
        return go;
    }

    static BoxCollider2D Offset(BoxCollider2D box, float y)
    {
        box.offset = new Vector2(0, y);
        return box;
    }

    // ground: xPos is the centre, yPos the top surface
    static GameObject Ground(int i, float width)
    {
        // A 2-high box centred at -1 spans y -2 to 0, so the surface sits at the piece's origin. A
        // width of 20 covers x -10 to 10, on the Ground tag and layer 10.
        var go = Piece(i).Tagged("Ground", 10);
        Offset(Build.Box(go, width, 2), -1);
        return go;
    }

    // a pit of water between two small platforms: whoever falls in sinks and respawns further on
    static void Water(int i, float width)
    {
        var go = Piece(i);
        var splash = Build.Obj("Splash", go.transform, 0, -0.5f);
        Build.Sprite(splash);
        // The splash starts inactive. Each time it is switched on, its start-clip event calls
        // Disable 1 s later, so it shows once per fall.
        splash.AddComponent<DisableAfterNimation>();
        ClipEvent.Add(splash, null, "Disable", 1);
        go.AddComponent<WaterPit>().Splash = splash.Inactive();
        // The trigger is 3 high, centred 1.8 down, spanning y -3.3 to -0.3: it sits in the pit
        // below the surface, not on it.
        Offset(Build.Box(go, width, 3, true), -1.8f);
    }

    static void Cloud(string suffix)
    {
        var go = Piece(9, suffix);
        go.AddComponent<Animator>();
        var cloud = go.AddComponent<Cloud>();
        // The cloud's active and inactive spells are both 2 long, and its 3 by 2 trigger box stays
        // enabled.
        cloud.activeTime = 2;
        cloud.inActiveTime = 2;
        Build.Box(go, 3, 2, true);
    }

    static void Speedbreaker(int i)
    {
        var go = Piece(i);
        go.AddComponent<SpeadBreaker>();
        // The bump's trigger is centred 0.25 up, so it spans y 0 to 0.5 on the surface.
        Offset(Build.Box(go, 1, 0.5f, true), 0.25f);
    }

    static void BotHint(int i, TriggerAction.ActionToPerform action)
    {
        var go = Piece(i, "", false);
        go.AddComponent<TriggerAction>()._actionToPerform = action;
        Build.Box(go, 1, 6, true);
    }

    static void Pickup(int i, PowerUps kind, string suffix)
    {
        // the ice pickups are not among the networked pieces, yet they send CollectedMultiplayer online: they carry a view too
        var go = Piece(i, suffix);
        if (i >= 33) go.AddComponent<PhotonView>();
        go.AddComponent<Animator>();
        Build.Box(go, 1, 1, true);
        var p = go.AddComponent<PowerUpCollectable>();
        p.PowerUpType = kind;
        // Booster and shield boxes hand out no object (null). The others point at the offline
        // prefab of their kind.
        p.PowerUpObject = kind == PowerUps.Rocket ? rocket : kind == PowerUps.Bubble ? bubble : kind == PowerUps.Smoke ? smoke : kind == PowerUps.Ice ? ice : null;
        // This uses the same shift of one as PowerUpPics, so a Shield box shows the Shield icon.
        p.PowerUpSprite = PowerUpPics[(int)kind + 1];
        // The visible box is a child, kept as sp apart from the root's own renderer.
        p.sp = Build.Sprite(Build.Obj("Box", go.transform)).gameObject;
    }

    // street lamps and railings: their night lights come on in the city at night
    static void Lamp(int i)
    {
        var go = Piece(i);
        var night = go.AddComponent<NightModeScript>();
        // The script takes its type from the piece index, so 25 and 26 behave as the two lamp
        // kinds.
        night._type = (ObjectInfo.ObjectType)i;
        // One night light, 3 up, inactive until night.
        night.allNightObjects.Add(Build.Sprite(Build.Obj("NightLight", go.transform, 0, 3)).gameObject.Inactive());
        night.animator = go.AddComponent<Animator>();
    }

    static void Coin(int i, CoinCollctor.CollectType kind)
    {
        var go = Piece(i);
        var c = go.AddComponent<CoinCollctor>();
        c._collectType = kind;
        c.Speed = 3;
        // Each coin or gem carries both CoinCollctor (with kind and speed 3) and Collectable, and
        // a 0.8 trigger box.
        go.AddComponent<Collectable>();
        Build.Box(go, 0.8f, 0.8f, true);
    }

    // ---------- scenes ----------

    static void BuildGameplay()
    {
        // MainCamera returns the Signals object and hands the camera out through cam; both go to
        // the managers below.
        var signals = MainCamera(out var cam);
        Audio();
        Build.Obj("AdsManager").AddComponent<AdsManager>();
        Build.Obj("GameData").AddComponent<GameData>();
        // The spawn point is at (0, 2), the same height as the camera.
        var spawn = Build.Obj("SpawnPosition", null, 0, 2).transform;
        var terrain = Build.Obj("Terrain");
        var stage = Stage();
        // the wall at the end of the run (ground goes on to 527 at least): finished racers that run on stop there
        Offset(Build.Box(Build.Obj("EndWall", null, 520.5f, 0), 1, 40), 10);

        var environments = new[] { "CityDay", "CityNight", "JungleDay" };
        var envs = new GameObject[3];
        // Each theme background is a child of the camera; only the two city themes get boats and a
        // plane.
        for (int i = 0; i < 3; i++) envs[i] = Environment(environments[i], cam.transform, i < 2);

        var tm = Build.Obj("TarainManager").AddComponent<TarainManager>();
        var pm = Build.Obj("PositionManager").Tagged("PositionManager").AddComponent<PositionCalculator>();
        var net = Build.Obj("NetworkManager").AddComponent<CustomOnJoinedInstantiate>();
        var spawner = Build.Obj("PowerUpSpawner").AddComponent<PowerUpSpawner>();
        // The spawner gets the offline prefabs only, in the order rocket, bubble, smoke, ice.
        spawner.PowerUps = new[] { rocket, bubble, smoke, ice };
        spawner.TimetospawnPwerUp = 5;

        var canvas = Build.UI("Canvas").transform;
        var hud = Build.UI("GameHUD", canvas).transform;
        var buttons = Controls(hud);
        // Button<T> looks up the named public method on tm by reflection each time it is clicked.
        // The resume button below calls the same Pause method.
        var pause = Build.Button<TarainManager>("PauseButton", hud, tm, "Pause").gameObject;
        var home = Build.Button<TarainManager>("HomeButton", hud, tm, "GotoManu").gameObject;
        var skip = Build.Button<PositionCalculator>("SkipButton", hud, pm, "SkipToEnd").gameObject.Inactive();
        var coins = Build.Text("Coins", hud);
        var gems = Build.Text("Gems", hud);
        var current = Build.Image("CurrentPowerUp", hud);
        Build.UI("Positions", hud).Tagged("Positions");
        var progress = Build.UI("RaceProgressPanel", hud);
        var bar = Build.UI("RaceProgressBar", progress.transform);
        ((RectTransform)bar.transform).rect = new Rect(0, 0, 400, 40);
        var progressBar = bar.AddComponent<RaceProgressBar>();
        // The bar starts with no icons.
        progressBar.Icons = new RaceProgress[0];

        // Unlike the panels hidden further down, this one is inactive from creation. The network
        // manager shows it.
        var status = Build.UI("StatusPanel", canvas).Inactive();
        var statusText = Build.Text("Status", status.transform);
        var pausePanel = Build.UI("PausePanel", canvas);
        Build.Button<TarainManager>("ResumeButton", pausePanel.transform, tm, "Pause");
        Build.Button<TarainManager>("PauseRestartButton", pausePanel.transform, tm, "Restart");
        Build.Button<TarainManager>("PauseHomeButton", pausePanel.transform, tm, "GotoManu");
        var multiPause = Build.UI("MultiPausePanel", canvas);
        Build.Button<TarainManager>("LeaveButton", multiPause.transform, tm, "GotoManu");
        var gameover = Build.UI("GameOverPanel", canvas);
        var ranks = Build.UI("RankList", gameover.transform);
        Build.Button<TarainManager>("RestartButton", gameover.transform, tm, "Restart");
        Build.Button<TarainManager>("MenuButton", gameover.transform, tm, "GotoManu");
        var notEnough = Build.UI("NotEnoughGemsPanel", canvas);
        var disconnect = Build.UI("DisconnectPanel", canvas);
        Build.Text("DisconnectText", disconnect.transform, "Connection lost");
        var ratePopup = gameover.AddComponent<RatePopUpScript>();
        ratePopup.ratePopup = Build.UI("RatePanel", canvas);
        ClipEvent.Add(gameover, null, "CheckAndShowPopup", 1); // the game-over panel's animation asks for a rating
        Build.Button<RatePopUpScript>("RateYesButton", ratePopup.ratePopup.transform, ratePopup, "RateYesPressed");
        Build.Button<RatePopUpScript>("RateNoButton", ratePopup.ratePopup.transform, ratePopup, "RateNoPressed");
        RewardPopup(canvas);
        var coinAnim = Flash("CoinAnim", canvas);
        var gemAnim = Flash("GemAnim", canvas);
        // The listed panels are hidden only after their buttons and children exist. The disconnect
        // panel and the reward popup are not in the list, and the coin and gem flashes are already
        // inactive.
        foreach (var panel in new[] { pausePanel, multiPause, gameover, notEnough, ratePopup.ratePopup }) panel.SetActive(false);

        // The same array object that Pieces filled, indexed by ObjectInfo type.
        tm.PathPrefabs = pieces;
        tm.Status = statusText;
        tm.gameover = gameover;
        tm.GamePause = pausePanel;
        tm.MultiGamePause = multiPause;
        tm.Signals = signals;
        tm.green = Green; tm.yellow = Yellow; tm.Gray = Gray; tm.Red = Red;
        tm.PowerUpSprites = PowerUpPics;
        tm.CurrentPowerUpSprite = current;
        tm.config = net;
        tm.terrainP = terrain;
        tm.gameHUD = hud.gameObject;
        tm.spawnPos = spawn;
        // Offline prefabs only: players are resources, while bots are the unregistered offline bot
        // prefabs.
        tm.Player = players;
        tm.AiBots = bots;
        tm.positionManager = pm;
        tm.RaceProgress = progress;
        tm.NotEnoughGemsPanel = notEnough;
        tm.raceProgressBar = progressBar;
        tm.coins = coins;
        tm.gems = gems;
        tm.environments = envs;
        tm.pauseBtn = pause;
        tm.homeBtn = home;
        tm.ratePopupScript = ratePopup;
        tm.iconPrefab = icon;
        tm.disconnectPanel = disconnect;
        tm.coinAnim = coinAnim;
        tm.gemAnim = gemAnim;

        // The rank-list row prefab; board rows go to the game-over list instead.
        pm.positionTextPrefab = rankRow;
        pm.positionTexts = new System.Collections.Generic.List<GameObject>();
        pm.gameoverRankParent = ranks;
        pm.gameoverRankItem = boardRow;
        pm.mainCamera = cam.transform;
        pm.skipButton = skip;
        // The jump, duck and power-up buttons, in that order.
        pm.uiButtons = buttons;

        // Network player prefabs, in the same character order as players.
        net.PrefabsToInstantiate = networkPlayers;
        net.SpawnPosition = spawn;
        net.statusPanel = status;
        net.generateBots = true;

        // online, the game's connection joins a room once the scene runs (OnJoinedRoom then builds the level)
        Build.Obj("PhotonConnection").AddComponent<PhotonConnection>();
    }

    static void BuildTutorial()
    {
        // The tutorial needs only the lights, not the camera.
        var signals = MainCamera(out _);
        Audio();
        Stage();
        // The tutorial manager gets the lights and their four colours, but no level pieces.
        var tm = Build.Obj("TutorialManager").AddComponent<TutorialManager>();
        tm.Signals = signals;
        tm.green = Green; tm.yellow = Yellow; tm.Gray = Gray; tm.Red = Red;

        var canvas = Build.UI("Canvas").transform;
        // The controls sit straight on the canvas, with no HUD holder.
        var buttons = Controls(canvas);
        Build.Button<TutorialManager>("SkipButton", canvas, tm, "LoadMainMenu");

        // a long street with coins and two power-ups to try
        var ground = Build.Obj("Ground", null, 740, 0).Tagged("Ground", 10);
        Build.Sprite(ground);
        // A box 1520 wide centred at x 740 spans x -20 to 1500, with its surface at y 0.
        Offset(Build.Box(ground, 1520, 2), -1);
        // Five coins from the type-30 prefab at x 20, 22, 24, 26 and 28, height 1.5.
        for (int i = 0; i < 5; i++) UnityEngine.Object.Instantiate(pieces[30], new Vector3(20 + 2 * i, 1.5f, 0), Quaternion.identity);
        // Slot 24 is kinds[9], a rocket box; slot 21 (kinds[6]) is a booster box at x 160.
        UnityEngine.Object.Instantiate(pieces[24], new Vector3(40, 1.5f, 0), Quaternion.identity);
        UnityEngine.Object.Instantiate(pieces[21], new Vector3(160, 1.5f, 0), Quaternion.identity);

        // The racer is placed at z -1, in front of the street.
        var player = UnityEngine.Object.Instantiate(players[PlayerPrefs.GetInt("CurrentCharacter", 0)], new Vector3(0, 2, -1), Quaternion.identity);
        // the tutorial's power-up button is wired to the tutorial's use of the held power-up
        buttons[2].GetComponent<Button>().onClick.AddListener(player.GetComponent<PlayerControl>().UsePowerUpTutorial);
    }

    // the camera that follows the player, with the start lights hanging above its view
    static GameObject MainCamera(out GameObject cam)
    {
        // Obj places it at (0, 2, 0); the next line moves it back to z -10 so it looks along the
        // scene.
        cam = Build.Obj("Main Camera", null, 0, 2).Tagged("MainCamera");
        cam.transform.position = new Vector3(0, 2, -10);
        cam.AddComponent<Camera>().orthographicSize = 5.6f;
        cam.AddComponent<CustomeSmoothFollow>().ofset = 2;
        // The lights hang 7.9 above the camera, at x -1, 0 and 1, and all start Gray.
        var signals = Build.Obj("Signals", cam.transform, 0, 7.9f);
        foreach (var (light, x) in new[] { ("RedLight", -1f), ("YellowLight", 0f), ("GreenLight", 1f) })
            Build.Sprite(Build.Obj(light, signals.transform, x, 0)).sprite = Gray;
        return signals;
    }

    // the sound hub: effects on its own source, music on the Music child's (on when the music switch is)
    static void Audio()
    {
        var go = Build.Obj("AudioController");
        go.AddComponent<AudioSource>();
        var ac = go.AddComponent<AudioController>();
        // Every public AudioClip field of AudioController gets a clip named after the field. No
        // field has to be listed here, so new clip fields are filled too.
        foreach (var f in typeof(AudioController).GetFields())
            if (f.FieldType == typeof(AudioClip)) f.SetValue(ac, Build.Clip(f.Name));
        ac.BGAudioPlayer = Build.Obj("Music", go.transform).AddComponent<AudioSource>();
        ac.BGAudioPlayer.clip = Build.Clip("RaceMusic");
        // The music source starts disabled.
        ac.BGAudioPlayer.enabled = false;
    }

    // jump, duck and power-up buttons (PlayerControl finds them by tag and wires them itself)
    static GameObject[] Controls(Transform parent)
    {
        var jump = Build.Button("JumpButton", parent).gameObject.Tagged("JumpButton");
        var duck = Build.Button("DuckButton", parent).gameObject.Tagged("DuckButton");
        // The power-up button has a tagged image child, so the icon can be found apart from the
        // button.
        var power = Build.Button("PowerUpButton", parent).gameObject.Tagged("PowerUpButton");
        Build.Image("PowerUpImage", power.transform).gameObject.Tagged("PowerUpImage");
        // The order is what callers index by: the tutorial wires buttons[2], the power-up button.
        return new[] { jump, duck, power };
    }

    // the podium above the ground after the finish: a block per place, each with a wall that stops the racer put on it
    static GameObject Stage()
    {
        var stage = Build.Obj("PositionStage", null, 505, 8).Tagged("PositionStage");
        var ps = stage.AddComponent<PositionStage>();
        ps.Positions = new Transform[3];
        // Pairs of (x, top) for first, second and third place. First place is at x 0 and 0.5 up,
        // second at x -4 and 0.3 down, third at x 4 and 0.8 down.
        var blocks = new[] { (0f, 0.5f), (-4f, -0.3f), (4f, -0.8f) };
        for (int i = 0; i < 3; i++)
        {
            var (x, top) = blocks[i];
            var block = Build.Obj("Podium" + (i + 1), stage.transform, x, top);
            Build.Sprite(block);
            // The 3 by 1 box centred 0.5 down spans y -1 to 0, so each block's origin is its top
            // surface. For first place this is 8.5 in the stage's frame, which has its origin at
            // (505, 8).
            Offset(Build.Box(block, 3, 1), -0.5f);
            // The wall is 0.3 wide at x 1.65, just past the block's right edge at 1.5, and spans y
            // 0 to 3 above the top.
            Build.Box(Build.Obj("Wall", block.transform, 1.65f, 1.5f), 0.3f, 3);
            // The spot a racer is put on, 1.25 above the block's top.
            ps.Positions[i] = Build.Obj("Place" + (i + 1), block.transform, 0, 1.25f).transform;
        }
        return stage;
    }

    // a theme's background, following the camera: sky, drifting clouds, hills, and the city's boats and plane
    static GameObject Environment(string name, Transform cam, bool city)
    {
        var env = Build.Obj(name, cam, 0, 0);
        // The sky draws at order -3, behind the hills at -2.
        Build.Sprite(Build.Obj("Sky", env.transform)).gameObject.AddComponent<LayerOrder>().Order = -3;
        var clouds = Build.Obj("Clouds", env.transform, 0, 3);
        Build.Sprite(clouds);
        clouds.AddComponent<parallaxing>().ParallaxingSpeed = 0.3f;
        Build.Sprite(Build.Obj("Hills", env.transform, 0, -2)).gameObject.AddComponent<LayerOrder>().Order = -2;
        Build.Obj("LayoutGuide", env.transform).AddComponent<TurnMeOff>();
        if (city)
        {
            var boat = Build.Obj("Boat", env.transform, 0, -3);
            Build.Sprite(boat);
            boat.AddComponent<ShipController>().Speed = 1;
            var plane = Build.Obj("Plane", env.transform, -6, 4);
            Build.Sprite(plane);
            Build.Obj("Trail", plane.transform).AddComponent<ParticleEmitter>();
            plane.AddComponent<MissileMove>();
        }
        return env;
    }

    static void RewardPopup(Transform canvas)
    {
        // The popup's claim panel holds both reward images and the quantity label, and its button
        // calls ClaimReward by reflection.
        var popup = Build.UI("RewardPopup", canvas).AddComponent<RewardPopup>();
        popup.claimPanel = Build.UI("ClaimPanel", popup.transform);
        popup.imageCoin = Build.Image("RewardCoin", popup.claimPanel.transform);
        popup.imageGem = Build.Image("RewardGem", popup.claimPanel.transform);
        popup.quantityText = Build.Text("RewardQuantity", popup.claimPanel.transform);
        Build.Button<RewardPopup>("ClaimButton", popup.claimPanel.transform, popup, "ClaimReward");
    }

    // a coin or gem burst that plays once when switched on, then switches itself off
    static GameObject Flash(string name, Transform canvas)
    {
        var go = Build.Image(name, canvas).gameObject;
        go.AddComponent<DisableAfterNimation>();
        // This start-clip event fires 1 s after every enable. Because the object starts inactive,
        // nothing fires until it is first switched on.
        ClipEvent.Add(go, null, "Disable", 1);
        return go.Inactive();
    }
}

// The host's part: an event in one of an object's animation clips. Unity's Animator calls that method by name on
// the object's scripts when the clip reaches it: the clip the object starts with (no trigger), or the clip a trigger plays.
public class ClipEvent : MonoBehaviour
{
    /// <summary>
    /// An empty or null trigger marks the start clip: the event is played on each enable instead of
    /// being polled.
    /// </summary>
    public string trigger, method;
    public float time;
    /// <summary>
    /// Set while a call to Reach is waiting. A second play before then is dropped, so a trigger set
    /// twice within the delay still gives one call.
    /// </summary>
    bool pending;

    public static void Add(GameObject go, string trigger, string method, float time)
    {
        var e = go.AddComponent<ClipEvent>();
        e.trigger = trigger;
        e.method = method;
        e.time = time;
    }

    void OnEnable()
    {
        // Each enable restarts start-clip events, so a splash or flash that is switched off and on
        // again fires again.
        if (string.IsNullOrEmpty(trigger)) Play();
    }

    void Update()
    {
        var animator = GetComponent<Animator>();
        // With no trigger, the check stops before touching the animator. So objects without an
        // Animator (splash, flashes) may carry start-clip events, while triggered events need one.
        if (!string.IsNullOrEmpty(trigger) && animator.IsTriggerSet(trigger))
        {
            // The trigger is consumed here so that the next frame does not see it again and play
            // twice.
            animator.ResetTrigger(trigger);
            Play();
        }
    }

    void Play()
    {
        if (pending) return;
        pending = true;
        // Reach runs after time seconds through MonoBehaviour.Invoke.
        Invoke("Reach", time);
    }

    void Reach()
    {
        pending = false;
        // Every script on the object is asked, this ClipEvent included. Each event looks up only
        // its own method, so an object with two events, such as the bubble, gets two separate
        // calls.
        foreach (var b in GetComponents<MonoBehaviour>())
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
    }
}
