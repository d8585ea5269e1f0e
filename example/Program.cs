/*
 * Drives a run of the game from the main menu through one level without the engine:
 * GameScene.Build wires up the objects the scripts expect, and then the top-level statements
 * advance Engine.Step in 0.1-second frames, changing input between calls. Nothing moves except
 * inside Frames, so each Print line shows the state left by the frames before it. Input set here
 * is read by the scripts during the frames that follow. A key press lasts only one frame, because
 * Engine.Step clears Input.keysDown at its end, while a held button stays until it is removed. The
 * steps build on each other: the menu choice and play press come before firing, pausing and the
 * win.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The start: plays the host's part for the main menu and one level, as the engine would run them.
GameScene game = GameScene.Build();
void Frames(float seconds)
{
    // Steps until t reaches seconds, so Frames(1f) makes ten steps and Frames(0.1f) makes one. The
    // 0.001 margin keeps rounding in the summed t from adding an extra step when t lands a hair
    // under seconds.
    for (float t = 0; t < seconds - 0.001f; t += 0.1f)
        Engine.Step(0.1f);
}
void Print(string step)
{
    // Reads all state only after the frames have run. The ?. leaves the name out when nothing is
    // selected.
    Console.WriteLine($"{step,-7} selected {EventSystem.current.currentSelectedGameObject?.name}, unlocked {game.gm.difficultyLevel_Unlocked}, " +
        $"current {game.gm.difficultyLevel_Current}, timer '{game.hud.text_runTimer.text}', bullets {game.weapons.ammo_MGBullets}, " +
        $"grenades {game.weapons.ammo_Grenades}, paused {game.gm.gameIsPaused}, time scale {Time.timeScale}, " +
        $"won '{game.hud.text_WinningTime.text}', scene '{SceneManager.GetActiveScene().name}'");
}

// One frame runs first because Engine.Step sends Awake and Start only inside a step, so before it
// no script has run.
Frames(0.1f);
Print("menu");
game.ui.SetDifficulty(game.gm.difficultyLevel_Unlocked);
game.ui.PressPlayButton(1);
Frames(1f);
Print("play");
// The button is held through all ten frames of the next call and released before Print, so the
// bullet count printed reflects a full second of holding Fire1.
Input.buttonsHeld.Add("Fire1");
Frames(1f);
Input.buttonsHeld.Remove("Fire1");
Print("fire");
// Engine.Step clears Input.keysDown at the end of each frame, so this Escape is seen only in the
// first of the five frames. The second Escape below is a new, separate press.
Input.keysDown.Add(KeyCode.Escape);
Frames(0.5f);
Print("pause");
Input.keysDown.Add(KeyCode.Escape);
Frames(0.5f);
Print("resume");
// Engine.Step never sends OnTriggerEnter, so the host sends it to the end zone itself, with the
// player's collider as the argument.
game.zone.gameObject.SendMessage("OnTriggerEnter", game.playerCollider);
Frames(0.1f);
Print("win");
// Seventy more frames before the last print, so timed work started by the win can come due.
Frames(7f);
Print("loaded");

/// <summary>
/// Builds in code the objects the main menu and one level's scene would hold, with the fields the
/// inspector would set.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Kept so the top-level code can drive input and read state after Build returns.
    /// </summary>
    public GameManager gm;
    public UIController ui;
    public UIControllerInGame hud;
    public PlayerController player;
    public WeaponsController weapons;
    public SphereCollider playerCollider;
    public Camera playerCamera;
    public LevelEndZone zone;
    public RadioTower tower;

    /// <summary>
    /// Makes a new named object under parent, or at the root when parent is null, since
    /// parent?.transform is then null. It returns the one component it adds. Setting
    /// transform.parent keeps world position, so a new child stays at the world origin rather than
    /// at its parent's position.
    /// </summary>
    static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent?.transform;
        return gameObject.AddComponent<T>();
    }

    public static GameScene Build()
    {
        var scene = new GameScene();
        GameManager gm = scene.gm = Add<GameManager>("GameManager", null);
        var menu = new GameObject("Menu");
        UIController ui = scene.ui = menu.AddComponent<UIController>();
        var gameplay = new GameObject("Gameplay");
        // Gameplay is inactive from the start. Engine.Step runs only behaviours that are active in
        // the hierarchy, so nothing under this object gets Awake, Start or Update until it is
        // activated.
        gameplay.SetActive(false);

        // Main menu and pause menu
        ui.gm = gm;
        ui.buttons = new GameObject("Buttons");
        ui.readmeBox = new GameObject("Readme");
        ui.menuObject_Main = new GameObject("MainScreen");
        ui.menuObject_Info = new GameObject("InfoScreen");
        // Parented under the menu object, so deactivating the menu also makes these inactive in
        // the hierarchy.
        foreach (GameObject part in new[] { ui.buttons, ui.readmeBox, ui.menuObject_Main, ui.menuObject_Info })
            part.transform.parent = menu.transform;
        GameObject main = ui.menuObject_Main, info = ui.menuObject_Info;
        ui.Button_Diff0 = Add<Button>("Button_Diff0", main);
        ui.Button_Diff1 = Add<Button>("Button_Diff1", main);
        ui.Button_Diff2 = Add<Button>("Button_Diff2", main);
        ui.ButtonImage_Diff0 = ui.Button_Diff0.gameObject.AddComponent<Image>();
        ui.ButtonImage_Diff1 = ui.Button_Diff1.gameObject.AddComponent<Image>();
        ui.ButtonImage_Diff2 = ui.Button_Diff2.gameObject.AddComponent<Image>();
        ui.Text_Diff0Active = Add<Text>("Text_Diff0Active", main);
        ui.Text_Diff1Active = Add<Text>("Text_Diff1Active", main);
        ui.Text_Diff2Active = Add<Text>("Text_Diff2Active", main);
        ui.Text_Diff0Inactive = Add<Text>("Text_Diff0Inactive", main);
        ui.Text_Diff1Inactive = Add<Text>("Text_Diff1Inactive", main);
        ui.Text_Diff2Inactive = Add<Text>("Text_Diff2Inactive", main);
        ui.loadingBar = new GameObject("LoadingBar");
        ui.loadingBar.transform.parent = main.transform;
        ui.progressBar = Add<Slider>("ProgressBar", ui.loadingBar);
        ui.Button_SettingsSection = Add<Button>("Button_SettingsSection", info);
        ui.image_optionsBackground = Add<Image>("OptionsBackground", info);
        ui.optionsBackground_transparent = new Color(0, 0, 0, 0.2f);
        ui.optionsBackground_opaque = new Color(0, 0, 0, 1);
        ui.image_SettingsHighlight = Add<Image>("SettingsHighlight", info);
        ui.UI_Settings = Add<Image>("UI_Settings", info).gameObject;
        ui.UI_HowToPlay = Add<Image>("UI_HowToPlay", info).gameObject;
        ui.UI_Credits = Add<Image>("UI_Credits", info).gameObject;
        ui.slider_mouseLookSens = Add<Slider>("Slider_MouseLookSens", ui.UI_Settings);
        ui.slider_FOV = Add<Slider>("Slider_FOV", ui.UI_Settings);
        ui.toggle_thumbStickControls = Add<Toggle>("Toggle_ThumbStick", ui.UI_Settings);
        ui.toggle_crosshairControls = Add<Toggle>("Toggle_Crosshair", ui.UI_Settings);

        // The player, with its camera and weapons
        PlayerController player = scene.player = Add<PlayerController>("Player", gameplay);
        // The tag lets GameObject.FindGameObjectWithTag find the player, but only while Gameplay
        // is active, because that search skips objects that are inactive in the hierarchy.
        player.gameObject.tag = "Player";
        GameObject playerObject = ui.player = player.gameObject;
        playerObject.AddComponent<KeyInventory>();
        playerObject.AddComponent<AudioSource>();
        scene.playerCollider = playerObject.AddComponent<SphereCollider>();
        // The camera must be a child of the player: PlayerController.ApplyPlayerPrefs sets the
        // field of view through GetComponentInChildren<Camera>.
        scene.playerCamera = Add<Camera>("PlayerCamera", playerObject);
        scene.playerCamera.gameObject.AddComponent<AudioListener>();
        gm.playerController = player;
        gm.playerCam = scene.playerCamera.gameObject;
        gm.UIControl = ui;
        gm.scene_Menu = menu;
        gm.scene_Gameplay = gameplay;

        WeaponsController weapons = scene.weapons = playerObject.AddComponent<WeaponsController>();
        weapons.ammo_MGBullets = 100;
        weapons.ammo_Grenades = 5;
        weapons.cyberMG_Mesh = new GameObject("CyberMG");
        weapons.grenadeLauncher_Mesh = new GameObject("GrenadeLauncher");
        weapons.grenadeLauncher_Mesh.SetActive(false);
        weapons.particles_muzzleflash = Add<ParticleSystem>("MuzzleFlash", weapons.cyberMG_Mesh);
        weapons.MGSpawnPosition = new GameObject("MGSpawn").transform;
        weapons.grenadeSpawnPosition = new GameObject("GrenadeSpawn").transform;
        // The weapon meshes and spawn points sit under the camera, so their world position and
        // rotation follow it.
        foreach (GameObject part in new[] { weapons.cyberMG_Mesh, weapons.grenadeLauncher_Mesh, weapons.MGSpawnPosition.gameObject, weapons.grenadeSpawnPosition.gameObject })
            part.transform.parent = scene.playerCamera.transform;
        weapons.MGBullet = Add<Rigidbody>("MGBullet", null).gameObject;
        // The bullet is taken out of the scene, so it never gets Awake or Update and raycasts
        // ignore it. Copies made with Instantiate join the scene instead.
        Engine.MakePrefab(weapons.MGBullet);
        weapons.grenade = BuildGrenade();

        // The HUD, turned on by WeaponsController.Awake
        GameObject hudObject = weapons.HUD = new GameObject("HUD");
        hudObject.transform.parent = gameplay.transform;
        hudObject.SetActive(false);
        UIControllerInGame hud = scene.hud = hudObject.AddComponent<UIControllerInGame>();
        hud.gm = gm;
        hud.text_runTimer = Add<Text>("RunTimer", hudObject);
        hud.text_WinningTime = Add<Text>("WinningTime", hudObject);
        hud.text_controlsTip_Jetpack = Add<Text>("Tip_Jetpack", hudObject);
        hud.text_controlsTip_Overclock = Add<Text>("Tip_Overclock", hudObject);
        hud.controltip_Jetpack_KB = "Space: jetpack";
        hud.controltip_Jetpack_LeftStickButton = "LS: jetpack";
        hud.controltip_Jetpack_LeftBumper = "LB: jetpack";
        hud.controltip_Overclock_KB = "F: overclock";
        hud.controltip_OverclockRightStickButton = "RS: overclock";
        hud.controltip_OverclockRightBumper = "RB: overclock";
        weapons.AmmoCount_MGBullets = Add<Text>("AmmoCount_MGBullets", hudObject);
        weapons.AmmoCount_Grenades = Add<Text>("AmmoCount_Grenades", hudObject);
        ui.image_crosshairInHUD = Add<Image>("Crosshair", hudObject);
        ui.image_thumbStickControls = Add<Image>("ThumbStickHint", hudObject);

        // The level end zone, its radio tower and the win images it finds by name
        LevelEndZone zone = scene.zone = Add<LevelEndZone>("LevelEndZone", gameplay);
        zone.audSrc_Hum = Add<AudioSource>("Hum", zone.gameObject);
        zone.audSrc_Signal = Add<AudioSource>("Signal", zone.gameObject);
        // Each clip is named so played clips can be told apart in AudioSource.playedClips.
        zone.radioHum_Shutdown = new AudioClip { name = "radioHum_Shutdown" };
        zone.radio_ActivateSwitch = new AudioClip { name = "radio_ActivateSwitch" };
        zone.music_Win = new AudioClip { name = "music_Win" };
        Add<Light>("ZoneLight", zone.gameObject);
        // The tower light and RadioTower share one object, because RadioTower.Start takes the
        // Light from its own object with GetComponent.
        zone.towerLight = scene.tower = Add<Light>("RadioTower", zone.gameObject).gameObject.AddComponent<RadioTower>();
        foreach (string name in new[] { "UI_YouWon", "UI_DifficultyUnlocked", "UI_BeatenImpossible" })
        {
            var image = Add<Image>(name, gameplay);
            // Only the components start disabled; their objects stay active, so a search by name
            // can still find them once Gameplay is active.
            image.enabled = false;
            image.gameObject.AddComponent<AudioSource>().enabled = false;
        }
        return scene;
    }

    // A root with the grenade as its child, as GrenadeBehaviour.CleanUp expects.
    public static GameObject BuildGrenade()
    {
        var root = new GameObject("GrenadeRoot");
        GrenadeBehaviour grenade = Add<GrenadeBehaviour>("Grenade", root);
        GameObject body = grenade.gameObject;
        body.AddComponent<AudioSource>();
        body.AddComponent<MeshRenderer>();
        body.AddComponent<SphereCollider>();
        body.AddComponent<Rigidbody>();
        body.AddComponent<ParticleSystem>();
        grenade.audSrc_LaunchSound = Add<AudioSource>("LaunchSound", body);
        grenade.launchLight = Add<Light>("LaunchLight", body).gameObject;
        grenade.grenadeBounces = new[] { new AudioClip { name = "bounce" } };
        // The explosion is a separate root, not a child of the grenade, so it is not part of the
        // grenade's copy.
        Explosion explosion = Add<Explosion>("Explosion", null);
        explosion.gameObject.AddComponent<AudioSource>();
        explosion.gameObject.AddComponent<SphereCollider>();
        grenade.explosion = explosion.gameObject;
        // Because the explosion lies outside the grenade root, instantiating the grenade leaves
        // its explosion field pointing at this prefab rather than at a copy.
        Engine.MakePrefab(grenade.explosion);
        // MakePrefab takes the root and, through it, every child out of the scene.
        Engine.MakePrefab(root);
        return root;
    }
}
