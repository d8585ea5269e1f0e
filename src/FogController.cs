using UnityEngine;

public class FogController : MonoBehaviour {

    public Color fogColor;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	    // Written every frame, so fog colour changes made elsewhere are overwritten while this is
	    // active.
	    RenderSettings.fogColor = fogColor;
	}
}
