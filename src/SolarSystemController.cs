using UnityEngine;

public class SolarSystemController : MonoBehaviour
{
    public float rotationSpeed;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Scaled by deltaTime, so the spin is rotationSpeed degrees per second at any frame rate.
        transform.Rotate(Vector3.right * rotationSpeed * Time.deltaTime);
    }
}
