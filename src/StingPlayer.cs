using UnityEngine;

public class StingPlayer : MonoBehaviour
{
    bool hasPlayed = false;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // Play audio if player walks into it
    private void OnTriggerEnter(Collider other)
    {
        // hasPlayed is never cleared, so the sound plays at most once per object, on the first
        // entry by a Player-tagged collider.
        if (!hasPlayed) {
            if (other.gameObject.tag == "Player") {
                GetComponent<AudioSource>().Play();
                hasPlayed = true;
            }
        }
    }
}
