using UnityEngine;

/// <summary>
/// The player's hit points and the saved look settings that GameManager applies on resume.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public int hitPoints = 100;
    public float mouseLookSensitivity = 3f;

    // Alive while any hit points are left; WeaponsController stops firing otherwise.
    public bool isAlive
    {
        get { return hitPoints > 0; }
    }

    /// <summary>
    /// Reads the keys and defaults GameManager reads: the FOV goes on the camera under the player.
    /// </summary>
    public void ApplyPlayerPrefs()
    {
        GetComponentInChildren<Camera>().fieldOfView = PlayerPrefs.GetFloat("fov", 65f);
        mouseLookSensitivity = PlayerPrefs.GetFloat("mouseLookSens", 3f);
    }
}
