/*
 * Exercises the gameplay components by building objects in code, advancing the engine with
 * Engine.Step or the Frames helper, and checking state afterwards. Input comes from filling
 * Input.buttonsHeld, keysDown, mouseButtonsDown and axes, or from setting flags on
 * InputManager.ActiveDevice. What physics would report is delivered by calling SendMessage with
 * OnTriggerEnter or OnCollisionEnter and a hand-made Collider or Collision. Player and Other build
 * the two kinds of collider that the handlers must tell apart. Several tests change Time.timeScale
 * to check that audio pitch and timers follow it.
 */
using InControl;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Weapons, grenades, hazards, keys, doors, the level end, stings and portals.
/// </summary>
public class GameplayTests : SceneTest
{
    /// <summary>
    /// The object carries the Player tag plus the PlayerController, KeyInventory and AudioSource
    /// that the handlers read. The collider is returned because that is what the tests pass to
    /// OnTriggerEnter.
    /// </summary>
    static Collider Player()
    {
        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<PlayerController>();
        player.AddComponent<KeyInventory>();
        player.AddComponent<AudioSource>();
        return player.AddComponent<SphereCollider>();
    }

    /// <summary>
    /// An untagged collider with no other components, used as the non-player side of triggers and
    /// collisions.
    /// </summary>
    static Collider Other()
    {
        return new GameObject("Crate").AddComponent<SphereCollider>();
    }

    [Fact]
    public void WeaponsFireFromTheSpawnPointsAndSwitch()
    {
        WeaponsController weapons = Play(GameScene.Build()).weapons;
        // Turning 90 degrees about y makes forward +x. The bullet expected at (1, 0, 0) and the
        // grenade at (1.5, 0, 0) therefore show that the spawn points turn with the weapon.
        weapons.transform.Rotate(0, 90, 0);
        Frames(1f);
        Input.buttonsHeld.Add("Fire1");
        Input.buttonsHeld.Add("Fire2");
        Engine.Step(0.1f);

        // One step with both buttons held fires once from each weapon: bullets go from 100 to 99
        // and grenades from 5 to 4, and the HUD texts show the same numbers.
        Assert.Equal((99, 4), (weapons.ammo_MGBullets, weapons.ammo_Grenades));
        Assert.Equal(("99", "4"), (weapons.AmmoCount_MGBullets.text, weapons.AmmoCount_Grenades.text));
        Assert.True(weapons.particles_muzzleflash.isPlaying);
        GameObject bullet = GameObject.Find("MGBullet");
        AssertNear(new Vector3(1, 0, 0), bullet.transform.position);
        // Both launch speeds lie along the turned forward axis: 50000 for a bullet and 1000 for a
        // grenade.
        AssertNear(new Vector3(50000, 0, 0), bullet.GetComponent<Rigidbody>().velocity);
        GameObject grenade = GameObject.Find("GrenadeRoot");
        AssertNear(new Vector3(1.5f, 0, 0), grenade.transform.position);
        Rigidbody body = grenade.GetComponentInChildren<Rigidbody>();
        AssertNear(new Vector3(1000, 0, 0), body.velocity);
        // The grenade may get some spin, which is only bounded here at a magnitude of 1.5.
        Assert.True(body.angularVelocity.magnitude <= 1.5f);

        Input.buttonsHeld.Clear();
        Input.keysDown.Add(KeyCode.Alpha2);
        Engine.Step(0.1f);
        Assert.Equal(WeaponsController.PlayerWeapon.GrenadeLauncher, weapons.activeWeapon);
        Assert.True(weapons.grenadeLauncher_Mesh.activeSelf);
        Assert.False(weapons.cyberMG_Mesh.activeSelf);
        // Alpha1 can be added without clearing because Engine.Step empties keysDown after each
        // frame, so only Alpha1 is down in this step.
        Input.keysDown.Add(KeyCode.Alpha1);
        Engine.Step(0.1f);
        Assert.Equal(WeaponsController.PlayerWeapon.CyberMG, weapons.activeWeapon);
        Assert.True(weapons.cyberMG_Mesh.activeSelf);
        Assert.False(weapons.grenadeLauncher_Mesh.activeSelf);
    }

    [Fact]
    public void WeaponsKeepTheirRateOfFireAndTriggerThresholds()
    {
        WeaponsController weapons = Play(GameScene.Build()).weapons;
        Input.buttonsHeld.Add("Fire1");
        // Holding Fire1 for 0.3 seconds of 0.02-second frames spends 5 bullets, taking the count
        // from 100 to 95. The rate of fire is therefore well below one shot per frame.
        Frames(0.3f, 0.02f);
        Assert.Equal(95, weapons.ammo_MGBullets);
        Input.buttonsHeld.Clear();

        // The shared trigger axis fires the gun when negative and the launcher when positive, but
        // only past a threshold. Values of -0.1 and 0.1 leave the counts at 95 and 5, while -0.3
        // and 0.3 spend one of each.
        Input.axes["TriggerMGGrenade"] = -0.1f;
        Frames(0.2f);
        Input.axes["TriggerMGGrenade"] = 0.1f;
        Frames(0.2f);
        Assert.Equal((95, 5), (weapons.ammo_MGBullets, weapons.ammo_Grenades));
        Input.axes["TriggerMGGrenade"] = -0.3f;
        Frames(0.2f);
        Assert.Equal(94, weapons.ammo_MGBullets);
        Input.axes["TriggerMGGrenade"] = 0.3f;
        Frames(0.5f);
        Assert.Equal(4, weapons.ammo_Grenades);
        Input.axes.Clear();

        Frames(1f);
        // Action2 on the active InputDevice also launches a grenade, taking the count from 4 to 3.
        InputManager.ActiveDevice.Action2.WasPressed = true;
        Frames(1.2f);
        Assert.Equal(3, weapons.ammo_Grenades);
    }

    [Fact]
    public void NothingFiresWithoutAmmoOrWhileThePlayerIsDead()
    {
        GameScene game = Play(GameScene.Build());
        game.weapons.ammo_MGBullets = 0;
        Input.buttonsHeld.Add("Fire1");
        Frames(0.3f);
        Assert.Null(GameObject.Find("MGBullet"));

        game.weapons.ammo_MGBullets = 10;
        // With 10 rounds left, and both Action1 and the still-held Fire1 pressed, a player at 0
        // hit points fires nothing, so the count stays at 10.
        game.player.hitPoints = 0;
        InputManager.ActiveDevice.Action1.IsPressed = true;
        Frames(0.3f);
        Assert.Equal(10, game.weapons.ammo_MGBullets);
    }

    [Fact]
    public void GrenadeExplodesOnItsFuseAndCleansUp()
    {
        GameObject grenade = Object.Instantiate(GameScene.BuildGrenade(), new Vector3(3, 0, 0), Quaternion.identity);
        GrenadeBehaviour behaviour = grenade.GetComponentInChildren<GrenadeBehaviour>();
        // At half time scale, both grenade audio sources take a pitch of 0.5.
        Time.timeScale = 0.5f;
        Engine.Step(0.2f);
        Assert.Equal((0.5f, 0.5f), (behaviour.audSrc.pitch, behaviour.audSrc_LaunchSound.pitch));
        Assert.NotNull(GameObject.Find("LaunchLight"));
        // The launch light exists after the first 0.2-second step and is gone after the second.
        Engine.Step(0.2f);
        Assert.Null(GameObject.Find("LaunchLight"));
        Time.timeScale = 1f;
        // There is no explosion after 2.1 more seconds but there is one after a further 0.2. The
        // explosion is placed at the grenade's (3, 0, 0).
        Frames(2.1f);
        Assert.Null(GameObject.Find("Explosion"));

        Frames(0.2f);
        GameObject explosion = GameObject.Find("Explosion");
        AssertNear(new Vector3(3, 0, 0), explosion.transform.position);
        // The explosion hides the grenade rather than destroying it at once. Its renderer and
        // collider are off, its Rigidbody is removed and its trail emits nothing. The root stays
        // in the scene until the next 2.1 seconds have passed.
        Assert.False(behaviour.GetComponent<MeshRenderer>().enabled || behaviour.GetComponent<Collider>().enabled);
        Assert.Null(behaviour.GetComponent<Rigidbody>());
        Assert.Equal(0f, behaviour.particleTrail.emissionRate);
        Assert.NotNull(GameObject.Find("GrenadeRoot"));
        Frames(2.1f);
        Assert.Null(GameObject.Find("GrenadeRoot"));
        Frames(1f);
        Assert.Null(GameObject.Find("Explosion"));
    }

    [Fact]
    public void GrenadeExplodesOnceOnImpactAndBouncesOffOthers()
    {
        GameObject grenade = Object.Instantiate(GameScene.BuildGrenade(), Vector3.zero, Quaternion.identity);
        GrenadeBehaviour behaviour = grenade.GetComponentInChildren<GrenadeBehaviour>();
        Engine.Step(0.1f);
        // A hit on a non-player only bounces. A Collision built with (0, 8, 0) sets the bounce
        // volume to 0.5, and one with (0, 40, 0) sets it to 1. Each plays the bounce clip without
        // setting hasImpacted.
        behaviour.gameObject.SendMessage("OnCollisionEnter", new Collision(Other().gameObject, new Vector3(0, 8, 0)));
        Assert.Equal(0.5f, behaviour.audSrc.volume);
        behaviour.gameObject.SendMessage("OnCollisionEnter", new Collision(Other().gameObject, new Vector3(0, 40, 0)));
        Assert.Equal(1f, behaviour.audSrc.volume);
        Assert.Equal(new[] { "bounce", "bounce" }, behaviour.audSrc.playedClips.ConvertAll(c => c.name));
        Assert.False(behaviour.hasImpacted);

        behaviour.gameObject.SendMessage("OnCollisionEnter", new Collision(Player().gameObject, Vector3.zero));
        Engine.Step(0.1f);
        // After this rename, a later Find of Explosion can only match a second explosion, and the
        // check after the ImpactableObject hit expects none to exist.
        GameObject.Find("Explosion").name = "FirstExplosion";
        var impactable = new GameObject("Wall") { tag = "ImpactableObject" };
        behaviour.gameObject.SendMessage("OnCollisionEnter", new Collision(impactable, Vector3.zero));
        Frames(2.5f);
        Assert.Null(GameObject.Find("Explosion"));
        // Only the two bounce clips were played on this source, so neither impact added a sound to
        // it.
        Assert.Equal(2, behaviour.audSrc.playedClips.Count);
    }

    [Fact]
    public void ExplosionTurnsItsColliderOffAndFollowsTheTimeScale()
    {
        GameObject explosion = GameScene.BuildGrenade().GetComponentInChildren<GrenadeBehaviour>().explosion;
        explosion = Object.Instantiate(explosion, Vector3.zero, Quaternion.identity);
        Time.timeScale = 0.25f;
        // At a time scale of 0.25 the explosion's collider is still on after 0.4 seconds and its
        // audio pitch follows the scale. After 2 more seconds the collider is off.
        Engine.Step(0.4f);
        Assert.True(explosion.GetComponent<SphereCollider>().enabled);
        Assert.Equal(0.25f, explosion.GetComponent<AudioSource>().pitch);
        Engine.Step(2f);
        Assert.False(explosion.GetComponent<SphereCollider>().enabled);
    }

    [Fact]
    public void HurtZoneDamagesOnlyThePlayer()
    {
        var zone = new GameObject("HurtZone").AddComponent<HurtZone>();
        zone.dmgAmount = 25;
        Collider player = Player();
        Collider other = Other();
        // The crate also has a PlayerController, so its staying at 100 shows the zone checks the
        // Player tag and not the component. The player drops by the zone's 25, from 100 to 75.
        var otherController = other.gameObject.AddComponent<PlayerController>();
        zone.gameObject.SendMessage("OnTriggerEnter", player);
        zone.gameObject.SendMessage("OnTriggerEnter", other);
        Assert.Equal((75, 100), (player.GetComponent<PlayerController>().hitPoints, otherController.hitPoints));
    }

    [Fact]
    public void KeySpinsAndIsPickedUpByThePlayer()
    {
        var key = new GameObject("Key").AddComponent<KeyController>();
        key.keyName = "red";
        key.pickUpKey = new AudioClip { name = "pickup" };
        Frames(0.3f);
        // About 0.3 seconds of frames turn the key 6 degrees about y, that is 20 degrees a second,
        // checked to three decimals.
        Assert.Equal(6f, key.transform.eulerAngles.y, 3);

        key.gameObject.SendMessage("OnTriggerEnter", Other());
        Collider player = Player();
        key.gameObject.SendMessage("OnTriggerEnter", player);
        // The step after pickup lets the key's removal take effect, so Find then returns null. The
        // pickup clip plays on the player's own AudioSource.
        Engine.Step(0.1f);
        Assert.Equal(new[] { "red" }, player.GetComponent<KeyInventory>().keysOwned);
        Assert.Same(key.pickUpKey, player.GetComponent<AudioSource>().playedClips[0]);
        Assert.Null(GameObject.Find("Key"));
    }

    [Fact]
    public void LockedDoorNeedsTheKeyThenSlidesOpenAndShut()
    {
        Collider player = Player();
        var door = new GameObject("Door").AddComponent<FuncDoor>();
        AudioSource audio = door.gameObject.AddComponent<AudioSource>();
        NavMeshObstacle obstacle = door.gameObject.AddComponent<NavMeshObstacle>();
        door.doorObject = new GameObject("Panel");
        door.doorObject.transform.position = new Vector3(2, 0, 0);
        door.movementOffset = new Vector3(0, 3, 0);
        door.journeyTime = 1f;
        door.stayOpenPauseTime = 2f;
        door.isLocked = true;
        door.requiredKeyName = "red";
        door.doorOpensAutomatically = true;
        door.doorSound = new AudioClip { name = "door" };
        door.unlockSound = new AudioClip { name = "unlock" };
        door.errorSound = new AudioClip { name = "error" };
        Time.timeScale = 0.5f;
        Engine.Step(0.2f);
        Assert.Equal(0.5f, audio.pitch);
        Time.timeScale = 1f;

        door.gameObject.SendMessage("OnTriggerEnter", player);
        player.GetComponent<KeyInventory>().keysOwned.Add("blue");
        door.gameObject.SendMessage("OnTriggerEnter", player);
        // Entering with no key, and then with only the wrong key, plays the error clip twice. The
        // door stays locked, its NavMeshObstacle stays enabled and the panel does not move.
        Frames(1.2f);
        Assert.True(door.isLocked && obstacle.enabled);
        AssertNear(new Vector3(2, 0, 0), door.doorObject.transform.position);

        player.GetComponent<KeyInventory>().keysOwned.Add("red");
        door.gameObject.SendMessage("OnTriggerEnter", player);
        // With the red key the door unlocks, plays the unlock clip then the door clip, and turns
        // the obstacle off so navigation can pass.
        Assert.Equal(new[] { "error", "error", "unlock", "door" }, audio.playedClips.ConvertAll(c => c.name));
        Assert.False(door.isLocked || obstacle.enabled);
        Frames(1.2f);
        // Opening takes the 1-second journeyTime, so after 1.2 seconds the panel is at its start
        // plus the (0, 3, 0) offset. After 2.5 more seconds, past the 2-second pause, it is back
        // at (2, 0, 0).
        AssertNear(new Vector3(2, 3, 0), door.doorObject.transform.position);
        Frames(2.5f);
        AssertNear(new Vector3(2, 0, 0), door.doorObject.transform.position);

        // Once unlocked, the door opens again on entry without any further key check.
        door.gameObject.SendMessage("OnTriggerEnter", player);
        Frames(1.2f);
        AssertNear(new Vector3(2, 3, 0), door.doorObject.transform.position);
    }

    [Fact]
    public void LevelEndWinsUnlocksTheNextDifficultyAndLoadsTheNextScene()
    {
        GameScene game = Play(GameScene.Build());
        LevelEndZone zone = game.zone;
        Light tower = game.tower.GetComponent<Light>();
        Frames(0.6f);
        Assert.Equal(0f, tower.intensity);
        zone.gameObject.SendMessage("OnTriggerEnter", Other());
        Assert.False(game.gm.playerHasWonLevel);

        zone.gameObject.SendMessage("OnTriggerEnter", game.playerCollider);
        // The second entry checks that the win runs only once: each audio source holds a single
        // round of clips.
        zone.gameObject.SendMessage("OnTriggerEnter", game.playerCollider);
        Assert.Equal(new[] { "radioHum_Shutdown" }, zone.audSrc_Hum.playedClips.ConvertAll(c => c.name));
        Assert.Equal(new[] { "radio_ActivateSwitch", "music_Win" }, zone.audSrc_Signal.playedClips.ConvertAll(c => c.name));
        Assert.Equal(Color.green, zone.GetComponentInChildren<Light>().color);
        Assert.Equal((true, Time.timeSinceLevelLoad), (game.gm.playerHasWonLevel, game.gm.winningTime));
        Assert.True(GameObject.Find("UI_YouWon").GetComponent<Image>().enabled);
        GameObject unlocked = GameObject.Find("UI_DifficultyUnlocked");
        Assert.True(unlocked.GetComponent<Image>().enabled && unlocked.GetComponent<AudioSource>().enabled);
        // The win raises the unlocked difficulty to 1, both on the game manager and in PlayerPrefs
        // under diffUnlocked.
        Assert.Equal((1, 1), (game.gm.difficultyLevel_Unlocked, PlayerPrefs.GetInt("diffUnlocked", 0)));
        Frames(1f);
        // The tower light is 0 before the win and 8 one second after it.
        Assert.Equal(8f, tower.intensity);

        Time.timeScale = 0.5f;
        // At half time scale the next scene is not loaded after 11.8 seconds of frames but is
        // after 0.4 more. By then timeScale is back to 1.
        Frames(11.8f);
        Assert.Equal("Test", SceneManager.GetActiveScene().name);
        Frames(0.4f);
        Assert.Equal(("Level100-ProcGenMissions", 1f), (SceneManager.GetActiveScene().name, Time.timeScale));
    }

    [Fact]
    public void LevelEndUnlocksOnlyFromTheHighestUnlockedAndShowsTheImpossibleWin()
    {
        PlayerPrefs.SetInt("diffUnlocked", 1);
        GameScene game = Play(GameScene.Build());
        // With 1 already unlocked, beating difficulty 0 leaves the unlocked level at 1 and keeps
        // the unlock banner hidden.
        game.gm.difficultyLevel_Current = 0;
        game.zone.gameObject.SendMessage("OnTriggerEnter", game.playerCollider);
        Assert.Equal(1, game.gm.difficultyLevel_Unlocked);
        Assert.False(GameObject.Find("UI_DifficultyUnlocked").GetComponent<Image>().enabled);

        // Loading the scene clears the first build's objects, so the next Find calls see only the
        // second build's UI.
        SceneManager.LoadScene("Test");
        PlayerPrefs.SetInt("diffUnlocked", 2);
        game = Play(GameScene.Build());
        // With 2 saved, a win leaves the unlocked level at 2 and shows the impossible banner, with
        // its sound, instead of the unlock banner.
        game.zone.gameObject.SendMessage("OnTriggerEnter", game.playerCollider);
        Assert.Equal(2, game.gm.difficultyLevel_Unlocked);
        Assert.False(GameObject.Find("UI_DifficultyUnlocked").GetComponent<Image>().enabled);
        GameObject impossible = GameObject.Find("UI_BeatenImpossible");
        Assert.True(impossible.GetComponent<Image>().enabled && impossible.GetComponent<AudioSource>().enabled);
    }

    [Fact]
    public void RadioTowerBlinksBetweenItsIntensities()
    {
        var tower = new GameObject("RadioTower");
        Light light = tower.AddComponent<Light>();
        RadioTower blinker = tower.AddComponent<RadioTower>();
        blinker.lightOnIntensity = 5f;
        blinker.lightOffIntensity = 1f;
        Engine.Step(0.1f);
        Assert.Equal(5f, light.intensity);
        // The light starts at the on intensity of 5. It then changes to 1 and back to 5 within the
        // following 0.5- and 0.6-second windows.
        Frames(0.5f);
        Assert.Equal(1f, light.intensity);
        Frames(0.6f);
        Assert.Equal(5f, light.intensity);
    }

    [Fact]
    public void StingPlaysOnTheFirstPlayerEntryOnly()
    {
        AudioSource sting = new GameObject("Sting").AddComponent<AudioSource>();
        sting.gameObject.AddComponent<StingPlayer>();
        sting.gameObject.SendMessage("OnTriggerEnter", Other());
        Assert.False(sting.isPlaying);
        Collider player = Player();
        sting.gameObject.SendMessage("OnTriggerEnter", player);
        Assert.True(sting.isPlaying);
        // The source is stopped first so that the last check means something: a second player
        // entry does not start it again.
        sting.Stop();
        sting.gameObject.SendMessage("OnTriggerEnter", player);
        Assert.False(sting.isPlaying);
    }

    [Fact]
    public void PortalsGoWhereTheCentreRayHits()
    {
        var thrower = new GameObject("PortalGun").AddComponent<ThrowPortal>();
        thrower.playerCamera = new GameObject("Camera").AddComponent<Camera>();
        thrower.leftPortal = new GameObject("LeftPortal");
        thrower.rightPortal = new GameObject("RightPortal");
        // The camera sits at the origin facing +z, and this collider is centred 10 ahead of it.
        // The left portal lands at z 9.5 on the surface toward the camera and faces -z, back at
        // the camera.
        new GameObject("Wall").AddComponent<SphereCollider>().transform.position = new Vector3(0, 0, 10);
        Input.mouseButtonsDown.Add(0);
        Engine.Step(0.1f);
        AssertNear(new Vector3(0, 0, 9.5f), thrower.leftPortal.transform.position);
        AssertNear(new Vector3(0, 0, -1), thrower.leftPortal.transform.forward);

        // Turned to +x, the centre ray misses the only collider, and the right portal stays where
        // it was created, at the origin.
        thrower.playerCamera.transform.Rotate(0, 90, 0);
        Input.mouseButtonsDown.Add(1);
        Engine.Step(0.1f);
        AssertNear(Vector3.zero, thrower.rightPortal.transform.position);
    }
}
