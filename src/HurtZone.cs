/*
 * Subtracts dmgAmount from the hit points of any Player-tagged collider that enters this trigger.
 */
using UnityEngine;

public class HurtZone : MonoBehaviour {

    public int dmgAmount = 10;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            other.GetComponent<PlayerController>().hitPoints -= dmgAmount;
        }
    }

}
