// The host's part of a scene load: builds the game's one scene in code, as Unity would load it from the scene
// file. Every scene object is made inactive, given its components and inspector values, and returned in an
// activation order that satisfies the Awakes that look others up. Art is blank placeholder objects with names.
using System.Collections.Generic;
using SELSALIO;
using TMPro;
using Tiled2Unity;
using UnityEngine;
using UnityEngine.Audio;

public static class Scene
{
    // Course layout: chunks are ChunkHeight units tall and hang below their origin (Tiled2Unity maps grow
    // downward), so chunk k sits at y = 32k and covers y 32(k-1)..32k. The river runs between the banks'
    // inner edges at x = -RiverHalfWidth..+RiverHalfWidth.
    public const float ChunkHeight = 32f;
    /// <summary>
    /// The river's geometry: banks stand with inner edges at ±4, the invisible wall is 16 units
    /// wide and each chunk's sound trigger spans the 8-unit river.
    /// </summary>
    public const float RiverHalfWidth = 4f;
    /// <summary>
    /// The main camera's orthographic half-height: it sees 8 units above and below the rig, and the
    /// zoom curve starts at this size.
    /// </summary>
    public const float CameraSize = 8f;
    /// <summary>
    /// The camera rig starts here, and chunk 0's panda_start spot uses the same y, so with chunk 0
    /// at y 0 the view opens on that spot.
    /// </summary>
    static readonly Vector3 PandaStart = new Vector3(0f, -26f, 0f);

    public static GameObject[] Build()
    {
        var order = new List<GameObject>();

        // ---- cameras ----
        // The UI camera looks at the canvases, laid out in screen pixels around the origin: with it centred on
        // the screen and half a screen tall, a canvas point (x, y) is screen pixel (x, y).
        var uiCamera = Root("UICamera", "UICamera");
        // Worked for a 1080-pixel-tall screen: the camera sits at y 540 with half-height 540, so
        // it sees y 0 to 1080; z -100 keeps the canvases at z 0 in front of it.
        uiCamera.transform.position = new Vector3(EngineHost.ScreenWidth / 2f, EngineHost.ScreenHeight / 2f, -100f);
        var uiCam = uiCamera.AddComponent<Camera>();
        uiCam.orthographic = true;
        uiCam.orthographicSize = EngineHost.ScreenHeight / 2f;
        order.Add(uiCamera);

        var rig = Root("CameraRig");
        rig.transform.position = PandaStart;
        // The camera is a child at z -10, so it moves with the rig and stays in front of the z 0
        // plane; the MainCamera tag is what Camera.main looks for in Unity.
        var mainCamera = Child(rig, "Main Camera", 0f, 0f, -10f);
        mainCamera.tag = "MainCamera";
        var cam = mainCamera.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = CameraSize;
        var zoom = mainCamera.AddComponent<CameraVelocityZoom>();
        zoom.speedDamping = 0.5f;
        zoom.zoomDamping = 0.1f;
        // Size 8 at curve time 0 and 9.5 at time 1; the fov curve gives 60 at both ends.
        zoom.zoomCurve = new AnimationCurve(new Keyframe(0f, CameraSize), new Keyframe(1f, CameraSize + 1.5f));
        zoom.fovCurve = new AnimationCurve(new Keyframe(0f, 60f), new Keyframe(1f, 60f));
        zoom.maxZoomAtSpeed = 10f;
        // The invisible wall keeps the panda from drifting out of the bottom of the view: a bank below it.
        var wall = Child(rig, "InvisibleWall", 0f, -CameraSize - 0.5f);
        wall.layer = LayerMask.NameToLayer("RiverBank");
        wall.AddComponent<BoxCollider2D>().size = new Vector2(RiverHalfWidth * 4f, 1f);
        // Built inactive; Camera2DFollow gets it through _invisibleWall.
        wall.SetActive(false);
        var follow = rig.AddComponent<Camera2DFollow>();
        follow.damping = 0.1f;
        follow._invisibleWall = wall;
        order.Add(rig);

        // ---- sound ----
        var soundManager = Root("SoundManager");
        soundManager.AddComponent<AudioSource>();
        var sm = soundManager.AddComponent<SoundManager>();
        // Music and sound effects each get a mixer with an enabled and a muted snapshot, and
        // Snapshot ties each snapshot to its own mixer.
        sm._musicMixer = Asset(new AudioMixer(), "MusicMixer");
        sm._musicEnabledSnapshot = Snapshot(sm._musicMixer, "MusicEnabled");
        sm._musicMutedSnapshot = Snapshot(sm._musicMixer, "MusicMuted");
        sm._soundMixer = Asset(new AudioMixer(), "SfxMixer");
        sm._soundEnabledSnapshot = Snapshot(sm._soundMixer, "SoundEnabled");
        sm._soundMutedSnapshot = Snapshot(sm._soundMixer, "SoundMuted");
        var soundList = ScriptableObject.CreateInstance<SoundList>();
        soundList.name = "SoundList";
        soundList._soundEntries = new List<SoundList.SoundEntry>();
        // Entries keep the upper-case key as _name and use its lower-case form as the clip name:
        // SPEND_COIN plays the clip spend_coin.
        foreach (var n in new[] { "SPEND_COIN", "PAUSE", "TUBE_POP_FLY1", "SLEEP", "FOOD_COLLECTED", "RIBBON_SLIDE",
                                  "NEW_ITEM_UNLOCKED", "DUPLICATE_ITEM_UNLOCKED", "NEW_TOP" })
            soundList._soundEntries.Add(new SoundList.SoundEntry { _name = n, _clip = Clip(n.ToLowerInvariant()) });
        sm._soundList = soundList;
        order.Add(soundManager);

        // Only the menu music plays on awake, so it starts as the scene is activated; the game
        // music does not start by itself.
        order.Add(Source("Game_Music", "game_music").AddComponent<PlayMusic>().gameObject);
        order.Add(Source("FrontEnd_Music", "menu_music", true).AddComponent<MenuUIMusic>().gameObject);
        // These three carry an AudioSource with no clip.
        order.Add(Source("CoinSound", null));
        order.Add(Source("CarrotSound", null));
        order.Add(Source("WallBounce", null));
        var timerWarning = Source("TimerWarning", "timer_warning").AddComponent<TimerWarning>();
        timerWarning.delay = 1f;
        timerWarning.enabled = false;   // GameManager switches it on at 5 s left
        order.Add(timerWarning.gameObject);
        var timeUp = Source("TimeUp", null).AddComponent<TimeUp>();
        timeUp._endSounds = new[] { Clip("time_up1"), Clip("time_up2") };
        order.Add(timeUp.gameObject);

        // ---- data and managers ----
        var characterManager = Root("CharacterManager");
        var cm = characterManager.AddComponent<CharacterManager>();
        // Order matters wherever an item is named by its place in this list, as Prize.index is: 0
        // is neither purchasable nor winnable, 1 and 2 are only winnable, 3 and 4 only
        // purchasable.
        cm._characterData = new List<CharacterData>
        {
            Character("Panda", "char_001", false, false),
            Character("Red Panda", "char_005", false, true),
            Character("Koala", "char_006", false, true),
            Character("Polar Bear", "com.ixsavia.panda.char_002", true, false),
            Character("Grizzly", "com.ixsavia.panda.char_003", true, false),
        };
        // Tubes repeat the characters' pattern of flags by index.
        cm._tubeData = new List<TubeData>
        {
            Tube("Classic Tube", "tube_001", false, false),
            Tube("Stripy Tube", "tube_049", false, true),
            Tube("Donut Tube", "tube_050", false, true),
            Tube("Gold Tube", "com.ixsavia.panda.tube_002", true, false),
            Tube("Rainbow Tube", "com.ixsavia.panda.tube_003", true, false),
        };
        order.Add(characterManager);

        var inventory = Root("InventoryManager");
        inventory.AddComponent<InventoryManager>();
        order.Add(inventory);
        var gifts = Root("GiftManager");
        gifts.AddComponent<GiftManager>();
        order.Add(gifts);
        var luckyDip = Root("LuckyDipManager");
        luckyDip.AddComponent<LuckyDipManager>();
        order.Add(luckyDip);
        var friends = Root("FriendsDataManager");
        // The score marker prefab is passed as its ScoreMarker component, not as its GameObject.
        friends.AddComponent<FriendsDataManager>()._scoreMarkerPrefab = ScoreMarkerPrefab();
        order.Add(friends);

        // ---- player ----
        order.Add(Player());

        // ---- interface ----
        var ui = Root("UserInterfaceManager");
        var uim = ui.AddComponent<UserInterfaceManager>();
        uim._screenPrefabs = Screens.BuildScreenPrefabs();
        uim._preloadScreens = true;
        order.Add(ui);

        // ---- course ----
        var carrotPool = Root("CarrotPool");
        // Each pool gets a template prefab; ChunkManager's _carrotPrefab and _coinPrefab then take
        // the pool components, not the template prefabs.
        var carrots = carrotPool.AddComponent<CollectableObjectPool>();
        carrots._templatePrefab = CarrotPrefab();
        order.Add(carrotPool);
        var coinPool = Root("CoinPool");
        var coins = coinPool.AddComponent<CollectableObjectPool>();
        coins._templatePrefab = CoinPrefab();
        order.Add(coinPool);

        var course = Root("ChunkManager");
        var chunks = course.AddComponent<ChunkManager>();
        chunks._carrotPrefab = carrots;
        chunks._coinPrefab = coins;
        chunks._rockPrefab = RockPrefab();
        chunks._presentPrefab = PresentPrefab();
        chunks._chunkList = new List<GameObject>();
        // One chunk prefab per ChunkLayouts entry, five in all, in the same order.
        for (int i = 0; i < ChunkLayouts.Length; i++) chunks._chunkList.Add(ChunkPrefab(i));
        order.Add(course);

        EngineHost.RegisterResource("Ripple", RipplePrefab());

        // ---- game manager, last: its Awake looks up everything above ----
        var game = Root("GameManager");
        // The run-start source sits beside GameManager with playOnAwake off, so its clip sounds
        // only when played.
        var runStart = game.AddComponent<AudioSource>();
        runStart.playOnAwake = false;
        runStart.clip = Clip("run_start");
        var gm = game.AddComponent<GameManager>();
        gm.initialLevelTime = 15f;
        gm.scoreScale = 0.5f;
        gm.godMode = false;
        order.Add(game);

        return order.ToArray();
    }

    // ---------------------------------------------------------------- player

    static GameObject Player()
    {
        var player = Root("Player", "Player");
        var body = player.AddComponent<Rigidbody2D>();
        body.gravityScale = 0f;     // seen from above: the river carries nothing down by itself
        body.mass = 1f;
        body.drag = 1f;
        body.angularDrag = 2f;
        // The solid body has radius 0.7 and the bank trigger below has radius 1.2, so the trigger
        // reaches 0.5 units past the body and overlaps a bank before the tube touches it.
        player.AddComponent<CircleCollider2D>().radius = 0.7f;
        player.AddComponent<AudioSource>();
        var pc = player.AddComponent<PlayerController>();
        pc._touchForce = 300f;
        pc._tapSounds = new[] { Clip("paddle1"), Clip("paddle2"), Clip("paddle3") };
        pc._gasEffect = Effect("GasEffect").transform;
        player.AddComponent<TubeBounceSound>().wallBounce = Clip("wall_bounce");
        player.AddComponent<LimitVelocity>().maxSpeed = 6f;
        player.AddComponent<Boyancy>().depth = 1f;   // bobs once as the scene starts

        var bank = Child(player, "BankTrigger");
        var trigger = bank.AddComponent<CircleCollider2D>();
        trigger.radius = 1.2f;
        trigger.isTrigger = true;
        bank.AddComponent<BankCompression>().force = 30f;

        // z -0.2 puts the character just in front of the tube; FixedRotation sits on this child
        // rather than on the physics body.
        var characterRoot = Child(player, "CharacterRoot", 0f, 0f, -0.2f);
        characterRoot.AddComponent<FixedRotation>();
        pc._characterRoot = characterRoot.transform;
        pc._tubeRoot = Child(player, "TubeRoot").transform;

        // Sleep particles sit 1 unit above the tube and start inactive.
        var sleep = Child(player, "SleepEffect", 0f, 1f, -0.5f);
        sleep.AddComponent<ParticleSystem>();
        sleep.SetActive(false);
        pc._sleepEffect = sleep.transform;
        return player;
    }

    // ---------------------------------------------------------------- data

    static CharacterData Character(string name, string iapId, bool purchasable, bool winnable)
    {
        // The object name and the private _name field both get the display name; the other fields
        // are private too, so Inspector sets them and throws MissingFieldException if
        // CharacterData lacks one.
        var data = ScriptableObject.CreateInstance<CharacterData>();
        data.name = name;
        Inspector.Set(data, "_name", name);
        Inspector.Set(data, "_iapId", iapId);
        Inspector.Set(data, "_isPurchasable", purchasable);
        Inspector.Set(data, "_isWinnable", winnable);
        // Two model prefabs per character, such as "Panda Model" and "Panda UI Model", each with a
        // material of its own name.
        Inspector.Set(data, "_gameModel", CharacterModel(name + " Model"));
        Inspector.Set(data, "_uiModel", CharacterModel(name + " UI Model"));
        return data;
    }

    static TubeData Tube(string name, string iapId, bool purchasable, bool winnable)
    {
        var data = ScriptableObject.CreateInstance<TubeData>();
        data.name = name;
        Inspector.Set(data, "_name", name);
        Inspector.Set(data, "_iapId", iapId);
        Inspector.Set(data, "_isPurchasable", purchasable);
        Inspector.Set(data, "_isWinnable", winnable);
        Inspector.Set(data, "_gameModel", TubeModel(name + " Model"));
        Inspector.Set(data, "_uiModel", TubeModel(name + " UI Model"));
        // The tube's own material is named after the tube, so Gold Tube has three: Gold Tube, Gold
        // Tube Model and Gold Tube UI Model.
        Inspector.Set(data, "_material", Mat(name));
        return data;
    }

    // A character model: an animator that blinks at random and sleeps on the Sleep trigger, and a mesh.
    static GameObject CharacterModel(string name)
    {
        var model = Prefab(name);
        model.AddComponent<Animator>();
        var blink = model.AddComponent<AnimTriggerRandomTime>();
        blink._triggerName = "Blink";
        blink._minTime = 2f;
        blink._maxTime = 6f;
        Child(model, "Mesh").AddComponent<MeshRenderer>().sharedMaterial = Mat(name);
        return model;
    }

    static GameObject TubeModel(string name)
    {
        var model = Prefab(name);
        Child(model, "Mesh").AddComponent<MeshRenderer>().sharedMaterial = Mat(name);
        return model;
    }

    // ---------------------------------------------------------------- course prefabs

    // Spawn spots per chunk, in the chunk's local units (x across the river, y from -ChunkHeight up to 0).
    // Things spawn one unit right of and above their spot.
    static readonly (string layer, float x, float y)[][] ChunkLayouts =
    {
        new[] { ("panda_start", 0f, PandaStart.y), ("rock_locked", 0.5f, -23f), ("carrot", -1f, -20f),
                ("rock_locked", -2.5f, -17f), ("present", -3f, -14f), ("carrot_locked", 0f, -10f),
                ("rock_locked", 1.5f, -6f), ("present", -2f, -3f) },
        new[] { ("carrot", -1f, -28f), ("rock_locked", -3.5f, -22f), ("present", 1f, -18f),
                ("carrot_locked", -2f, -12f), ("rock_locked", 0.5f, -7f), ("present", -1f, -3f) },
        new[] { ("rock_locked", -1.5f, -26f), ("carrot", -2.5f, -20f), ("present", 0.5f, -16f),
                ("rock_locked", 1.5f, -11f), ("carrot_locked", -1f, -5f) },
        new[] { ("carrot_locked", 0f, -29f), ("present", -3f, -24f), ("rock_locked", -1f, -18f),
                ("carrot", 1f, -12f), ("rock_locked", -3.5f, -6f), ("present", -1f, -2f) },
        new[] { ("present", -1f, -29f), ("rock_locked", 1f, -24f), ("carrot_locked", -3f, -19f),
                ("rock_locked", -1f, -13f), ("carrot", -1f, -7f), ("present", 0f, -3f) },
    };

    static GameObject ChunkPrefab(int index)
    {
        var chunk = Prefab("Chunk" + index);
        // 32 tiles of 32 pixels at 1/32 unit a pixel: ChunkHeight units.
        var map = chunk.AddComponent<TiledMap>();
        map.MapHeightInPixels = 32 * 32;
        map.ExportScale = ChunkHeight / map.MapHeightInPixels;

        int riverBank = LayerMask.NameToLayer("RiverBank");
        foreach (var side in new[] { -1f, 1f })
        {
            // Each bank is centred 5.5 units out and 3 wide, so it spans 4 to 7 from the middle
            // and its inner edge meets RiverHalfWidth; at y -16 and 32 tall it covers the whole
            // chunk.
            var bank = Child(chunk, side < 0 ? "BankLeft" : "BankRight", side * (RiverHalfWidth + 1.5f), -ChunkHeight / 2f);
            bank.layer = riverBank;
            bank.AddComponent<BoxCollider2D>().size = new Vector2(3f, ChunkHeight);
            bank.AddComponent<SpriteRenderer>().sprite = Sprite("bank");
        }

        // A trigger across the full river width at the chunk's middle, so anything passing down
        // the river through the chunk crosses it.
        var env = Child(chunk, "EnvSound", 0f, -ChunkHeight / 2f);
        var envTrigger = env.AddComponent<BoxCollider2D>();
        envTrigger.size = new Vector2(RiverHalfWidth * 2f, 1f);
        envTrigger.isTrigger = true;
        env.AddComponent<AudioSource>();
        env.AddComponent<EnvSoundTrigger>()._envSounds = new[] { Clip("river_birds"), Clip("river_frogs") };

        var objects = Child(chunk, "Objects");
        // Each spot becomes an empty child named by its layer string, with no components; every y
        // lies within -32..0 and every x inside ±4. Traced: a chunk at y 32 puts layout 1's carrot
        // (-1, -28) at world (-1, 4), spawning at (0, 5).
        foreach (var spot in ChunkLayouts[index]) Child(objects, spot.layer, spot.x, spot.y);
        return chunk;
    }

    static GameObject CarrotPrefab()
    {
        var carrot = Prefab("Carrot");
        carrot.AddComponent<SpriteRenderer>().sprite = Sprite("carrot");
        var trigger = carrot.AddComponent<CircleCollider2D>();
        trigger.radius = 0.5f;
        trigger.isTrigger = true;
        // The Collect clip ends by returning the carrot to its pool.
        carrot.AddComponent<Animator>().AddClipEvent("Collect", "DestroyFood", 0.5f);
        carrot.AddComponent<CarrotController>().bonusTimeAmount = 3f;
        carrot.AddComponent<CarrotSoundTrigger>().clip = Clip("carrot_pickup");
        return carrot;
    }

    static GameObject CoinPrefab()
    {
        var coin = Prefab("Coin");
        coin.AddComponent<SpriteRenderer>().sprite = Sprite("coin");
        var trigger = coin.AddComponent<CircleCollider2D>();
        trigger.radius = 0.5f;
        trigger.isTrigger = true;
        // Coins use the same 0.5 clip event as carrots but call DestroyCoin.
        coin.AddComponent<Animator>().AddClipEvent("Collect", "DestroyCoin", 0.5f);
        coin.AddComponent<CoinController>();
        coin.AddComponent<CoinSoundTrigger>().clip = Clip("coin_pickup");
        return coin;
    }

    static GameObject RockPrefab()
    {
        var rock = Prefab("Rock");
        rock.AddComponent<SpriteRenderer>().sprite = Sprite("rock");
        // The solid collider and the sound child's trigger both have radius 0.6, so the trigger
        // covers exactly the rock's solid area.
        rock.AddComponent<CircleCollider2D>().radius = 0.6f;
        rock.AddComponent<RockObstacle>()._smokePuff = Effect("SmokePuff").transform;
        // The splash sound has its own trigger, so the obstacle itself only hears the solid contact.
        var sound = Child(rock, "RockSound");
        var trigger = sound.AddComponent<CircleCollider2D>();
        trigger.radius = 0.6f;
        trigger.isTrigger = true;
        var rockHit = sound.AddComponent<AudioSource>();
        rockHit.playOnAwake = false;
        rockHit.clip = Clip("rock_hit");
        sound.AddComponent<RockSoundTrigger>();
        return rock;
    }

    static GameObject PresentPrefab()
    {
        var present = Prefab("Present");
        present.AddComponent<SpriteRenderer>().sprite = Sprite("present");
        var trigger = present.AddComponent<CircleCollider2D>();
        trigger.radius = 0.5f;
        trigger.isTrigger = true;
        present.AddComponent<PresentController>();
        return present;
    }

    static GameObject RipplePrefab()
    {
        var particles = Prefab("RippleParticles");
        Child(particles, "Particles").AddComponent<ParticleSystem>();
        var ripple = Prefab("Ripple");
        ripple.AddComponent<LineRenderer>();
        // Ripple holds the particle prefab; both are kept as prefabs.
        ripple.AddComponent<Ripple>().rippleParticlePrefab = particles;
        return ripple;
    }

    static ScoreMarker ScoreMarkerPrefab()
    {
        var marker = Prefab("ScoreMarker");
        var sm = marker.AddComponent<ScoreMarker>();
        sm._text = Child(marker, "Text").AddComponent<TextMeshPro>();
        sm._text2 = Child(marker, "Text2").AddComponent<TextMeshPro>();
        sm._text.fontSize = sm._text2.fontSize = 8f;   // 0.8 units an em: the entry repeats to fill 40 units
        sm._image = Child(marker, "Line").AddComponent<SpriteRenderer>();
        sm._image.sprite = Sprite("marker_line");
        return sm;
    }

    // A particle effect prefab (gas from a popped tube, smoke puff of a rock hit).
    static GameObject Effect(string name)
    {
        var effect = Prefab(name);
        effect.AddComponent<ParticleSystem>();
        return effect;
    }

    // ---------------------------------------------------------------- building blocks

    // A scene root, inactive until the scene load activates it.
    static GameObject Root(string name, string tag = null)
    {
        var go = new GameObject(name);
        // Deactivated before any component is added; in Unity an inactive object's Awake waits for
        // activation.
        go.SetActive(false);
        if (tag != null) go.tag = tag;
        return go;
    }

    // A prefab: kept under the engine's inactive holder, so building it wakes nothing.
    static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        EngineHost.MakePrefab(go);
        return go;
    }

    static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f, float z = 0f)
    {
        var go = new GameObject(name);
        // worldPositionStays false makes the next line's position local to the parent; a child of
        // an inactive root or prefab stays inactive in the hierarchy with it.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Source(string name, string clip, bool playOnAwake = false)
    {
        var go = Root(name);
        var source = go.AddComponent<AudioSource>();
        source.playOnAwake = playOnAwake;
        if (clip != null) source.clip = Clip(clip);
        return go;
    }

    static AudioMixerSnapshot Snapshot(AudioMixer mixer, string name)
    {
        var snapshot = Asset(new AudioMixerSnapshot(), name);
        snapshot.audioMixer = mixer;
        return snapshot;
    }

    /// <summary>
    /// Names the asset and hands back the same object, so creation and naming fit in one
    /// expression.
    /// </summary>
    static T Asset<T>(T asset, string name) where T : Object
    {
        asset.name = name;
        return asset;
    }

    /// <summary>
    /// Static caches keyed by name: asking twice for one name gives the same asset, such as
    /// Clip("paddle1"), and the caches outlive a single Build, so a second Build shares them.
    /// </summary>
    static readonly Dictionary<string, AudioClip> Clips = new Dictionary<string, AudioClip>();
    static readonly Dictionary<string, Material> Materials = new Dictionary<string, Material>();
    static readonly Dictionary<string, Sprite> Sprites = new Dictionary<string, Sprite>();
    /// <summary>
    /// Every material from Mat shares this one shader.
    /// </summary>
    static readonly Shader StandardShader = Asset(new Shader(), "Standard");

    static AudioClip Clip(string name)
    {
        if (!Clips.TryGetValue(name, out var clip)) Clips[name] = clip = Asset(new AudioClip(), name);
        return clip;
    }

    static Material Mat(string name)
    {
        if (!Materials.TryGetValue(name, out var mat)) Materials[name] = mat = Asset(new Material(StandardShader), name);
        return mat;
    }

    static Sprite Sprite(string name)
    {
        if (!Sprites.TryGetValue(name, out var sprite)) Sprites[name] = sprite = Asset(new Sprite(), name);
        return sprite;
    }
}
