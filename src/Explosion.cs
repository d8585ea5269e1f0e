using UnityEngine;

public class Explosion : MonoBehaviour {

    private AudioSource audSrc;

    void Awake()
    {
        audSrc = GetComponent<AudioSource>();
    }

	// Use this for initialization
	void Start () 
    {
        //Just in case its clipping me
        Invoke("DestroyCollider", 0.3f);
	}
	
	// Update is called once per frame
	void Update () 
    {

        // Keeps explosion audio in step with slow motion; a time scale of 0 gives pitch 0.
        audSrc.pitch = Time.timeScale;
	}

    /// <summary>
    /// Runs 0.3 s after spawn so the blast collider only touches things briefly.
    /// </summary>
    private void DestroyCollider()
    {
     //Just in case
     GetComponent<SphereCollider>().enabled = false;
    }
}
