using UnityEngine;

/// <summary>
/// Sliding door that opens on trigger entry, optionally needs a named key, and closes itself after
/// a pause.
/// </summary>
public class FuncDoor : MonoBehaviour {

    public bool readyToAnimate = true;
    public bool animatingNow;

    public GameObject doorObject;

    public bool isLocked = false;
    public string requiredKeyName;

    public float startTime;
    public float journeyTime = 2f;
    public float fractionComplete;

    public Vector3 movementOffset;
    public AudioSource audSrc;

    public bool doorOpensAutomatically;

    public float doorOpenAngle = 90;

    public float autoDoorOpenDistance = 5f;
    public float autoDoorCloseDistance = 10f;

    public float manualDoorOpenDistance = 3f;

    public bool doorIsOpen;
    public bool canCloseDoor = true;

    public float stayOpenPauseTime = 4f;
    private float stayOpenTimer;

    private Transform startTransform;
    private Vector3 startPosition;
    private Vector3 targetPosition;

    private GameObject player;

    private Vector3 defaultRot;
    private Vector3 openUpRot;
    private Vector3 openDownRot;

    private float playerApproachAngle;

    public AudioClip doorSound;
    public AudioClip unlockSound;
    public AudioClip errorSound;


    private UnityEngine.AI.NavMeshObstacle navObstacle;


	// Use this for initialization
	void Start () 
    {
        //Get default Y angle
        defaultRot = transform.eulerAngles;

        //Calculate + offset for open door
        openUpRot = new Vector3(defaultRot.x, defaultRot.y + doorOpenAngle, defaultRot.z);

        //Calculate - offset for open door
        openDownRot = new Vector3(defaultRot.x, defaultRot.y - doorOpenAngle, defaultRot.z);

        //Get a reference to the transform of the object to animate
        startTransform = doorObject.transform;

        //Store door position
        startPosition = startTransform.position;

        //Calculate target position
        targetPosition = startPosition + movementOffset;

        //Find the player
        player = GameObject.FindGameObjectWithTag("Player");

        //Find the audio source
        audSrc = GetComponentInChildren<AudioSource>();

        //Find the nav obstacle
        navObstacle = GetComponentInChildren<UnityEngine.AI.NavMeshObstacle>();

	}
	
	// Update is called once per frame
	void Update () 
    {

        //Match the door sound to the game speed
        audSrc.pitch = Time.timeScale;
        

        //Check how far along we are in the animation
        AnimateDoor();

        //Check if its time to close our open door
        CheckAutoClose();


    
	}

    /// <summary>
    /// The timer runs only while the door is open; OpenDoor resets it to zero.
    /// </summary>
    private void CheckAutoClose()
    {
        //If our door is open, and we are allowed to close, then check how long its been open for
        if(doorIsOpen && canCloseDoor)
        {
         stayOpenTimer += Time.deltaTime;

         //If we've been open for longer than the time limit, close the door
         if(stayOpenTimer > stayOpenPauseTime)
         {
             // Closing sets doorIsOpen false, which stops this timer until the next open.
             CloseDoor();
         }

        }
    
    }


    private void OpenDoor()
    {
        fractionComplete = 0;
        // AnimateDoor measures progress from this time, so restarting mid-animation begins the new
        // move from its far end.
        startTime = Time.time;
        readyToAnimate = false;
        animatingNow = true;
        doorIsOpen = true;
        audSrc.PlayOneShot(doorSound, 1);
        // Needs player, found in Start; playerApproachAngle is stored here.
        GetPlayerApproachAngle();
        stayOpenTimer = 0f;
    }

    private void CloseDoor()
    {
        fractionComplete = 0;
        startTime = Time.time;
        readyToAnimate = false;
        animatingNow = true;
        doorIsOpen = false;
        audSrc.PlayOneShot(doorSound, 1);
    }

    /// <summary>
    /// Polls distance to the player; readyToAnimate keeps an open or close from starting
    /// mid-animation.
    /// </summary>
    private void DetectPlayerAutoOpen()
    {
        if (doorOpensAutomatically && readyToAnimate)
        {
            //Open the door if the player is nearby
            if (Vector3.Distance(startPosition, GameObject.FindGameObjectWithTag("Player").transform.position) < autoDoorOpenDistance && doorIsOpen == false && readyToAnimate == true)
            {
                OpenDoor();
            }
            //Close the door if the player is far away
            if (Vector3.Distance(startPosition, GameObject.FindGameObjectWithTag("Player").transform.position) > autoDoorCloseDistance && doorIsOpen == true && readyToAnimate == true && canCloseDoor == true)
            {
                CloseDoor();
            }
        }
    }

    private void AnimateDoor()
    {
        if (animatingNow)
        {
            //Cos this is how you're supposed to do it
            fractionComplete = (Time.time - startTime)/journeyTime;

            //Start from the closed position and move
            if(doorIsOpen)
            {
                // fractionComplete rises past 1 before stopping; Lerp clamps t, so the door ends
                // at targetPosition.
                doorObject.transform.position = Vector3.Lerp(startPosition, targetPosition, fractionComplete);
            }
            
            //Start from the open position and move
            if(!doorIsOpen && canCloseDoor)
            {
                // With canCloseDoor false, a close starts a timed animation that never moves the
                // door.
                doorObject.transform.position = Vector3.Lerp(targetPosition, startPosition, fractionComplete);
            }

            //Stop animating when we reach the end of the timer
            if(fractionComplete > 1)
            {
                // The animation ends on the first frame past 1, so it lasts a little longer than
                // journeyTime.
                readyToAnimate = true;
                animatingNow = false;
            }
        }
    }

    private void GetPlayerApproachAngle()
    {
        //Get the angle the player approaches the door from when they open it
        var localSpacePosition = startTransform.InverseTransformPoint(player.transform.position);
        // Atan2(x, z) gives -180..180 around the door's forward axis; adding 180 maps it to
        // 0..360.
        playerApproachAngle = Mathf.Atan2(localSpacePosition.x, localSpacePosition.z) * Mathf.Rad2Deg;
        playerApproachAngle += 180;

    }

    /// <summary>
    /// Unlocks when any owned key name equals requiredKeyName, else plays the error sound; an empty
    /// key list always fails.
    /// </summary>
    private void AttemptUnlockDoor(GameObject keyOwner)
    {
        //Get the names of all the keys the player owns
        string[] _keyNames = keyOwner.GetComponent<KeyInventory>().keysOwned.ToArray();

        //If we actually have keys...
        if (_keyNames.Length > 0)
        {
            //Then use each key to check if we can unlock the door
            foreach (string _keyName in _keyNames)
            {
                //If one of our keys owns the righ name, then open the door
                if (_keyName != null && _keyName == requiredKeyName)
                {
                    // Duplicate matching keys replay the unlock sound once for each copy.
                    isLocked = false;
                    audSrc.PlayOneShot(unlockSound, 1f);

                    //Disable the nav mesh obstacle
                    if(navObstacle != null)
                    {
                     // Lets navmesh agents path through once the door is unlocked.
                     navObstacle.enabled = false;
                    }

                }
            }
        }

        //If we failed to unlock the door, play an error sound
        if(isLocked == true)
        {
            audSrc.PlayOneShot(errorSound, 1f);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
     //Los candados
        if(isLocked == true && other.gameObject.tag == "Player")
        {
            //Get a reference to the key and ask it for its key name
            AttemptUnlockDoor(other.gameObject);
        }

        //If the door opens automatically nearby, then open it when 
        if(doorIsOpen == false && doorOpensAutomatically && readyToAnimate == true && isLocked == false)
        {
            // Runs after the unlock check, so a correct key opens the door on the same trigger
            // entry.
            OpenDoor();
        }

    }
}
