/*
 * Runs the player's two weapons each frame while PlayerController reports the player alive. Number
 * keys swap which weapon mesh shows. Fire inputs spawn machine-gun bullets or grenades as physics
 * projectiles, limited by ammo and a cooldown for each weapon, and the HUD shows both ammo counts.
 * The shared trigger axis is read at the end of Update, so firing uses the value read in the
 * previous frame.
 */
using UnityEngine;
using InControl;
using UnityEngine.UI;

public class WeaponsController : MonoBehaviour
{
    private InputDevice inputDevice;
    public enum PlayerWeapon {
        CyberMG,
        GrenadeLauncher
    }
    public PlayerWeapon activeWeapon;
    public ParticleSystem particles_muzzleflash;
    
    public float triggerAxisValue;
    [Header("AMMO")]
    public int ammo_MGBullets;
    public int ammo_Grenades;


    [Header("CyberMG")]
    public float MGLaunchForce = 50000.0f;
    public float MG_rateOfFire = 0.05f;
    public GameObject cyberMG_Mesh;
    public GameObject MGBullet;
    public Transform MGSpawnPosition;
    private float MG_rateOfFire_Counter;
    [Header("Grenade Launcher")]
    public GameObject grenadeLauncher_Mesh;
    public float launchForce = 1000.0f;
    public float projRotMax_Clockwise = 100;
    public float projRotMax_Forwards = 100;
    public float grenade_rateOfFire = 1f;
    public GameObject grenade;
    public Transform grenadeSpawnPosition;
    private float grenade_rateOfFire_Counter;
    [Header("HUD")]
    public GameObject HUD;
    public Text AmmoCount_MGBullets;
    public Text AmmoCount_Grenades;

    private void Awake() {
        HUD.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        inputDevice = InputManager.ActiveDevice;
        if (GetComponent<PlayerController>().isAlive) {
            SwitchWeapons();
            UseWeapons();
            UpdateAmmoCounterDisplay();
            UpdateRateOfFireTimers();
        }

        triggerAxisValue = Input.GetAxis("TriggerMGGrenade");
    }
    /// <summary>
    /// The cooldown counters only advance while the player is alive, since this runs inside the
    /// isAlive check.
    /// </summary>
    private void UpdateRateOfFireTimers() {
        MG_rateOfFire_Counter += Time.deltaTime;
        grenade_rateOfFire_Counter += Time.deltaTime;
    }
    
    private void SwitchWeapons() {
        if (Input.GetKeyDown(KeyCode.Alpha1)) {
            activeWeapon = PlayerWeapon.CyberMG;
            cyberMG_Mesh.SetActive(true);
            grenadeLauncher_Mesh.SetActive(false);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2)) {
            activeWeapon = PlayerWeapon.GrenadeLauncher;
            grenadeLauncher_Mesh.SetActive(true);
            cyberMG_Mesh.SetActive(false);
        }

    }
    private void UseWeapons() {
        // The machine gun fires while Fire1 or Action1 is held or the trigger axis is below -0.2;
        // the grenade check below uses Action2 only on the frame it was pressed, and an axis above
        // 0.2. Firing does not read activeWeapon.
        if (Input.GetButton("Fire1") || inputDevice.Action1.IsPressed || triggerAxisValue < -0.2f) {
            // A shot needs the counter to exceed MG_rateOfFire; with 0.05, shots are at least 0.05
            // s apart and never more than one per frame.
            if (MG_rateOfFire_Counter > MG_rateOfFire) {
                if (ammo_MGBullets > 0) {
                    GameObject temp_bullet = Instantiate(MGBullet, MGSpawnPosition.position + MGSpawnPosition.forward * 1f, MGSpawnPosition.rotation);
                    // The force is scaled by 1 / fixedDeltaTime; with a fixed step of 0.02 s,
                    // 50000 becomes a push of 2,500,000 along the spawn point's forward axis.
                    temp_bullet.GetComponentInChildren<Rigidbody>().AddForce(MGSpawnPosition.forward * MGLaunchForce * (1.0f / Time.fixedDeltaTime));
                    ammo_MGBullets--;
                    MG_rateOfFire_Counter = 0;
                    particles_muzzleflash.Play();
                }
            }
        }

        if (Input.GetButton("Fire2") || inputDevice.Action2.WasPressed || triggerAxisValue > 0.2f) {
            if (grenade_rateOfFire_Counter > grenade_rateOfFire) {
                if (ammo_Grenades > 0) {
                    GameObject temp_grenade = Instantiate(grenade, grenadeSpawnPosition.position + grenadeSpawnPosition.forward * 1.5f, grenadeSpawnPosition.rotation);
                    temp_grenade.GetComponentInChildren<Rigidbody>().AddForce(grenadeSpawnPosition.forward * launchForce * (1 / Time.fixedDeltaTime));
                    // Each torque is a random value between minus and plus half its maximum, so
                    // with 100 it ranges from -50 to 50; the player's forward and right vectors
                    // are passed as relative torque.
                    temp_grenade.GetComponentInChildren<Rigidbody>().AddRelativeTorque(transform.forward * (Random.Range(0, projRotMax_Clockwise) - projRotMax_Clockwise / 2));
                    temp_grenade.GetComponentInChildren<Rigidbody>().AddRelativeTorque(transform.right * (Random.Range(0, projRotMax_Forwards) - projRotMax_Forwards / 2));

                    ammo_Grenades--;
                    grenade_rateOfFire_Counter = 0;
                }
            }
        }
    }

    private void UpdateAmmoCounterDisplay() {
        AmmoCount_MGBullets.text = ammo_MGBullets.ToString();
        AmmoCount_Grenades.text = ammo_Grenades.ToString();
    }
}
