using UnityEngine;

/// <summary>
/// Rotates a pivot object and, on a timer, sets skybox exposure from the brightness seen by a
/// sensor camera's render texture.
/// </summary>
public class DayNightCycleController : MonoBehaviour {

    public bool rotateSolarSystem;
    public GameObject centreOfWorld;

    public float rotSpeedX;
    public float rotSpeedY;
    public float rotSpeedZ;

    public Camera SensorCamera;
    public RenderTexture renderTex;
    public Texture2D renderTex2D;

    public float updateTimer;
    public float updateFrequency = 0.3f;

    public float lightMultiplier = 1.0f;
    public float skyboxExposureOffset = 0.5f;

    public float ambientLightOutputValue;



    void Start()
    {
       // 32x32 matches the fixed pixel coordinates sampled below; a larger render texture would be
       // read only partly into this buffer.
       renderTex2D = new Texture2D(32, 32, TextureFormat.RGB24, false);
    }
	


	void Update () 
    {
     //Rotate the celestial bodies around the centre every frame  
     if(rotateSolarSystem)    
     {
        centreOfWorld.transform.Rotate(rotSpeedX, rotSpeedY, rotSpeedZ);
     }
     
        //Update the light value every updateFrequency seconds
     updateTimer += Time.deltaTime;
     // Reading pixels back from the GPU is costly, so it runs at most about three times a second
     // with the default 0.3.
     if(updateTimer > updateFrequency)
     {
        // Resetting to zero rather than subtracting drops the overshoot, so the real period is
        // slightly longer than updateFrequency.
        updateTimer = 0;
        UpdateLightValues();        
     }

    }


    void UpdateLightValues()
    {
        //Adjust the lighting based on the supplied light sensor
        RenderTexture.active = renderTex;
        // ReadPixels copies from RenderTexture.active, so the line above must come first.
        renderTex2D.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
        renderTex2D.Apply();
        // Four fixed sample points in the 32x32 grid stand in for light sensors; each takes the
        // mean of r, g and b.
        Color topLeft = renderTex2D.GetPixel(17, 29);
        Color botLeft = renderTex2D.GetPixel(10, 16);
        Color midMid = renderTex2D.GetPixel(16, 7);
        Color botRight = renderTex2D.GetPixel(25, 8);
       // The mean of the four samples, scaled by lightMultiplier; four white samples give 1.
       float sensorsSensed =  lightMultiplier * (((topLeft.r + topLeft.g + topLeft.b) / 3)  + (botLeft.r + botLeft.g + botLeft.b) / 3 + (midMid.r + midMid.g + midMid.b) / 3 + (botRight.r + botRight.g + botRight.b) / 3) / 4;

        ambientLightOutputValue = skyboxExposureOffset + sensorsSensed;
        // Writes into the shared skybox material, so the change applies to every camera using it.
        RenderSettings.skybox.SetFloat("_Exposure", ambientLightOutputValue);

    }
}
