// The host: builds what the Unity scene held, as the engine's scene loading does.
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds what the Unity scene held: the level along one ground line, or the systems-test scene,
/// with the game's own scripts and their serialized fields set as the scene set them.
/// </summary>
public class Level
{
    /// <summary>
    /// Handles to the built objects, read by Program's status line and by callers. In the
    /// systems-test scene, BuildBoss and the other level builders never run, so Boss,
    /// CreditSequence, Monk and the rest stay null there. Program checks Boss for null for this
    /// reason.
    /// </summary>
    public GameController Game;
    public Camera Camera;
    public AudioSource Music;
    public Image ScreenFade;
    public TextMesh HelpText;
    public HealthController PlayerHealth;
    public HealthController BossHealth;
    public Transform SpawnPoint;
    public AudioDialogueInteractiveObject Monk;
    public GameObject MonkLaugh;
    public GameObject MonkHalo;
    public InteractiveObjectSequence Shrine;
    public GameObject Flame;
    public Transform Crystal;
    public Transform Sword;
    public GameObject[] Candles;
    public Animator Banner;
    public Transform Sky;
    public BossController Boss;
    public Transform CreditSequence;
    public PlayerSystemsTestController SystemsTest;

    /// <summary>
    /// Starts a new scene with the level in it, left to right: the monk, the spawn, the shrine, the
    /// music and time-scale zones, the zone that wakes the boss, and the boss.
    /// </summary>
    public static Level Build()
    {
        // The order matters. BuildWorldFlags reads MonkHalo from BuildMonk and Camera from
        // BuildCommon. BuildBoss looks up the ShrineMouthOpen under Shrine, so BuildShrine must
        // run before it.
        var level = BuildCommon();
        level.BuildMonk();
        level.BuildShrine();
        level.BuildWorldFlags();
        level.BuildBoss();
        // These two are set only now because Boss and CreditSequence exist only after BuildBoss.
        // Engine.Set throws ArgumentException if GameController lacks a serialized field of that
        // name.
        Engine.Set(level.Game, "_boss", level.Boss);
        Engine.Set(level.Game, "_creditSequence", level.CreditSequence);
        return level;
    }

    /// <summary>
    /// Starts a new scene with the ground, the GameController with its player, and the systems-test
    /// controller with a PlayerInput of its own.
    /// </summary>
    public static Level BuildSystemsTest()
    {
        var level = BuildCommon();
        // The tester sits at the origin of the shared scene.
        var tester = Make("PlayerSystemsTest", 0, 0);
        level.SystemsTest = tester.AddComponent<PlayerSystemsTestController>();
        // Unlike the PlayerInput on the GameController, this one gets a Target: the tester built
        // just above.
        tester.AddComponent<PlayerInput>().Target = level.SystemsTest;
        return level;
    }

    private static Level BuildCommon()
    {
        // NewScene clears the component list, time, input and physics, and resets the script
        // classes' static fields. It must run before any object is made here, or that object would
        // be dropped.
        Engine.NewScene();
        // Resources.LoadAll reads WAV files from folders under this root. A missing folder yields
        // an empty array.
        Engine.ResourcesRoot = Path.Combine(System.AppContext.BaseDirectory, "Assets", "Resources");
        // Each name's index is its layer, so Player is 1, Enemy 3 and Ground 4. Every NameToLayer
        // and GetMask call below depends on this order.
        Engine.LayerNames = new[] { "Default", "Player", "DeadPlayer", "Enemy", "Ground" };
        // A fixed seed makes random choices repeat from run to run.
        Random.InitState(7);

        var level = new Level();
        var controller = Make("GameController", 0, 0);
        level.Game = controller.AddComponent<GameController>();
        // Program reports this source's clip name and volume as the music.
        level.Music = controller.AddComponent<AudioSource>();
        level.Music.volume = 0.8f;
        // The z of -10 matches the camera's own z, so following keeps the camera at the same
        // depth.
        Engine.Set(controller.AddComponent<CameraFollowBehavior>(), "_offset", new Vector3(0, 1, -10));
        controller.AddComponent<PlayerInput>();
        Engine.Set(level.Game, "_exitGameInputTarget", controller.AddComponent<ExitGameInputTarget>());

        // The centre sits at x 20 and the box is 80 wide and 1 high. So the ground spans x -20 to
        // 60 with its top at y 0, covering everything from the monk at -6 to the boss at 30.
        var ground = Make("Ground", 20, -0.5f);
        ground.layer = LayerMask.NameToLayer("Ground");
        ground.AddComponent<BoxCollider2D>().size = new Vector2(80, 1);

        // The UI objects below are children of the camera, so they move with it.
        level.Camera = Make("Main Camera", 0, 1, -10).AddComponent<Camera>();
        var screen = level.Camera.transform;
        // A local z of 10 under the camera at -10 puts the fade at world z 0. Program prints the
        // alpha of its colour.
        level.ScreenFade = Make("ScreenFade", 0, 0, 10, screen).AddComponent<Image>();
        // The player gets 3 hearts at the left of the view and the boss 4 at the right.
        level.PlayerHealth = Hearts("PlayerHealth", -7, 4, 3, screen);
        level.BossHealth = Hearts("BossHealth", 4, 4, 4, screen);

        var help = Make("HelpText", 0, -4, 10, screen).AddComponent<HelpTextController>();
        level.HelpText = Make("Text", 0, 0, 0, help.transform).AddComponent<TextMesh>();
        Engine.Set(help, "_text", level.HelpText);
        Engine.Set(help, "_left", Make("Left", -8, 0, 0, help.transform).transform);
        Engine.Set(help, "_right", Make("Right", 8, 0, 0, help.transform).transform);

        // The candle sound sits at x 6, where the shrine stands.
        var candleSound = Make("CandleSound", 6, 1);
        candleSound.AddComponent<AudioSource>().clip = Clip("candle-light", 1.5f);
        level.SpawnPoint = Make("SpawnPoint", 0, 1).transform;

        // Each Clip length is in seconds: 90 gives 3,969,000 samples at 44100 Hz, which reads back
        // as 90 s.
        Engine.Set(level.Game, "_mainMusic", Clip("main-theme", 90));
        Engine.Set(level.Game, "_bossIntro", Clip("boss-intro", 6));
        Engine.Set(level.Game, "_bossFight", Clip("boss-fight", 90));
        Engine.Set(level.Game, "_credits", Clip("credits-theme", 90));
        // The prefab is kept out of the running scene. The GameController can only bring it in by
        // cloning it with Instantiate.
        Engine.Set(level.Game, "_playerPrefab", BuildPlayerPrefab());
        Engine.Set(level.Game, "_playerHealth", level.PlayerHealth);
        Engine.Set(level.Game, "_bossHealth", level.BossHealth);
        Engine.Set(level.Game, "_candleLightSoundContainer", candleSound.transform);
        Engine.Set(level.Game, "_playerSpawnPoint", level.SpawnPoint);
        Engine.Set(level.Game, "_helpText", help);
        level.Game.ScreenFade = level.ScreenFade;
        return level;
    }

    /// <summary>
    /// This builds one prefab tree with the player's components and children. Serialized references
    /// to its own children are remapped to the clone's children when it is instantiated.
    /// </summary>
    private static Transform BuildPlayerPrefab()
    {
        // MakePrefab marks only the root, and Engine.Awake skips every component whose root is
        // marked. Nothing in this tree wakes until cloned.
        var player = Engine.MakePrefab(Make("Player", 0, 0));
        player.layer = LayerMask.NameToLayer("Player");
        var facade = player.AddComponent<Player>();
        player.AddComponent<SpriteRenderer>();
        var body = player.AddComponent<Rigidbody2D>();
        body.gravityScale = 2;
        body.drag = 4;
        player.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 1.2f);
        // The first state, idle, is the default and has no trigger. A trigger such as attack1
        // enters punch, which returns to idle after 0.4 s of scaled time. Die holds until FinalDie
        // enters dead. If a trigger matches no state, it is dropped at the next step.
        player.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
            .AddState("idle", null, 1)
            .AddState("punch", "attack1", 0.4f, "idle")
            .AddState("sword-swing", "attack2", 0.5f, "idle")
            .AddState("damaged", "Damaged", 0.2f, "idle")
            .AddState("die", "Die", 1)
            .AddState("dead", "FinalDie", 1);
        player.AddComponent<AudioSource>();

        var walking = player.AddComponent<WalkingActor>();
        walking.MaxWalkSpeed = 3;
        walking.WalkForce = 30;
        // The collider is 1.2 high and centred on the player, so y -0.6 is its bottom edge. The
        // feet sounds and the jump and land sounds sit there.
        var footsteps = Make("WalkingSounds", 0, -0.6f, 0, player.transform);
        footsteps.AddComponent<AudioSource>();
        walking.WalkingSounds = footsteps.AddComponent<RandomSoundPlayerToggledBehavior>();
        walking.WalkingSounds.Sounds = Package("Footsteps");
        walking.WalkingSounds.Delay = 0.35f;

        var jumping = player.AddComponent<JumpingActor>();
        jumping.JumpForce = 9;
        jumping.GroundedDistance = 0.7f;
        // The mask for layer 4 is 16, matching the ground's layer set in BuildCommon.
        jumping.GroundedLayerMask = LayerMask.GetMask("Ground");
        Engine.Set(jumping, "_jumpSounds", new[] { SoundPackage("JumpSound", "Jump", player.transform) });
        Engine.Set(jumping, "_landSounds", new[] { SoundPackage("LandSound", "Land", player.transform) });

        // Both weapons become children of the player, but only the punch is made current. The
        // sword's identifier is built into the prefab now.
        var punch = Weapon("Punch", WeaponIdentifiers.Punch, "attack1", "punch", 1, 1, "PunchHit", player.transform);
        Weapon("Sword", WeaponIdentifiers.Sword, "attack2", "sword-swing", 2, 1.5f, "SwordHit", player.transform);
        var combat = player.AddComponent<CombatActor>();
        // Enemy is the boss's layer, so the player's hits can reach the boss.
        Fighter(combat, punch, "Enemy", "PlayerAttack", "PlayerDeath", player.AddComponent<PlayerDeathGameReset>());

        player.AddComponent<InteractingActor>().InteractRange = 1.5f;
        // The arrow's two states have no next state, so each holds until the other's trigger
        // arrives.
        Make("InteractArrow", 0, 1.2f, 0, player.transform).AddComponent<InteractArrowController>()
            .gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
            .AddState("arrow-hidden", "Hide", 1)
            .AddState("arrow-shown", "Show", 1);
        player.AddComponent<DialogueCapableActor>();
        // Open plays for 0.3 s and then settles in talking. Talking has no trigger, so it is only
        // reached that way, and Close leaves it.
        Make("SpeechBubble", 0.6f, 1.2f, 0, player.transform).AddComponent<SpeechBubbleController>()
            .gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
            .AddState("speech-bubble-closed", "Close", 1)
            .AddState("speech-bubble-opening", "Open", 0.3f, "speech-bubble-talking")
            .AddState("speech-bubble-talking", null, 1);
        player.AddComponent<ActorInputTarget>();

        var swordOnBack = Make("SwordOnBack", -0.2f, 0.1f, 0, player.transform);
        swordOnBack.AddComponent<SpriteRenderer>();
        // Because these transforms are children of the prefab, Instantiate points the clone's
        // fields at the clone's own children.
        Engine.Set(facade, "_swordOnBack", swordOnBack.transform);
        Engine.Set(facade, "_swordJumpingPosition", Make("SwordJumpingPosition", -0.2f, 0.4f, 0, player.transform).transform);
        Engine.Set(facade, "_receivedObjectPosition", Make("ReceivedObjectPosition", 0.3f, 0.2f, 0, player.transform).transform);
        Engine.Set(facade, "_subsequentDeathSounds", Package("PlayerDeathLater"));
        return player.transform;
    }

    private void BuildMonk()
    {
        // The monk has a trigger collider, at x -6, left of the spawn.
        var monk = Make("Monk", -6, 0.6f);
        monk.AddComponent<BoxCollider2D>().isTrigger = true;
        monk.AddComponent<SpriteRenderer>();
        Monk = monk.AddComponent<AudioDialogueInteractiveObject>();
        Monk.Clips = Package("MonkVoice");

        MonkLaugh = Make("MonkLaugh", 0, 0, 0, monk.transform);
        MonkLaugh.AddComponent<AudioSource>();
        // This animator has no controller. Its state name reads empty and Step returns early, but
        // SetBool and GetBool still keep the laugh bool.
        MonkLaugh.AddComponent<Animator>();
        var toggle = MonkLaugh.AddComponent<PlayerFacingBehaviorToggle>();
        toggle.ToggleWhen = RelativeFacing.Away;
        // MonkLaughed is the flag the HaloHider in BuildWorldFlags requires.
        toggle.SetOnFirstToggle = new[] { GameStateFlags.MonkLaughed };
        toggle.Range = 3;
        toggle.MinimumDelay = 1;
        toggle.MaximumDelay = 2;
        MonkLaugh.AddComponent<ToggledAnimationChange>().AnimatorBoolName = "laugh";
        var laugh = MonkLaugh.AddComponent<RandomSoundPlayerToggledBehavior>();
        laugh.Sounds = Package("MonkLaugh");
        laugh.Delay = 0.5f;
        laugh.WaitClipDone = true;

        MonkHalo = Make("MonkHalo", 0, 0.8f, 0, monk.transform);
        MonkHalo.AddComponent<SpriteRenderer>();
    }

    private void BuildShrine()
    {
        // The shrine is a trigger collider at x 6.
        var shrine = Make("Shrine", 6, 1);
        shrine.AddComponent<BoxCollider2D>().isTrigger = true;
        shrine.AddComponent<SpriteRenderer>();
        // Idle holds until the Die trigger enters shrine-dead, which also holds.
        shrine.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
            .AddState("shrine-idle", null, 1)
            .AddState("shrine-dead", "Die", 1);
        Shrine = shrine.AddComponent<InteractiveObjectSequence>();

        Flame = Make("Flame", 0, 1, 0, shrine.transform);
        Flame.AddComponent<SpriteRenderer>();
        var mouth = Make("Mouth", 0, 0.3f, 0, shrine.transform);
        mouth.AddComponent<SpriteRenderer>();
        var glow = Make("GlowLight", 0, 0, 0, shrine.transform).AddComponent<Light>();
        // The glow starts at zero intensity and is handed to ShrineMouthOpen below.
        glow.intensity = 0;

        var crystal = Make("Crystal", 0, 0.3f, 0, shrine.transform);
        crystal.AddComponent<SpriteRenderer>();
        var crystalLight = crystal.AddComponent<Light>();
        var crystalGlow = crystal.AddComponent<GlowingLightBehavior>();
        Engine.Set(crystalGlow, "_targetIntensity", 3f);
        Engine.Set(crystalGlow, "_glowDuration", 1f);
        Engine.Set(crystalGlow, "_light", crystalLight);
        // Engine.Awake requires activeInHierarchy, so the crystal's Light and glow behaviour get
        // no Awake at Play. They get it only once the crystal is activated.
        crystal.SetActive(false);
        Crystal = crystal.transform;

        var mouthOpen = Make("ShrineMouthOpen", 0, 0, 0, shrine.transform).AddComponent<ShrineMouthOpen>();
        // This gives three AudioSources on the same object.
        for (var i = 0; i < 3; i++)
        {
            mouthOpen.gameObject.AddComponent<AudioSource>();
        }

        Engine.Set(mouthOpen, "_flameOutSound", Clip("flame-out", 1));
        Engine.Set(mouthOpen, "_phaseOneSound", Clip("shrine-rumble", 5));
        Engine.Set(mouthOpen, "_phaseTwoSound", Clip("crystal-rise", 1));
        Engine.Set(mouthOpen, "_phaseThreeSound", Clip("shrine-hum", 10));
        Engine.Set(mouthOpen, "_gotCrystalSound", Clip("got-crystal", 1));
        Engine.Set(mouthOpen, "_glowLight", glow);
        Engine.Set(mouthOpen, "_mouth", mouth.transform);
        // The mouth starts at y 0.3 and this target is at -0.7, so the target lies 1.0 below it.
        Engine.Set(mouthOpen, "_mouthTargetPosition", Make("MouthTarget", 0, -0.7f, 0, shrine.transform).transform);
        Engine.Set(mouthOpen, "_crystal", Crystal);
        Engine.Set(mouthOpen, "_flameContainer", Flame.transform);

        var giveSword = Make("GiveSword", 0, 0, 0, shrine.transform).AddComponent<GiveSwordInteraction>();
        giveSword.gameObject.AddComponent<AudioSource>();
        // Giving the sword needs the GotCrystal flag.
        giveSword.RequiredGameStateFlags = new[] { GameStateFlags.GotCrystal };
        var sword = Make("Sword", 0, 1.5f, 0, shrine.transform);
        sword.AddComponent<SpriteRenderer>();
        sword.SetActive(false);
        Sword = sword.transform;
        Engine.Set(giveSword, "_crystal", Crystal);
        Engine.Set(giveSword, "_produceCrystalSound", Clip("crystal-offered", 1));
        Engine.Set(giveSword, "_produceCrystalDelay", 1f);
        Engine.Set(giveSword, "_giveCrystalPosition", Make("GiveCrystalPosition", -0.5f, 1, 0, shrine.transform).transform);
        Engine.Set(giveSword, "_takeCrystalPosition", Make("TakeCrystalPosition", 0, 0.3f, 0, shrine.transform).transform);
        Engine.Set(giveSword, "_gotSwordSound", Clip("got-sword", 1));
        Engine.Set(giveSword, "_monkLaugh", Clip("distant-laugh", 1.5f));
        Engine.Set(giveSword, "_sword", Sword);

        // The array order puts mouthOpen first and giveSword second.
        Engine.Set(Shrine, "_sequence", new InteractiveObject[] { mouthOpen, giveSword });
    }

    /// <summary>
    /// Candles lit by the first two deaths, the monk's halo hidden once he has laughed, a prop's
    /// animator bool set once, and the sky anchored to the camera.
    /// </summary>
    private void BuildWorldFlags()
    {
        // Candle1 sits at local x 0 and Candle2 at 0.5, both inactive at start.
        var candles = Make("Candles", 4.5f, 0.3f);
        Candles = new GameObject[2];
        for (var i = 0; i < 2; i++)
        {
            Candles[i] = Make($"Candle{i + 1}", i * 0.5f, 0, 0, candles.transform);
            Candles[i].AddComponent<SpriteRenderer>();
            Candles[i].SetActive(false);
            // Both lighters go on the parent Candles object, one per loop pass. Each has a single
            // flag and a single target: FirstDeath for Candle1, SecondDeath for Candle2.
            var lighter = candles.AddComponent<ActivateObjectOnGameStateChange>();
            lighter.RequiredFlags = new[] { i == 0 ? GameStateFlags.FirstDeath : GameStateFlags.SecondDeath };
            lighter.Targets = new[] { Candles[i].transform };
        }

        var hider = Make("HaloHider", -6, 0).AddComponent<SetObjectActiveStateOnGameStateChange>();
        hider.RequiredFlags = new[] { GameStateFlags.MonkLaughed };
        hider.Targets = new[] { MonkHalo.transform };

        var banner = Make("Banner", 2, 2.5f);
        // The banner's animator has no controller. The wave bool is still stored and readable
        // through GetBool.
        Banner = banner.AddComponent<Animator>();
        var setOnce = banner.AddComponent<SetAnimatorBoolOnce>();
        Engine.Set(setOnce, "_boolName", "wave");
        Engine.Set(setOnce, "_value", true);

        // The sky sits at z 20, behind the play plane at z 0.
        Sky = Make("Sky", 0, 5, 20).transform;
        Sky.gameObject.AddComponent<SpriteRenderer>();
        Sky.gameObject.AddComponent<SkySceneryBehavior>().Anchor = Camera.transform;

    }

    /// <summary>
    /// The zones on the way, the boss, which the last zone wakes, and the credit sequence that its
    /// death starts.
    /// </summary>
    private void BuildBoss()
    {
        // Zones stand at x 14, 17 and 20, so the player heading toward the boss at x 30 crosses
        // them in that order.
        Engine.Set(Zone("MusicFadeOutZone", 14).AddComponent<MusicFadeOutZone>(), "_duration", 2f);
        // Engine.Step multiplies each frame's 1/60 s by Time.timeScale. So at 0.75, physics,
        // animators and coroutines advance 0.0125 s a frame, while audio still ticks in real time.
        var slowDown = Zone("TimeScaleChangeZone", 17).AddComponent<TimeScaleChangeZone>();
        slowDown.TargetScale = 0.75f;
        slowDown.TimeToScale = 1;
        var wake = Zone("BossZone", 20).AddComponent<ActivateObjectTriggerZone>();

        // The boss starts at x 30, past the BossZone that targets it.
        var boss = Make("Boss", 30, 1.5f);
        wake.Targets = new[] { boss.transform };
        boss.layer = LayerMask.NameToLayer("Enemy");
        boss.AddComponent<SpriteRenderer>();
        var body = boss.AddComponent<Rigidbody2D>();
        body.mass = 1;
        body.drag = 4;
        body.constraints = RigidbodyConstraints2D.FreezePositionY;
        boss.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 2);
        // The Roar and Stomp triggers are the ones the AnimationSequence states use below. The
        // attack1 trigger matches the boss weapon's trigger.
        boss.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
            .AddState("boss-idle", null, 1)
            .AddState("boss-roar", "Roar", 1.2f, "boss-idle")
            .AddState("boss-stomp", "Stomp", 1, "boss-idle")
            .AddState("boss-attack", "attack1", 0.6f, "boss-idle")
            .AddState("boss-damaged", "Damaged", 0.2f, "boss-idle")
            .AddState("boss-die", "Die", 1)
            .AddState("boss-dead", "FinalDie", 1);
        boss.AddComponent<AudioSource>();

        var walking = boss.AddComponent<WalkingActor>();
        walking.MaxWalkSpeed = 1.5f;
        walking.WalkForce = 8;
        var pattern = ScriptableObject.CreateInstance<WalkPattern>();
        pattern.RandomizationFactor = 0.2f;
        // The walk alternates between 1.5 s toward the player and 1 s standing.
        pattern.States = new[]
        {
            new WalkPatternData { Direction = HorizontalDirection.TowardPlayer, Duration = 1.5f },
            new WalkPatternData { Direction = HorizontalDirection.None, Duration = 1 },
        };
        boss.AddComponent<WalkingActorController>().Routine = pattern;

        var weapon = Weapon("BossWeapon", WeaponIdentifiers.Sword, "attack1", "boss-attack", 1, 1.5f, "BossHit", boss.transform);
        var gameOver = boss.AddComponent<GameOverSequence>();
        // The boss may damage only the Player layer, and its death is reported to the
        // GameOverSequence.
        Fighter(boss.AddComponent<CombatActor>(), weapon, "Player", "BossAttack", "BossDeath", gameOver);
        var attacks = boss.AddComponent<CombatActorController>();
        Engine.Set(attacks, "_attackCooldownTime", 1.5f);
        Engine.Set(attacks, "_notifyDeathBehavior", boss.AddComponent<BossPlayerDeathBehavior>());
        Engine.Set(boss.AddComponent<AnimationSequence>(), "_states", new[]
        {
            SequenceState("Roar", "boss-roar"),
            SequenceState("Stomp", "boss-stomp"),
        });
        Boss = boss.AddComponent<BossController>();
        Boss.cameraFocusDuration = 2;

        // The credits sit 14 above the boss, out of view until shown.
        CreditSequence = Make("CreditSequence", 30, 14).transform;
        // The art starts fully transparent black.
        Make("CreditArt", 0, 0, 0, CreditSequence).AddComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
        // This finds the ShrineMouthOpen made in BuildShrine, which is why BuildShrine must run
        // first.
        Engine.Set(gameOver, "_shrine", Shrine.GetComponentInChildren<ShrineMouthOpen>());
        Engine.Set(gameOver, "_creditSequence", CreditSequence);
        // Both credit cameras keep z -10, like the main camera, 2 below and 2 above the sequence's
        // origin.
        Engine.Set(gameOver, "_creditSequenceCameraOne", Make("CreditCameraOne", 0, -2, -10, CreditSequence).transform);
        Engine.Set(gameOver, "_creditSequenceCameraTwo", Make("CreditCameraTwo", 0, 2, -10, CreditSequence).transform);
        // The credits are made inactive after their children exist, so none of them gets Awake at
        // Play.
        CreditSequence.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each sequence state's sound is a 1 s clip named after its animator state.
    /// </summary>
    private static AnimationSequenceData SequenceState(string trigger, string state)
    {
        var data = ScriptableObject.CreateInstance<AnimationSequenceData>();
        data.AnimationTrigger = trigger;
        data.AnimationName = state;
        data.Sound = Clip(state, 1);
        return data;
    }

    /// <summary>
    /// The box is 1 wide and 8 high at y 4, so each zone rises from the ground's top at 0 up to 8.
    /// </summary>
    private static GameObject Zone(string name, float x)
    {
        var zone = Make(name, x, 4);
        var box = zone.AddComponent<BoxCollider2D>();
        box.size = new Vector2(1, 8);
        box.isTrigger = true;
        return zone;
    }

    /// <summary>
    /// Each call makes its own root-level heart prefab, so the player's and the boss's hearts never
    /// share one.
    /// </summary>
    private static HealthController Hearts(string name, float x, float y, int maxHealth, Transform screen)
    {
        var health = Make(name, x, y, 10, screen).AddComponent<HealthController>();
        health.MaxHealth = maxHealth;
        health.StartingHealth = maxHealth;
        health.HeartSpacing = 0.6f;
        var heart = Engine.MakePrefab(Make("Heart", 0, 0));
        heart.AddComponent<Animator>();
        Engine.Set(health, "_heartPrefab", heart.AddComponent<HealthHeart>());
        return health;
    }

    /// <summary>
    /// The weapon sits 0.4 in front of the owner's origin. Impact force and damage time are the
    /// same for every weapon.
    /// </summary>
    private static CombatActorWeapon Weapon(string name, WeaponIdentifiers identifier, string trigger, string state,
        int damage, float range, string hitSounds, Transform owner)
    {
        var weapon = Make(name, 0.4f, 0, 0, owner).AddComponent<CombatActorWeapon>();
        weapon.Identifier = identifier;
        weapon.AttackAnimationTrigger = trigger;
        weapon.Damage = damage;
        weapon.Range = range;
        weapon.ImpactForce = 3;
        Engine.Set(weapon, "_attackAnimationName", state);
        Engine.Set(weapon, "_damageTime", 0.5f);
        Engine.Set(weapon, "_hitSounds", Package(hitSounds));
        return weapon;
    }

    /// <summary>
    /// Death plays out over three delays: sounds at 0.5 s, the animation at 1 s and the final death
    /// at 1.5 s.
    /// </summary>
    private static void Fighter(CombatActor combat, CombatActorWeapon weapon, string target, string attackSounds,
        string deathSounds, NotifyDeathBehavior notifyDeath)
    {
        combat.CurrentWeapon = weapon;
        combat.CanDamageLayer = LayerMask.GetMask(target);
        Engine.Set(combat, "_attackTargetingHeight", 1f);
        Engine.Set(combat, "_attackSounds", Package(attackSounds));
        Engine.Set(combat, "_deathSounds", Package(deathSounds));
        Engine.Set(combat, "_notifyDeath", notifyDeath);
        Engine.Set(combat, "_deathSoundDelay", 0.5f);
        Engine.Set(combat, "_deathAnimationDelay", 1f);
        Engine.Set(combat, "_finalDeathDelay", 1.5f);
    }

    /// <summary>
    /// Each package gets its own child and AudioSource at the owner's feet height.
    /// </summary>
    private static PlayableSoundPackage SoundPackage(string name, string folder, Transform owner)
    {
        var player = Make(name, 0, -0.6f, 0, owner);
        player.AddComponent<AudioSource>();
        var package = player.AddComponent<PlayableSoundPackage>();
        package.Clips = Package(folder);
        return package;
    }

    /// <summary>
    /// The package is given only a folder name under the resources root.
    /// </summary>
    private static AudioClipPackage Package(string folder)
    {
        var package = ScriptableObject.CreateInstance<AudioClipPackage>();
        package.Folder = folder;
        return package;
    }

    private static AudioClip Clip(string name, float seconds)
    {
        // The sample count is truncated. For example, 1.5 s gives 66150 samples, which reads back
        // as exactly 1.5 s of mono audio at 44100 Hz.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    /// <summary>
    /// The position is set after parenting, so x, y and z are relative to the parent. The Flame at
    /// (0, 1) under the shrine at (6, 1) lands at (6, 2).
    /// </summary>
    private static GameObject Make(string name, float x, float y, float z = 0, Transform parent = null)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = new Vector3(x, y, z);
        return gameObject;
    }
}
