using UnityEngine;

/// <summary>
/// Blinks the tower's Light between lightOffIntensity and lightOnIntensity. LevelEndZone makes the
/// two equal to hold it steady.
/// </summary>
public class RadioTower : MonoBehaviour
{
    public float lightOnIntensity = 8f;
    public float lightOffIntensity = 0f;
    public float blinkInterval = 0.5f;

    private Light towerLight;
    private float blinkTimer;
    private bool lightIsOn = true;

    void Start()
    {
        towerLight = GetComponent<Light>();
    }

    // Set every frame, so a change to either intensity shows at once.
    void Update()
    {
        blinkTimer += Time.deltaTime;
        if (blinkTimer > blinkInterval)
        {
            blinkTimer = 0;
            lightIsOn = !lightIsOn;
        }
        towerLight.intensity = lightIsOn ? lightOnIntensity : lightOffIntensity;
    }
}
