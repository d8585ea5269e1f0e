/*
 * Moves a ship forward along its own z axis each frame; once its world z passes a respawn
 * threshold, it is put back at z = -1500 at a random x and y inside the clamps, with a new random
 * heading and a new threshold. Start gives it one random heading before the first move.
 */
using UnityEngine;

public class Spaceship : MonoBehaviour
{
    public float distanceToRespawn = 1500;
    public float distanceToRespawn_Min = 1500;
    public float distanceToRespawn_Max = 3000;
    public float speed = 10;
    public float angleVariance = 25;
    // X & Y value clamps for where the ship should respawn
    public float X_Min = -300;
    public float X_Max = 300;
    public float Y_Min = 130;
    public float Y_Max = 190;

    void Start()
    {
        RandomiseRotation();
    }
    void Update()
    {
        transform.Translate(0, 0, speed * Time.deltaTime);

        CheckForReset();
    }

    // Wrap the ship around to behind the planet
    private void CheckForReset() {
        if (transform.position.z > distanceToRespawn) {
            transform.position = new Vector3(Random.Range(X_Min, X_Max), Random.Range(Y_Min, Y_Max), -1500);
            // Randomise rotation and distance for alternating ships
            RandomiseRotation();
            RandomiseRespawnDistance();
        }
    }

    private void RandomiseRotation() {
        // Adds a random offset between -angleVariance and +angleVariance to the y term; with 25,
        // Random.Range(0, 50) - 25 gives -25 to 25.
        transform.eulerAngles = new Vector3(
            transform.rotation.x, transform.rotation.y + Random.Range(0, angleVariance * 2) - angleVariance, transform.rotation.z  
        );
    }

    private void RandomiseRespawnDistance() {
        distanceToRespawn = Random.Range(distanceToRespawn_Min, distanceToRespawn_Max);
    }
}
