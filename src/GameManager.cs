/*
 * Tracks whether the game is in the main menu, the pause menu or gameplay, and handles pausing.
 * Start sets the main menu state and calls UpdateMenuState, which reads saved settings and
 * difficulty from PlayerPrefs and has UIControl refresh its toggles, buttons and sliders. Each
 * frame CheckForPauseMenu watches for a pause press and calls TogglePauseMenu. That method either
 * freezes time, disables player control and the audio listener, shows the menu and frees the
 * cursor, or undoes all of it. prevTimeScale links the two branches: pausing stores it and
 * resuming restores it.
 */
using UnityEngine;
using InControl;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {


    public enum GameState
    {
        MainMenu,
        PauseMenu,
        Gameplay
    }
    public GameState gameState;





    public int menuState = 1;

    public bool usingXboxController = false;
    public bool useThumbstickButtons = true;

    public bool playerHasWonLevel;

    public float winningTime;

    public bool gameIsPaused = false;

    public float prevTimeScale;

    public PlayerController playerController;
    public GameObject playerCam;

    public float mouseLookSensitivity = 1.5f;
    public float FOV = 65f;
    public bool useCrosshair = true;

    public int difficultyLevel_Unlocked;
    public int difficultyLevel_Current;
    public int difficultyLevel_LastSelected;


    public GameObject scene_Gameplay;
    public GameObject scene_Menu;

    public UIController UIControl;

    private InControl.InputDevice inputDevice;



    /// <summary>
    /// Row, column and room-count settings, one set per difficulty level 0 to 2.
    /// </summary>
    public int rows_min_diff0 = 2;
    public int rows_max_diff0 = 3;
    public int cols_min_diff0 = 2;
    public int cols_max_diff0 = 3;

    public int rows_min_diff1 = 2;
    public int rows_max_diff1 = 3;
    public int cols_min_diff1 = 2;
    public int cols_max_diff1 = 4;

    public int rows_min_diff2 = 2;
    public int rows_max_diff2 = 4;
    public int cols_min_diff2 = 2;
    public int cols_max_diff2 = 4;


    public int desiredRooms_diff0 = 40;
    public int desiredRooms_diff1 = 60;
    public int desiredRooms_diff2 = 80;



	// Use this for initialization
	void Start () 
    {
   
     //Set game state to main menu
      gameState = GameState.MainMenu;

     UpdateMenuState();



		
	}

    public void UpdateMenuState()
    {

    //Load player prefs
     useThumbstickButtons = (PlayerPrefs.GetInt("useThumbstickButtons", 1) == 1) ? true : false;
     useCrosshair = (PlayerPrefs.GetInt("useCrosshair", 1) == 1) ? true : false;
     // With no saved value the sensitivity becomes 3, replacing the field's 1.5 as soon as Start
     // runs.
     mouseLookSensitivity = (PlayerPrefs.GetFloat("mouseLookSens", 3f) );
     FOV = (PlayerPrefs.GetFloat("fov", 65f) );
     
     //Apply player prefs to our toggles
     UIControl.toggle_thumbStickControls.isOn = useThumbstickButtons;
     UIControl.toggle_crosshairControls.isOn = useCrosshair;



     //Load what difficulty we're allowed to play, and what difficulty is selected;
     difficultyLevel_Unlocked = PlayerPrefs.GetInt("diffUnlocked", 0);
     difficultyLevel_LastSelected = PlayerPrefs.GetInt("diffLastPlayed", 0);

     UIControl.UpdateDifficultyButtonStates();
     UIControl.UpdateSettingsSliderValues();
     UIControl.GotoMainMenuScreen();
    

    }
	
	// Update is called once per frame
	void Update () 
    {
        //Check if player is trying to access the pause game menu
     CheckForPauseMenu();


    }









    public void TogglePauseMenu()
    {

     //Show pause menu
     if(!gameIsPaused)
     {
         //Change game state to paused
         gameState = GameState.PauseMenu;

         gameIsPaused = true;
         // The current scale is saved before being zeroed, so a slow-motion scale of 0.5 comes
         // back as 0.5 on resume rather than 1.
         prevTimeScale = Time.timeScale;
         Time.timeScale =  0;

         playerController.enabled = false;
         // A time scale of 0 does not stop audio, so the listener is switched off to silence the
         // scene while paused.
         playerCam.GetComponentInChildren<AudioListener>().enabled = false;

         scene_Menu.SetActive(true);
         UIControl.GotoSettingsScreen();
         UIControl.GotoSettingsSection();

         // The cursor is unlocked for the menu here, and relocked and hidden again on resume.
         Cursor.lockState = CursorLockMode.None;
         Cursor.visible = true;
     }
     else if(gameIsPaused)
     {
         //Load values from player prefs just in case they were changed
         playerController.ApplyPlayerPrefs();

         //Change game state to unpaused
       gameState = GameState.Gameplay;
       
       
         gameIsPaused = false;
         Time.timeScale = prevTimeScale;
         playerController.enabled = true;
         playerCam.GetComponentInChildren<AudioListener>().enabled = true;




         scene_Menu.SetActive(false);

         Cursor.lockState = CursorLockMode.Locked;
         Cursor.visible = false;
     }

    }






    public void CheckForPauseMenu()
    {

     // This local variable hides the field of the same name.
     InputDevice inputDevice = InputManager.ActiveDevice;
    
        //Pause game if player presses escape
    if(playerController.hitPoints > 0 )
    {
     // Pausing is blocked while the player has no hit points and while on the main menu.
     if(gameState != GameState.MainMenu)
     {
      // Either Escape or the controller's menu button toggles, so the same press both pauses and
      // resumes.
      if(Input.GetKeyDown(KeyCode.Escape) || inputDevice.MenuWasPressed)
      {
          TogglePauseMenu();
      }
     }

    }
    }
}
