// Does the engine's part for one run: builds the scenes as the engine would load them, with blank sprites
// and silent clips standing in for the art and sound.
using System.Collections.Generic;
using Com.BriroRex.Common;
using Com.BriroRex.Pyramids;
using nGame;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public const int PlayerLayer = 8, WeaponLayer = 9, PlatformLayer = 10, CrownLayer = 11;
    public const string BlockingTag = "BlockingPlateform";

    /// <summary>The GAME scene: the level with its pyramid 6 cells wide, two players and the crown.</summary>
    public static void Game()
    {
        Block stone = BlockPrefab("Stone");
        GameSettings settings = Engine.Asset<GameSettings>("GameSettings",
            ("_stoneBlocksLeft", new List<Block> { BlockPrefab("StoneLeft") }),
            ("_stoneBlocksRight", new List<Block> { BlockPrefab("StoneRight") }),
            ("_scaffoldsBlocks", new List<Block> { BlockPrefab("Scaffold", stone), BlockPrefab("ScaffoldDouble", stone, Vector2Int.right) }));

        GameObject camera = MainCamera();
        BlockPreview preview = Preview();
        LevelManager levelManager = Add<LevelManager>(new GameObject("LevelManager"));
        GameObject level = Level(camera);
        level.AddComponent<LineBuilder>();
        Add<Pyramid>(level, ("_settings", settings), ("preview", preview), ("levelManager", levelManager), ("maxColumn", 2f));
        level.AddComponent<AudioSource>();

        GameObject crownPrefab = CrownPrefab();
        GameObject playerPrefab = PlayerPrefab(crownPrefab);
        Engine.Load(camera, Boot(), preview.gameObject, levelManager.gameObject, level,
            Floor(),
            Ground("BlockingPlatform", new Vector2(-2, 1.5f), new Vector2(2, 0), PlatformLayer, BlockingTag),
            Ground("Platform", new Vector2(7, 1.5f), new Vector2(2, 0), PlatformLayer),
            Player(playerPrefab, 1, new Color(1, 0, 0), new Vector3(-1, 0)),
            Player(playerPrefab, 2, new Color(0, 0, 1), new Vector3(6, 0)),
            Engine.Copy(crownPrefab, "Crown", new Vector3(2.5f, 3)));
    }

    /// <summary>The builder prototype: its own pyramid map, built where player 1 stands with RightControl.</summary>
    public static void Builder()
    {
        Block stone = BlockPrefab("Stone");
        List<Block> pool = new List<Block>
        {
            BlockPrefab("Single", stone),
            BlockPrefab("Double", stone, Vector2Int.right),
            BlockPrefab("Corner", stone, Vector2Int.right, Vector2Int.up),
        };
        GameObject camera = MainCamera();
        BlockPreview preview = Preview();
        GameObject level = Level(camera);
        Add<PyramidBuilder>(level, ("stoneBlock", stone), ("scaffoldBlock", pool[0]), ("blockPool", pool), ("previewer", preview));

        GameObject player = Player(PlayerPrefab(CrownPrefab()), 1, new Color(1, 0, 0), new Vector3(-1, 0));
        player.AddComponent<ScaffoldBuilding>();
        Engine.Load(camera, Boot(), preview.gameObject, level, Floor(), player);
    }

    private static T Add<T>(GameObject go, params (string, object)[] fields) where T : Component => Engine.Set(go.AddComponent<T>(), fields);

    private static GameObject Child(GameObject parent, string name, Vector3 localPosition, int layer = 0)
    {
        GameObject go = new GameObject(name) { layer = layer };
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        return go;
    }

    private static GameObject MainCamera()
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(2.5f, 1, -10);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraFollow>();
        return camera;
    }

    private static GameObject Boot()
    {
        GameObject gameMgrPrefab = new GameObject("GameMgr");
        gameMgrPrefab.AddComponent<GameMgr>();
        GameObject boot = new GameObject("BootMgr");
        Add<BootMgr>(boot, ("m_gameMgrPrefab", gameMgrPrefab), ("m_scene", GameScenes.GAME));
        return boot;
    }

    /// <summary>The grid's row 0 lies under the ground's top, so the base's stones are flush with it.</summary>
    private static GameObject Level(GameObject camera)
    {
        GameObject level = new GameObject("Level");
        level.transform.position = new Vector3(0, -1);
        Add<GridBuilder>(level, ("_mapSize", new Vector2Int(6, 4)), ("_cellSize", Vector2.one),
            ("cameraFollow", camera.GetComponent<CameraFollow>()), ("offset", 2f));
        return level;
    }

    private static BlockPreview Preview()
    {
        GameObject preview = new GameObject("BlockPreview");
        preview.AddComponent<Animator>();
        return Add<BlockPreview>(preview, ("blockImage", preview.AddComponent<Image>()));
    }

    /// <summary>The ground under the pyramid, with edges to fall off; it blocks dropping through.</summary>
    private static GameObject Floor() => Ground("Ground", new Vector2(2.5f, -0.5f), new Vector2(12, 1), 0, BlockingTag);

    private static GameObject Ground(string name, Vector2 center, Vector2 size, int layer, string tag = "Untagged")
    {
        GameObject ground = new GameObject(name) { layer = layer, tag = tag };
        ground.transform.position = center;
        Add<BoxCollider2D>(ground, ("size", size));
        return ground;
    }

    /// <summary>
    /// A block one cell wide whose bottom sits on its cell, so a player on it stands on the cell above. Its
    /// collider is its top edge, and platforms are edges too: a player rising through one stands on it once
    /// its feet clear the top.
    /// </summary>
    private static Block BlockPrefab(string name, Block stone = null, params Vector2Int[] nextCoords)
    {
        GameObject block = new GameObject(name);
        SpriteRenderer renderer = Child(block, "Sprite", new Vector3(0, 0.5f)).AddComponent<SpriteRenderer>();
        block.AddComponent<Animator>();
        Add<BoxCollider2D>(block, ("size", new Vector2(1, 0)), ("offset", new Vector2(0, 1)));
        ParticleSystem smoke = Add<ParticleSystem>(new GameObject("Smoke"), ("duration", 1f));
        return Add<Block>(block, ("blockRenderer", renderer), ("stonePicture", new Sprite()), ("_blockPreview", new Sprite { name = name }),
            ("stoneBlock", stone), ("constructionSmoke", smoke), ("spawnSound", new AudioClip()), ("nextCoords", new List<Vector2Int>(nextCoords)));
    }

    private static GameObject CrownPrefab()
    {
        GameObject crown = new GameObject("Crown") { layer = CrownLayer };
        crown.AddComponent<Rigidbody2D>();
        Add<BoxCollider2D>(crown, ("size", new Vector2(0.4f, 0.3f)), ("offset", new Vector2(0, 0.15f)));
        Add<Crown>(crown, ("zoom", 1.2f), ("followTime", 0.5f), ("respawnPoint", new Vector2(2.5f, 3)));
        return crown;
    }

    private static AnimatorParameter Parameter(string name) => Engine.Asset<AnimatorParameter>(name, ("paramName", name));

    /// <summary>The player's pivot is at its feet.</summary>
    private static GameObject PlayerPrefab(GameObject crownPrefab)
    {
        PlayerSettings settings = Engine.Asset<PlayerSettings>("PlayerSettings",
            ("_speed", 150f), ("_jumpForce", 6f), ("_groundDistanceRaycast", 0.05f), ("_timeInSecAfterJumpUpDownBeforeReactivateCollisions", 0.1f),
            ("_groundRaycastLayer", (LayerMask)(1 | 1 << PlatformLayer)), ("_plateformLayer", PlatformLayer),
            ("_isGroundedParam", Parameter("isGrounded")), ("_hSpeedParam", Parameter("hSpeed")),
            ("_vVelocityParam", Parameter("vVelocity")), ("_hOrientationParam", Parameter("hOrientation")),
            ("_isAttacking", Parameter("isAttacking")), ("_isHurt", Parameter("isHurt")),
            ("_isStun", Parameter("isStun")), ("_dieParam", Parameter("die")));

        GameObject player = new GameObject("Player") { layer = PlayerLayer };
        player.AddComponent<Rigidbody2D>();
        Add<BoxCollider2D>(player, ("size", new Vector2(0.6f, 1)), ("offset", new Vector2(0, 0.5f)));
        Add<CircleCollider2D>(player, ("radius", 0.3f), ("offset", new Vector2(0, 0.3f)));
        player.AddComponent<Animator>();

        GameObject animated = Child(player, "Animated", Vector3.zero);
        Animator animator = animated.AddComponent<Animator>();
        animator.AddClipEvent(settings.IsAttacking, 0.3f, "OnAttackAnimEnded");
        animator.AddClipEvent(settings.IsHurt, 0.4f, "OnHurtAnimEnded");
        animator.AddClipEvent(settings.IsStun, 0.8f, "OnStunAnimEnded");
        PlayerAnimManager animManager = animated.AddComponent<PlayerAnimManager>();

        GameObject weapon = Child(player, "Weapon", new Vector3(0.3f, 0.5f), WeaponLayer);
        Add<BoxCollider2D>(weapon, ("size", new Vector2(0.4f, 0.4f)), ("isTrigger", true));
        GameObject Particles(string name) => Child(player, name, new Vector3(0, 0.5f)).AddComponent<ParticleSystem>().gameObject;
        GameObject Pagne(string name) => Child(player, name, new Vector3(0, 0.3f)).AddComponent<Anima2D.SpriteMeshInstance>().gameObject;
        AudioClip[] Clips() => new[] { new AudioClip() };

        Player2D player2D = Add<Player2D>(player, ("playerSettings", settings), ("animatedObject", animated), ("animator", animator),
            ("weapon", weapon), ("hammer", Child(player, "Hammer", new Vector3(0.3f, 0.5f))), ("whip", Child(player, "Whip", new Vector3(0.3f, 0.5f))),
            ("playerMarker", Child(player, "Marker", new Vector3(0, 1.6f)).AddComponent<SpriteRenderer>().gameObject),
            ("pagne", Pagne("Pagne")), ("pagneAvant", Pagne("PagneAvant")), ("pagneArriere", Pagne("PagneArriere")),
            ("crown", Child(player, "Crown", new Vector3(0, 1.1f))), ("crownPrefab", crownPrefab),
            ("crownParticlesObj", Particles("CrownParticles")), ("hammerParticlesObj", Particles("HammerParticles")),
            ("whipParticlesObj", Particles("WhipParticles")), ("respawnPoint", new Vector2(2.5f, 3)),
            ("onePoint", new Sprite { name = "onePoint" }), ("tenPoints", new Sprite { name = "tenPoints" }),
            ("pointImage", Child(player, "Point", new Vector3(0, 2)).AddComponent<Image>()),
            ("sfxAudioSource", player.AddComponent<AudioSource>()), ("basicAttackSfxList", Clips()), ("masterAttackSfxList", Clips()),
            ("constructSfxList", Clips()), ("masterUpgradeSfx", new AudioClip()), ("masterDowngradeSfx", new AudioClip()),
            ("crySfx", new AudioClip()), ("jumpSfx", new AudioClip()));
        animManager.myPlayer = player2D;
        return player;
    }

    /// <summary>Player n reads the "...n" inputs of its own controller.</summary>
    private static GameObject Player(GameObject prefab, int n, Color color, Vector3 position)
    {
        PlayerController controller = Engine.Asset<PlayerController>("PlayerController" + n, ("_playerColor", color),
            ("_horizontalAxisName", "Horizontal" + n), ("_verticalAxisName", "Vertical" + n), ("_jumpButtonName", "Jump" + n),
            ("_attack", "Fire" + n), ("_respawnPlayer", "Respawn" + n));
        GameObject player = Engine.Copy(prefab, "Player" + n, position);
        Engine.Set(player.GetComponent<Player2D>(), ("playerController", controller));
        return player;
    }
}
