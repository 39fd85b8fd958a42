/*
 * Register stores the two builders by build index, and SceneManager.Apply runs one inside
 * Engine.Load at the end of the frame that asked for it. While a builder runs, Engine holds back
 * Awake, so every field set through Add's callback or by reflection is in place before any script
 * wakes. After the builder, each active root and its children are woken. Make, Add and Solid are
 * the helpers both builders share, and OnSurface gives positions on a sphere of PlanetRadius.
 * Objects built inactive, Ending and the Prefabs holder, are not woken at load.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes in code, as the scripts expect them: scene 0 the start screen,
/// scene 1 the planet. Fields are set the way Unity's loader would set them from the scene file.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// This is also the radius of the planet's collider and of GravityAttractor. A player 101 from
    /// the centre therefore counts as outside, and one in the caves, about 60 from it, as inside.
    /// </summary>
    public const float PlanetRadius = 100;

    public static void Register()
    {
        SceneManager.builders[0] = BuildStartScreen;
        SceneManager.builders[1] = BuildPlanet;
    }

    /// <summary>
    /// A null parent leaves the object at the root, which is where Engine.Load starts waking
    /// objects.
    /// </summary>
    static GameObject Make(string name, Vector3 position, GameObject parent = null, string tag = "Untagged", int layer = 0)
    {
        var gameObject = new GameObject(name) { tag = tag, layer = layer };
        gameObject.transform.parent = parent?.transform;
        gameObject.transform.position = position;
        return gameObject;
    }

    /// <summary>
    /// The callback runs right after the component is added and before its Awake, just as
    /// serialized values are already in place when Unity wakes a loaded script.
    /// </summary>
    static T Add<T>(GameObject gameObject, Action<T> set = null) where T : Component, new()
    {
        T component = gameObject.AddComponent<T>();
        set?.Invoke(component);
        return component;
    }

    static GameObject Solid(GameObject gameObject, float radius, bool isTrigger = false)
    {
        Add<Collider>(gameObject, c => { c.radius = radius; c.isTrigger = isTrigger; });
        return gameObject;
    }

    /// <summary>
    /// Only the event's name is set, and Show's Format prints the event by that name.
    /// </summary>
    static AK.Wwise.Event Sound(string name) => new AK.Wwise.Event { Name = name };

    // A point above the planet's surface, in the direction of (x, radius, z) from its centre.
    public static Vector3 OnSurface(float x, float z, float height) => new Vector3(x, PlanetRadius, z).normalized * (PlanetRadius + height);

    static void BuildStartScreen()
    {
        GameObject canvas = Make("Canvas_Start", Vector3.zero);
        // The button is a child of the canvas, so a click step names it Canvas_Start/Button_Start.
        Button startButton = Add<Button>(Make("Button_Start", Vector3.zero, canvas));
        Add<StartGameScript>(canvas, s => { s.startButton = startButton; s.mouseClick = Sound("Play_MouseClick"); s.endMusic = Sound("Stop_MenuMusic"); });
        Add<RotatePlanetScript>(Make("MenuPlanet", new Vector3(0, 0, 10)));
    }

    static void BuildPlanet()
    {
        // Layer 10 is the layer in the player's groundedMask below.
        GameObject planet = Solid(Make("Planet", Vector3.zero, tag: "Planet", layer: 10), PlanetRadius);
        Add<GravityAttractor>(planet, g => g.radius = PlanetRadius);
        GameObject manager = Make("GameManager", Vector3.zero);
        Add<GameManager>(manager);
        Add<DialogLoader>(manager);

        GameObject indicator = Make("InteractionIndicator", Vector3.zero);
        GameObject playerRoot = Make("PlayerRoot", OnSurface(0, 0, 1));
        GameObject player = Solid(Make("Player", OnSurface(0, 0, 1), playerRoot, "Player", 2), 0.5f);
        Add<Rigidbody>(player);
        Add<PrinomexThirdPersonMovement>(player, m => { m.groundedMask = 1 << 10; m.jumpSound = Sound("Play_Jump"); });
        // Layers 12 and 13 are the layers the flowers, the crystal and the cave crystal are put
        // on.
        Add<ColliderInteraction>(player, c => { c.radius = 2; c.layermask = (1 << 12) | (1 << 13); c.interactionIndicator = indicator; });
        Add<PlayerSoundManager>(player, s => s.fadeMainTheme = Sound("Fade_MainTheme"));
        Add<PlayerLightManager>(player, l => l.closeGameObjectWithLights = new List<GameObject>());
        // The rig and its camera stand 1.7 above the surface, at (0, 101.7, 0), which is 0.7 above
        // the player's position.
        GameObject rig = Make("FirstPersonRig", OnSurface(0, 0, 1.7f), player);
        Add<Camera>(Make("FirstPersonCamera", OnSurface(0, 0, 1.7f), rig));
        Add<FirstPersonCameraControls>(rig);
        // The model starts at (0, 101, 0) like Player, but it is Player's sibling under
        // PlayerRoot, not its child.
        GameObject model = Make("PlayerModel", OnSurface(0, 0, 1), playerRoot);
        Add<Animator>(model);
        Add<PlayerSounds>(model, s => s.playFootstepSound = Sound("Play_Footstep"));

        // The MainCamera tag is what Camera.main looks for. The camera starts 7 behind the player,
        // at (0, 101, -7).
        GameObject mainCamera = Make("Main Camera", OnSurface(0, 0, 1) - Vector3.forward * 7, tag: "MainCamera");
        Add<Camera>(mainCamera);
        // Layer 9 in this mask is the Rock's layer.
        Add<MouseAimCamera>(mainCamera, m => { m.target = player; m.hideMouseCursor = true; m.rotateSpeed = 100; m.layermask = 1 << 9; });
        Add<RaycastFromMouseForInteraction>(mainCamera);
        Make("FakeCamera", mainCamera.transform.position);

        // Nine flowers in a row along the surface, a crystal behind the start, a crystal in a cave.
        for (int i = 0; i < 9; i++)
            Add<Pickupable>(Solid(Make("Flower" + (i + 1), OnSurface(6 * i, 1.5f, 0.5f), layer: 12), 0.5f));
        // OnSurface(0, -6, 0.5) places the crystal behind the start, 100.5 from the centre along
        // (0, 100, -6).
        Add<Pickupable>(Solid(Make("Crystal", OnSurface(0, -6, 0.5f), layer: 12), 0.5f), p => p.isCrystal = true);
        // About 59.5 from the centre, so inside the planet and close to Teleport_Cave and
        // Zone_collider_IN_HOLE at (0, 60, 0).
        Add<Pickupable>(Solid(Make("CaveCrystal", new Vector3(1.5f, 59.5f, 0), layer: 13), 0.5f), p => p.isCrystal = true);

        GameObject background = Make("PickupableBackground", Vector3.zero, Make("UI", Vector3.zero));
        Add<Text>(Make("FlowersText", Vector3.zero, background));
        Add<Text>(Make("CrystalsText", Vector3.zero, background));
        // The event is created here so that the AddListener call further down has an object to add
        // to.
        PlayerResources resources = Add<PlayerResources>(manager, r => r.onEnoughFlowers = new PlayerResources.EndEvent());

        GameObject dialogBox = Make("DialogBox", Vector3.zero);
        // Host.State reads the shown dialog line by the path DialogBackground/DialogText under
        // DialogBox.
        GameObject dialogBackground = Make("DialogBackground", Vector3.zero, dialogBox);
        Add<Text>(Make("DialogText", Vector3.zero, dialogBackground));
        Make("DialogNext", Vector3.zero, dialogBackground);
        Add<DialogBox>(dialogBox, d => { d.PlaySpeak = Sound("Play_Speak"); d.playClick = Sound("Play_Click"); });

        GameObject tutorial = Make("Tutorial", OnSurface(0, -20, 10));
        Add<Camera>(tutorial);
        Transform Marker(string name, Vector3 position) => Make(name, position).transform;
        Add<Tutorial>(tutorial, t =>
        {
            t.isActive = true;
            // Three positions and three look-at points, each a root object that Marker makes on
            // the spot.
            t.positions = new[] { Marker("TutorialPosition1", OnSurface(0, -15, 6)), Marker("TutorialPosition2", OnSurface(0, 4, 3)), Marker("TutorialPosition3", OnSurface(8, 4, 3)) };
            t.lookAts = new[] { Marker("TutorialLookAt1", OnSurface(0, 0, 1)), Marker("TutorialLookAt2", OnSurface(0, 10, 1)), Marker("TutorialLookAt3", OnSurface(8, 10, 1)) };
        });
        Add<Animator>(Make("TutorialChar", OnSurface(0, 10, 1)));
        Add<Animator>(Make("TutorialChar2", OnSurface(8, 10, 1)));
        Add<CapsuleCollider>(Make("hole_collider", new Vector3(0, 80, 0)), c => c.radius = 3);

        GameObject ending = Make("Ending", Vector3.zero);
        Image endBackground = Add<Image>(Make("EndBackground", Vector3.zero, ending), i => i.color = new Color(0, 0, 0, 0));
        EndScript endScript = Add<EndScript>(ending);
        // backgroundImage is not public, so it is set by reflection. If the field is renamed,
        // GetField returns null and the SetValue call throws.
        typeof(EndScript).GetField("backgroundImage", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(endScript, endBackground);
        // The listener ignores the event's argument and starts the ending.
        resources.onEnoughFlowers.AddListener(_ => endScript.StartEnding());
        // Ending is deactivated last, after its scripts and the listener are in place.
        // Engine.Awaken skips inactive objects, so EndScript does not wake at load.
        ending.SetActive(false);

        GameObject ui = Make("UIManager", Vector3.zero);
        Make("Canvas_SplashScreen", Vector3.zero, ui);
        // Click paths into this tree start at UIManager, for example
        // UIManager/Canvas_InGameMenu/Panel/Button_ExitMenu.
        Add<Button>(Make("Button_Menu", Vector3.zero, Make("Canvas_Minigame", Vector3.zero, ui)));
        GameObject panel = Make("Panel", Vector3.zero, Make("Canvas_InGameMenu", Vector3.zero, ui));
        Add<Button>(Make("Button_ExitMenu", Vector3.zero, panel));
        Add<Button>(Make("Button_ToMainMenu", Vector3.zero, panel));
        Add<UIManager>(ui);

        // Teleport markers: the start on the surface, a desert zone, a cave, a forest zone.
        GameObject teleporter = Make("Teleporter", Vector3.zero);
        Add<Renderer>(Make("Teleport_Start", OnSurface(0, 0, 1), teleporter));
        // OnSurface(100, 0, 1) points along (100, 100, 0), so this marker sits at about (71.4,
        // 71.4, 0). That is 45 degrees round from the start, not 100 units of arc away.
        Add<Renderer>(Make("Teleport_Desert", OnSurface(100, 0, 1), teleporter));
        Add<Renderer>(Make("Teleport_Cave", new Vector3(0, 60, 0), teleporter));
        Add<Renderer>(Make("Teleport_Forest", OnSurface(-100, 0, 1), teleporter));
        Add<Teleporter>(teleporter, t => t.isTeleportingActive = true);
        // The zones are trigger colliders of radius 10 on layer 2. Two are centred on the surface
        // below the desert and forest markers, and one on the cave marker.
        Solid(Make("Zone_collider_OUT_DESERT", OnSurface(100, 0, 0), layer: 2), 10, true);
        Solid(Make("Zone_collider_OUT_FOREST", OnSurface(-100, 0, 0), layer: 2), 10, true);
        Solid(Make("Zone_collider_IN_HOLE", new Vector3(0, 60, 0), layer: 2), 10, true);

        // Each light stands under a parent, whose tag and collider PlayerLightManager reads.
        Add<Light>(Make("Sun", new Vector3(0, 500, 0), Make("Sky", Vector3.zero), "DirectionalLight"));
        Add<Light>(Make("ShardLight", OnSurface(-10, 10, 2), Make("Shard", OnSurface(-10, 10, 1), tag: "Shard")));
        Add<Light>(Make("CaveLampLight", new Vector3(4, 61, 0), Solid(Make("CaveLamp", new Vector3(4, 60, 0)), 0.5f)));
        Add<Light>(Make("FarCaveLampLight", new Vector3(0, -81, 0), Solid(Make("FarCaveLamp", new Vector3(0, -80, 0)), 0.5f)));
        Add<Light>(Make("ImportantLight", new Vector3(0, -61, 0), Make("CrystalCluster", new Vector3(0, -60, 0)), "ImportantLight"));
        GameObject torch = Make("Torch", OnSurface(3, -3, 2), Make("TorchHolder", OnSurface(3, -3, 1)));
        Add<Light>(torch, l => l.intensity = 4);
        Add<LightAnimation>(torch);

        GameObject lake = Make("Lake", OnSurface(-20, -20, 0));
        Add<SkinnedMeshRenderer>(lake);
        Add<LakeMotion>(lake);
        // Both are placed tilted; setWorldUp keeps that rotation and turns their up axis to the planet.
        GameObject tree = Make("Tree", OnSurface(20, 20, 0)), stalactite = Make("Stalactite", new Vector3(30, 50, 0));
        tree.transform.rotation = stalactite.transform.rotation = Quaternion.Euler(20, 0, 30);
        Add<setWorldUp>(tree, s => { s.outside = true; s.randomizeRotationOnSingleAxis = true; });
        Add<setWorldUp>(stalactite, s => s.outside = false);

        GameObject rock = Solid(Make("Rock", Vector3.zero, Make("Prefabs", Vector3.zero), layer: 9), 1);
        Add<Renderer>(rock);
        // Deactivating Prefabs leaves the Rock inactive and unwoken. It is only handed to
        // SpawnCopyThenDestroy as prefabToSpawn.
        rock.transform.parent.gameObject.SetActive(false);
        GameObject placeholder = Make("RockPlaceholder", OnSurface(-20, 5, 0));
        placeholder.transform.rotation = Quaternion.Euler(0, 45, 0);
        placeholder.transform.localScale = new Vector3(2, 2, 2);
        Add<SpawnCopyThenDestroy>(placeholder, s => s.prefabToSpawn = rock);

        GameObject debugText = Make("DebugText", Vector3.zero);
        // Host.Step writes each step into this text while scene 1 is active.
        Add<Text>(debugText);
        Add<DebugTextThing>(debugText);
    }
}
