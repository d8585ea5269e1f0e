/*
 * Ends a level when the player enters the trigger. It stops the radio hum, plays the switch and
 * win sounds, turns the light green and records the win on GameManager. It then shows the win
 * images, may unlock the next difficulty and loads the next scene after seven seconds. Start finds
 * GameManager and the three UI objects by name, so those objects must exist in the scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelEndZone : MonoBehaviour {

    public GameManager gm;


    public string nextLevelName;
    public GameObject UI_YouWin;
    public GameObject UI_DifficultyUnlocked;
    public GameObject UI_BeatenImpossible;
    
    public AudioSource audSrc_Hum;
    public AudioSource audSrc_Signal;
    public AudioClip radioHum_Shutdown;
    public AudioClip radio_ActivateSwitch;
    public AudioClip music_Win;

    public RadioTower towerLight;

    /// <summary>
    /// This flag is set at the end of the first win, so later trigger entries do nothing.
    /// </summary>
    private bool hasBeenDeactivated;

	// Use this for initialization
	void Start () 
    {
     gm = GameObject.Find("GameManager").GetComponent<GameManager>();

     UI_YouWin = GameObject.Find("UI_YouWon");
     UI_DifficultyUnlocked = GameObject.Find("UI_DifficultyUnlocked");
     UI_BeatenImpossible = GameObject.Find("UI_BeatenImpossible");




	}

    void OnTriggerEnter(Collider other)
    {
     if(other.gameObject.tag == "Player" && hasBeenDeactivated == false)
     {
         audSrc_Hum.Stop();
         audSrc_Hum.PlayOneShot(radioHum_Shutdown);

         audSrc_Signal.Stop();
         audSrc_Signal.PlayOneShot(radio_ActivateSwitch, 0.8f);
         audSrc_Signal.PlayOneShot(music_Win);
      
      towerLight.lightOffIntensity = towerLight.lightOnIntensity;
      GetComponentInChildren<Light>().color = Color.green;
   

      gm.playerHasWonLevel = true;
      // The win time is the number of seconds since this scene loaded.
      gm.winningTime = Time.timeSinceLevelLoad;

         UI_YouWin.GetComponent<Image>().enabled = true;
         Invoke("WinLevel", 1.2f);

      // A difficulty is unlocked only by beating the highest unlocked level, up to a cap of 2.
      // With unlocked 1 and current 1, the value becomes 2 and is saved; with unlocked 1 and
      // current 0, nothing changes.
      if(gm.difficultyLevel_Unlocked == gm.difficultyLevel_Current && gm.difficultyLevel_Unlocked < 2)
      {   
      gm.difficultyLevel_Unlocked++;
      UI_DifficultyUnlocked.GetComponent<Image>().enabled = true;
      UI_DifficultyUnlocked.GetComponent<AudioSource>().enabled = true;
      PlayerPrefs.SetInt("diffUnlocked", gm.difficultyLevel_Unlocked);
      PlayerPrefs.Save();
      }
         
      else if(gm.difficultyLevel_Current == 2)
      {
      // At difficulty 2 the first test fails on the cap, so this branch shows the beaten message
      // instead.
      UI_BeatenImpossible.GetComponent<Image>().enabled = true;
      UI_BeatenImpossible.GetComponent<AudioSource>().enabled = true;
      }


         StartCoroutine(LoadNextLevel(nextLevelName, 7));
      hasBeenDeactivated = true;
     }
    }

    void WinLevel()
    {

    }

    IEnumerator LoadNextLevel(string levelName, float delayTime)
    {
     yield return new WaitForSeconds(delayTime);
        // The time scale is reset to 1 before loading, so the new scene starts at normal speed.
        Time.timeScale = 1;
        SceneManager.LoadScene("Level100-ProcGenMissions");
    }

}
