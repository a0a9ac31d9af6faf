/*
 * Builds the whole game scene in code. A live root receives the camera, audio, UI, shop, player,
 * ground, ads, sign-in and drop-chance nodes. A second root, never activated here, holds the
 * templates the scripts are given. Build creates the live root inactive, Populate fills the
 * components' values and their references to one another, and only then is the root activated, so
 * scripts wake with their fields already set. Populate's order matters where one part reads
 * another: the drop-chance helper reads the ground's bonus and obstacle lists, so BuildGround must
 * run first. Panel and Tap reach into the shop's drawn panels so a driver can press them.
 */
using System;
using PlayFab;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code with the game's components and their inspector values, as the
/// engine would load it. Art is blank placeholders that carry names only.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Layer of every obstacle and of the falling stone; Populate makes physics ignore collisions
    /// between layer 8 and this layer.
    /// </summary>
    public const int HazardLayer = 9;
    /// <summary>
    /// Used both as the PlayFab title id and as the key of the title data that holds the ad URL.
    /// </summary>
    public const string TitleId = "TOWERS";

    /// <summary>
    /// Public handles to the built components, so a driver such as Program can read and press them
    /// after Build returns.
    /// </summary>
    public LevelSettings level;
    public PlayerController player;
    public GroundController ground;
    public GamePresenter presenter;
    public GameView view;
    public ShopComponent shop;
    public AdsScriptAppodeal ads;
    public ServerInfo server;
    public DropChanceSetupHelper chances;
    public Renderer background;
    public Image uiEffect;

    /// <summary>
    /// Parent of the live scene; inactive until Populate finishes.
    /// </summary>
    private GameObject root;
    /// <summary>
    /// Parent of the templates; it is never activated here, so the templates' scripts do not run as
    /// scene objects.
    /// </summary>
    private GameObject prefabs;

    /// <summary>
    /// Builds the scene under an inactive root and sets it active, so Awake sees the values. Start
    /// runs with the first frame.
    /// </summary>
    public static GameScene Build(string appKey = "example-app-key")
    {
        var s = new GameScene();
        s.root = new GameObject("Scene");
        // Inactive first, so components added below wait for the activation at the end to receive
        // Awake, by which time every field is set.
        s.root.SetActive(false);
        s.prefabs = new GameObject("Prefabs");
        s.prefabs.SetActive(false);
        s.Populate(appKey);
        // Activating the root wakes every component under it at once.
        s.root.SetActive(true);
        return s;
    }

    private void Populate(string appKey)
    {
        // The project's settings: the invincible player's layer ignores the hazards, and the
        // sign-in service's dashboard holds the title's ad URL.
        Physics2D.IgnoreLayerCollision(8, HazardLayer);
        PlayFabSettings.TitleId = TitleId;
        // Its "adUrl" entry is the key that ServerInfo.getAdUrlFromServer asks for.
        PlayFabClientAPI.TitleData[TitleId] = new System.Collections.Generic.Dictionary<string, string> { ["adUrl"] = "https://ads.example.org/towers" };

        // One settings asset shared by GlobalController and the drop-chance helper, so both see
        // the same values.
        level = ScriptableObject.CreateInstance<LevelSettings>();
        // The three tower-content chances add up to 100 (40 + 30 + 30).
        level.emptyTowerChance = 40;
        level.bonusChance = 30;
        level.obstacleChance = 30;
        level.xBetweenObjects = 2;
        level.stoneFreq = 2;
        level.thornsFreq = 2;
        level.fireFreq = 1;
        level.speedPotionTime = 5;
        level.invinciblePotionTime = 5;
        level.speedJumpSpeed = 4;
        level.chestCoinsAmount = 5;
        Add<GlobalController>("Global").levelSettings = level;

        GameObject cam = Node("Main Camera", root, new Vector3(0, 0, -10));
        // Camera.main finds the camera by this tag.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographicSize = 5;
        cam.AddComponent<CamShake>().shakeAmount = 0.7f;

        GameObject audio = Node("Audio", root);
        // AudioManager.Awake fetches this AudioSource from its own node, so both components must
        // sit on the same node.
        audio.AddComponent<AudioSource>();
        // The clips are blank named placeholders; the stub AudioSource prints a clip's name when
        // it is played.
        audio.AddComponent<AudioManager>().library = new SoundLibrary
        {
            noCoins = Named<AudioClip>("noCoins"), buyChar = Named<AudioClip>("buyChar"), click = Named<AudioClip>("click")
        };

        presenter = Add<GamePresenter>("Presenter");
        shop = BuildShop();
        view = Add<GameView>("View");
        // GameView.RefreshScore writes into these two texts on each "refreshScore" message.
        view.score = Node("Score", view.gameObject).AddComponent<Text>();
        view.coins = Node("Coins", view.gameObject).AddComponent<Text>();
        // Both show "0" until the first "refreshScore" message.
        view.score.text = view.coins.text = "0";

        uiEffect = Node("Effect Image", root).AddComponent<Image>();
        uiEffect.material = Named<Material>("ui effect");
        var uiAnimation = uiEffect.gameObject.AddComponent<shaderAnimationUI>();
        // Four frames named "ui frame 0" to "ui frame 3", with a frame time of 0.1.
        uiAnimation.sprites = Textures("ui frame", 4);
        uiAnimation.frameTime = 0.1f;

        // The player comes before the ground, and the ground comes before the drop-chance helper,
        // which reads the ground's lists.
        BuildPlayer();
        BuildGround();

        // At z 10 the background is farther from the camera (z -10) than the player and towers at
        // z 0.
        GameObject bg = Node("Background", root, new Vector3(0, 0, 10));
        background = bg.AddComponent<SpriteRenderer>();
        // Set as sharedMaterial so that the first read of the material property makes a private
        // copy of "level" instead of changing the shared one.
        background.sharedMaterial = Named<Material>("level");
        bg.AddComponent<BgScroller>().speed = 0.1f;
        bg.AddComponent<shaderController>();

        ads = Add<AdsScriptAppodeal>("Ads");
        // Build's appKey parameter ends up here.
        ads.AppId = appKey;
        GameObject login = Node("PlayFab", root);
        server = login.AddComponent<ServerInfo>();
        login.AddComponent<PlayFabLogin>();

        chances = Add<DropChanceSetupHelper>("Drop Chances");
        // Program prints this Text's contents on the "chances" command.
        chances.text = chances.gameObject.AddComponent<Text>();
        chances.levelSettings = level;
        // Maps each bonus and obstacle template to its controller, keeping list order; BuildGround
        // must already have filled both arrays, or ConvertAll is handed null.
        chances.bonuses = Array.ConvertAll(ground.bonuses, b => b.GetComponent<BonusController>());
        chances.obstacles = Array.ConvertAll(ground.obstacles, o => o.GetComponent<ObstacleController>());
    }

    /// <summary>Shop panel i's skin button, and the lock overlay on it if it has one.</summary>
    public (Button skin, Button overlay) Panel(int i)
    {
        // Child i of the scroll content is a panel, and the panel's first child is the skin
        // button.
        Transform button = shop.scrollViewContent.transform.GetChild(i).GetChild(0);
        Button overlay = null;
        // Takes the first child of the button that carries a Button and stops there; a panel
        // without a lock has none, so overlay stays null.
        for (int c = 0; c < button.childCount && overlay == null; c++) overlay = button.GetChild(c).GetComponent<Button>();
        return (button.GetComponent<Button>(), overlay);
    }

    /// <summary>Clicks shop panel i as a finger would: its lock overlay if it has one, else the skin.</summary>
    public void Tap(int i)
    {
        (Button skin, Button overlay) = Panel(i);
        // When a lock overlay is present it sits over the skin and takes the tap.
        Button target = overlay ?? skin;
        // A button that is not interactable ignores the tap, just as it would under a finger.
        if (target.interactable) target.onClick.Invoke();
    }

    private ShopComponent BuildShop()
    {
        var shop = Add<ShopComponent>("Shop");
        // Skin 0 has a video price and coin price of 0, skin 1 costs 10 coins, and skin 2 costs 3
        // videos.
        shop.skins = new ShopObject[]
        {
            Skin(0, lockedMode.videoLocked, 0, 0),
            Skin(1, lockedMode.coinLocked, 0, 10),
            Skin(2, lockedMode.videoLocked, 3, 0),
        };
        // Templates for the parts of the shop's panels, kept under the inactive templates root.
        shop.playerButton = Prefab("Skin Button", typeof(Image), typeof(Button));
        shop.lockVidButton = Prefab("Lock", typeof(Image), typeof(Button));
        shop.lockCoinButton = Prefab("Coin Lock", typeof(Image), typeof(Button));
        shop.selectedIcon = Prefab("Selected", typeof(Image));
        shop.videoUnlockText = Prefab("Video Price", typeof(Text));
        shop.coinUnlockText = Prefab("Coin Price", typeof(Text));
        shop.panPrefab = Prefab("Panel", typeof(RectTransform));
        // Panel(i) and Program.Panels count the panels as the children of this node.
        shop.scrollViewContent = Node("Scroll Content", shop.gameObject);
        shop.scrollViewContent.AddComponent<RectTransform>();
        shop.scoreText = Node("Total Coins", shop.gameObject).AddComponent<Text>();
        return shop;
    }

    private void BuildPlayer()
    {
        GameObject p = Node("Player", root);
        // BonusController reacts only to colliders tagged "Player".
        p.tag = "Player";
        // Starts with the plain "player" sprite, which has the same name as normalSprite.
        p.AddComponent<SpriteRenderer>().sprite = Sprite("player");
        p.AddComponent<Collider2D>();
        player = p.AddComponent<PlayerController>();
        // Rises from 0 at time 0 to 2 at time 0.5 and falls back to 0 at time 1.
        player.jumpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 2), new Keyframe(1, 0));
        player.jumpSpeed = 2;
        player.normalSprite = Sprite("player");
        player.jumpSprite = Sprite("player jump");
        player.speedTrail = Prefab("Speed Trail", typeof(SpriteRenderer));
        // The death effect is a template the player holds, not a live object; its Death script is
        // set up here.
        GameObject death = Prefab("Death", typeof(SpriteRenderer), typeof(Collider2D));
        var d = death.AddComponent<Death>();
        d.speed = 10;
        d.finishY = 0;
        d.shakeDur = 0.5f;
        d.deathDust = Prefab("Death Dust", typeof(SpriteRenderer));
        player.death = death;
        var shadow = p.AddComponent<SpriteShadow>();
        shadow.scaleModifier = 1;
        shadow.shadowMat = Named<Material>("shadow");

        // Sits half a unit to the player's left and, as a child, moves with it.
        GameObject backfire = Node("Backfire", p, new Vector3(-0.5f, 0, 0));
        backfire.AddComponent<SpriteRenderer>().sharedMaterial = Named<Material>("backfire");
        var animation = backfire.AddComponent<shaderAnimation>();
        animation.sprites = Textures("backfire frame", 4);
        animation.frameTime = 0.1f;
        animation.backfireAnimator = backfire.AddComponent<Animator>();
        // A child of the player that carries PlayerKiller, at the player's own position.
        Node("Killer", p).AddComponent<PlayerKiller>();
    }

    private void BuildGround()
    {
        // The towers stand one unit below the player's starting height.
        GameObject g = Node("Ground", root, new Vector3(0, -1, 0));
        ground = g.AddComponent<GroundController>();
        ground.quantity = 6;
        ground.clearTowers = 3;
        ground.groundPrefab = Prefab("Tower", typeof(SpriteRenderer), typeof(MoveWithPlayer));
        ground.atlas = Named<SpriteAtlas>("towers");
        // Fourteen tower sprites, named "tower 0" to "tower 13".
        ground.atlas.sprites = new Sprite[14];
        for (int i = 0; i < 14; i++) ground.atlas.sprites[i] = Sprite("tower " + i);

        // The bonus drop chances add up to 100: 50 + 20 + 15 + 15. Each message string is the name
        // broadcast when that bonus is taken.
        ground.bonuses = new[]
        {
            Bonus("Coin", 50, "addCoin"),
            Bonus("Chest", 20, "chestCollected"),
            Bonus("Invincibility Potion", 15, "potionCollected"),
            Bonus("Speed Potion", 15, "speedPotion"),
        };

        // Across the obstacle list the drop chances also add up to 100: Spikes 20, Damaged Tower
        // 15, Stone Spawner 15, and 10 for each of the other five.
        GameObject saw = Obstacle("Saw", 10);
        saw.AddComponent<Rotator>().speed = 180;
        GameObject fire = Obstacle("Fire", 10);
        fire.AddComponent<Animator>();
        fire.AddComponent<FireController>();
        // The thorns hide in the tower and rise by their own height.
        GameObject thorns = Obstacle("Thorns", 10, -0.2f);
        thorns.GetComponent<SpriteRenderer>().sprite = Sprite("thorns");
        var t = thorns.AddComponent<thornsController>();
        t.upSpeed = 4;
        t.downSpeed = 2;
        t.waitTime = 1;
        GameObject floater = Obstacle("Floater", 10);
        var sinus = floater.AddComponent<VerticalSinusMover>();
        sinus.range = 1;
        sinus.moveSpeed = 2;
        GameObject lift = Obstacle("Lift", 10);
        var stops = lift.AddComponent<VerticalWithStopsMover>();
        stops.range = 1;
        stops.moveSpeed = 2;
        stops.waitTime = 1;
        // The spawner hangs above the jump; its stones fall through the towers.
        GameObject spawner = Obstacle("Stone Spawner", 15, 4);
        GameObject stone = Prefab("Stone", typeof(SpriteRenderer), typeof(Collider2D));
        // The stone shares the hazard layer, so the ignore rule on that layer covers it as it
        // covers the obstacles.
        stone.layer = HazardLayer;
        stone.AddComponent<Stone>().speed = 3;
        spawner.AddComponent<StoneSpawner>().stone = stone;
        GameObject damaged = Obstacle("Damaged Tower", 15);
        // Uses the same ObstacleController as the others and is told apart by this flag.
        damaged.GetComponent<ObstacleController>().damagedTower = true;
        // Spikes is created here, last of all, but sits first in the list.
        ground.obstacles = new[] { Obstacle("Spikes", 20), damaged, saw, fire, thorns, floater, lift, spawner };
    }

    private GameObject Bonus(string name, int dropChance, string message)
    {
        GameObject b = Prefab(name, typeof(SpriteRenderer), typeof(Collider2D));
        // One unit above its tower, the same height as an obstacle at its default y.
        b.transform.localPosition = new Vector3(0, 1, 0);
        // A 0.8 square against the player's default 1 by 1 box overlaps when the centres are
        // closer than 0.9 on both axes, which is half the summed sizes.
        b.GetComponent<Collider2D>().size = new Vector2(0.8f, 0.8f);
        // Unlike obstacles, bonuses keep the layer they were created with, so the ignore rule on
        // layer 9 does not apply to them.
        var bonus = b.AddComponent<BonusController>();
        bonus.dropChance = dropChance;
        bonus.message = message;
        return b;
    }

    /// <summary>An obstacle at y above its tower, on the layer the invincible player ignores.</summary>
    private GameObject Obstacle(string name, int dropChance, float y = 1)
    {
        GameObject o = Prefab(name, typeof(SpriteRenderer), typeof(Collider2D));
        o.layer = HazardLayer;
        // y defaults to 1; the thorns pass -0.2 and the stone spawner passes 4.
        o.transform.localPosition = new Vector3(0, y, 0);
        o.GetComponent<Collider2D>().size = new Vector2(0.8f, 0.8f);
        o.AddComponent<ObstacleController>().dropChance = dropChance;
        return o;
    }

    /// <summary>
    /// Adds a component on a new child of the scene root.
    /// </summary>
    private T Add<T>(string name) where T : Component => Node(name, root).AddComponent<T>();

    private static GameObject Node(string name, GameObject parent, Vector3 position = default)
    {
        var g = new GameObject(name);
        // The node is parented before its local position is set, so the position is relative to
        // the parent.
        g.transform.parent = parent.transform;
        g.transform.localPosition = position;
        return g;
    }

    /// <summary>
    /// Makes a template under the inactive templates root and adds the listed component types in
    /// order.
    /// </summary>
    private GameObject Prefab(string name, params Type[] components)
    {
        GameObject g = Node(name, prefabs);
        foreach (Type c in components) g.AddComponent(c);
        return g;
    }

    private static SkinObject Skin(int index, lockedMode locked, int videoPrice, int coinPrice)
    {
        var skin = ScriptableObject.CreateInstance<SkinObject>();
        // A name such as "Skin 1" also names its four sprites: "Skin 1 locked", "Skin 1 thumb",
        // "Skin 1" and "Skin 1 jump".
        string name = skin.name = "Skin " + index;
        skin.skinIndex = index;
        skin.locked = locked;
        skin.videoPrice = videoPrice;
        skin.coinPrice = coinPrice;
        skin.lockedSprite = Sprite(name + " locked");
        skin.shopThumbSprite = Sprite(name + " thumb");
        skin.normalSprite = Sprite(name);
        skin.jumpSprite = Sprite(name + " jump");
        return skin;
    }

    /// <summary>
    /// A blank asset that carries only a name; T needs a public parameterless constructor.
    /// </summary>
    private static T Named<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    /// <summary>
    /// The sprite and its texture share one name.
    /// </summary>
    private static Sprite Sprite(string name) => new Sprite { name = name, texture = Named<Texture>(name) };

    private static Texture[] Textures(string name, int count)
    {
        var textures = new Texture[count];
        // Names run from "NAME 0" to "NAME count-1"; a count of 0 gives an empty array.
        for (int i = 0; i < count; i++) textures[i] = Named<Texture>(name + " " + i);
        return textures;
    }
}
