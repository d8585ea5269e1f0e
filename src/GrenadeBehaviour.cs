using UnityEngine;
using UnityEngine.UI;



/// <summary>
/// Fuse grenade: explodes on a timer or on hitting a tagged object, then hides and cleans itself
/// up.
/// </summary>
public class GrenadeBehaviour : MonoBehaviour
{

 public AudioSource audSrc;
 public AudioSource audSrc_LaunchSound;
 public AudioClip[] grenadeBounces;

 public GameObject explosion;

 public ParticleSystem particleTrail;

 public GameObject launchLight;
 public GameObject launchParticles;

 public bool hasImpacted;

 // The root prefab it was spawned under, kept in case a moving platform takes it as a rider.
 private GameObject root;

void Awake()
{
    // Set in Awake so the launch sound plays at the current game speed from its first frame.
    audSrc_LaunchSound.pitch = Time.timeScale;
}

 void Start()
 {
  particleTrail = GetComponent<ParticleSystem>();
  root = transform.parent.gameObject;
     
  // GetComponentInChildren also finds this object's own sources, so this may replace the assigned
  // audSrc.
  audSrc = GetComponentInChildren<AudioSource>();  

     
  // 2.3 s fuse; a tagged hit before then explodes early and hasImpacted blocks a second blast.
  Invoke("Explode", 2.3f);

  Destroy(launchLight, 0.1f);
 }

 void Update()
 {

  audSrc.pitch = Time.timeScale;
 }

 void Explode()
 {

  if(hasImpacted == false)
  {
      hasImpacted = true;

   GameObject _Explosion = Instantiate(explosion, transform.position, Quaternion.identity);
   Destroy(_Explosion, 3f);

   GetComponent<MeshRenderer>().enabled = false;
   GetComponent<Collider>().enabled = false;
   // The Rigidbody is removed so the hidden grenade stops moving and colliding while the trail
   // fades.
   Destroy(GetComponent<Rigidbody>());
   // Stops new trail particles; the existing ones fade during the 2 s before cleanup.
   particleTrail.emissionRate = 0;

   Invoke("CleanUp", 2);

  }


 }

 void CleanUp()
 {
  // Destroys the root it was spawned under, and itself in case it is riding elsewhere.
  Destroy(root);
  Destroy(gameObject);
 }

 void OnCollisionEnter(Collision other)
 {

  if(other.gameObject.tag == "ImpactableObject" || other.gameObject.tag == "Player")
  {

   Explode();

  }
  else {
   // Bounce volume grows with impact speed and is full at 16 units per second or more.
   audSrc.volume = Mathf.Clamp01(other.relativeVelocity.magnitude / 16);
   audSrc.PlayOneShot(grenadeBounces[Random.Range(0, grenadeBounces.Length)]);
  }

 }

}
