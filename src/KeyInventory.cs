/*
 * Holds the names of keys the player has collected; locked doors check them.
 */
using UnityEngine;
using System.Collections.Generic; //For our list

public class KeyInventory : MonoBehaviour {

    public List<string> keysOwned = new List<string>();
}
