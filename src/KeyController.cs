using UnityEngine;

public class KeyController : MonoBehaviour {

    public string keyName;
    public AudioClip pickUpKey;
    public float rotateSpeed = 2;
	
	// Update is called once per frame
	void Update () 
    {
        //Slowly spin the key around
     transform.Rotate(0f, rotateSpeed, 0f);
	}

    /// <summary>
    /// Adds the key by name and removes the pickup; the player needs KeyInventory and an
    /// AudioSource.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
     if(other.gameObject.tag == "Player")
     {
         //Add the key to the player's key inventory
         other.GetComponent<KeyInventory>().keysOwned.Add(keyName);
         // The sound plays on the player because this object is destroyed straight after.
         other.GetComponent<AudioSource>().PlayOneShot(pickUpKey);
         //Destroy the key game object
         Destroy(gameObject);
     }
    }
}
