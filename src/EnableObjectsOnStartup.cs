using UnityEngine;

//This is to setup the scene, avoids having lots of duplicate cameras when you switch back to the game scene

public class EnableObjectsOnStartup : MonoBehaviour {

    public GameObject[] objectsToWakeUp;



    /// <summary>
    /// Awake runs before any Start, so the listed objects are active before other scripts
    /// initialise; a null entry throws.
    /// </summary>
    void Awake()
    {
        foreach(GameObject _node in objectsToWakeUp)
        {
                _node.SetActive(true);
        }
    }
}
