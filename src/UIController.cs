/*
 * Drives the menus. It switches between the main and info panels and among the settings,
 * how-to-play and credits sections, reads and saves settings through PlayerPrefs and GameManager,
 * and shows which difficulties are unlocked. Gamepad focus is set by selecting buttons and sliders
 * directly. While isEditingSettings is true, Update watches the active InControl device's cancel
 * action and sends focus back to the settings section button. The play button starts gameplay by
 * toggling scene roots held by GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using InControl;
using UnityEngine.EventSystems;

public class UIController : MonoBehaviour
{
    public GameManager gm;
    public GameObject readmeBox;
    public GameObject buttons;
    public GameObject menuObject_Main;
    public GameObject menuObject_Info;
    public GameObject player;
    public Image image_optionsBackground;
    public Color optionsBackground_transparent;
    public Color optionsBackground_opaque;

    public Button Button_SettingsSection;

    public Toggle toggle_thumbStickControls;
    public Image image_thumbStickControls;
    public Toggle toggle_crosshairControls;
    public Image image_crosshairInHUD;

    public Button Button_Diff0;
    public Button Button_Diff1;
    public Button Button_Diff2;
    public Image ButtonImage_Diff0;
    public Image ButtonImage_Diff1;
    public Image ButtonImage_Diff2;

    public Text Text_Diff0Active;
    public Text Text_Diff1Active;    
    public Text Text_Diff2Active;
    public Text Text_Diff0Inactive;
    public Text Text_Diff1Inactive;
    public Text Text_Diff2Inactive;

    public GameObject loadingBar;
    public Slider progressBar;

    public GameObject UI_Settings;
    public GameObject UI_HowToPlay;
    public GameObject UI_Credits;

    public Slider slider_mouseLookSens;
    public Slider slider_FOV;

    public Image image_SettingsHighlight;
    /// <summary>
    /// True while focus is inside the settings controls; GotoSettingsSection sets it and
    /// BackOutOfSettingsSection clears it.
    /// </summary>
    public bool isEditingSettings;

    private InputDevice inputDevice;
    void Update() {
        CheckForBackoutOfSettingsSection();
    }
    /// <summary>
    /// Reads the active device each frame, so cancel works from whichever controller is in use;
    /// nothing happens unless isEditingSettings is set.
    /// </summary>
    public void CheckForBackoutOfSettingsSection() {
        InputDevice device = InputManager.ActiveDevice;

        if (isEditingSettings) {
            // Pressed cancel
            if (device.Action2.WasPressed) {
                BackOutOfSettingsSection();
            }
        }
    }
    public void BackOutOfSettingsSection() {
        isEditingSettings = false;
        // Select moves the event system's focus; the direct OnSelect call with no event data also
        // runs the button's own selected-state handling.
        Button_SettingsSection.Select();
        Button_SettingsSection.OnSelect(null);
        HideSettingsHighlight();
    }
    public void HideSettingsHighlight() {
        // Parks the highlight at a fixed local y of 800 while keeping its x and z;
        // UpdateSettingsHighlight moves it back to a y the caller gives.
        image_SettingsHighlight.rectTransform.localPosition = new Vector3(
            image_SettingsHighlight.rectTransform.localPosition.x,
            800,
            image_SettingsHighlight.rectTransform.localPosition.z
        );
    }
    public void UpdateSettingsHighlight(float posY) {
        image_SettingsHighlight.rectTransform.localPosition = new Vector3(
            image_SettingsHighlight.rectTransform.localPosition.x,
            posY,
            image_SettingsHighlight.rectTransform.localPosition.z
        );
    }
    
    public void OnClickFOVSlider() {
        // The options background turns transparent while the FOV slider is held only in the pause
        // menu; OnReleaseFOVSlider restores the opaque colour under the same check, and in other
        // states the colour is left unchanged.
        if (gm.gameState == GameManager.GameState.PauseMenu) {
        image_optionsBackground.color = optionsBackground_transparent;
        }
    }
    public void OnReleaseFOVSlider() {
        if (gm.gameState == GameManager.GameState.PauseMenu) {
        image_optionsBackground.color = optionsBackground_opaque;
        }
    }

    public void UpdateSettingsSliderValues() {
        slider_mouseLookSens.value = gm.mouseLookSensitivity;
        slider_FOV.value = gm.FOV;
    }
    public void SaveMouseLookSens() {
        gm.mouseLookSensitivity = slider_mouseLookSens.value;
        PlayerPrefs.SetFloat("mouseLookSens", gm.mouseLookSensitivity);
    }
    public void SaveFOVChange() {
        gm.FOV = slider_FOV.value;
        PlayerPrefs.SetFloat("fov", gm.FOV);
        // Applies the new value at once to the first Camera found on the player object or its
        // children.
        player.GetComponentInChildren<Camera>().fieldOfView = gm.FOV;
    }


    public void GotoSettingsScreen() {
        menuObject_Info.SetActive(true);
        menuObject_Main.SetActive(false);

        // Opening the info screen always lands in the settings section, which takes focus and sets
        // isEditingSettings.
        GotoSettingsSection();
    }
    public void GotoSettingsSection() {
        UI_Settings.SetActive(true);
        UI_HowToPlay.SetActive(false);
        UI_Credits.SetActive(false);

        slider_mouseLookSens.Select();
        slider_mouseLookSens.OnSelect(null);
        
        isEditingSettings = true;
    }
    public void GotoHowToPlaySection() {
        UI_Settings.SetActive(false);
        UI_HowToPlay.SetActive(true);
        UI_Credits.SetActive(false);
    }
    public void GotoCreditsSection() {
        UI_Settings.SetActive(false);
        UI_HowToPlay.SetActive(false);
        UI_Credits.SetActive(true);
    }
    public void ActivateBackButton() {
        // In the main menu the back button returns to the main screen; in the pause menu it asks
        // GameManager to toggle the pause menu; in any other state it does nothing.
        if (gm.gameState == GameManager.GameState.MainMenu) {
            GotoMainMenuScreen();
        }
        else if (gm.gameState == GameManager.GameState.PauseMenu) {
            gm.TogglePauseMenu();
        }
    }
    public void GotoMainMenuScreen() {
        menuObject_Main.SetActive(true);
        menuObject_Info.SetActive(false);

        UpdateFirstSelectedButton();
    }

    void Start()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        
        UpdateFirstSelectedButton();
    }

    public void ResetProgress() {
        // DeleteAll wipes every saved key, including sensitivity, FOV and the toggle preferences,
        // but only the two difficulty fields on gm are reset here, so the other in-memory values
        // stay as they were.
        PlayerPrefs.DeleteAll();
        gm.difficultyLevel_Unlocked = 0;
        gm.difficultyLevel_LastSelected = 0;
        UpdateDifficultyButtonStates();

        UpdateFirstSelectedButton();
    }

    public void ToggleCrosshairPrefs() {
        gm.useCrosshair = toggle_crosshairControls.isOn;
        // Saved as 1 or 0 and written at once with PlayerPrefs.Save; the HUD crosshair image is
        // shown or hidden to match the new value.
        PlayerPrefs.SetInt("useCrosshair", gm.useCrosshair ? 1 : 0);
        PlayerPrefs.Save();

        image_crosshairInHUD.enabled = gm.useCrosshair;
    }

    public void ToggleThumbstickButtonPrefs() {
        gm.useThumbstickButtons = toggle_thumbStickControls.isOn;
        image_thumbStickControls.enabled = toggle_thumbStickControls.isOn;
        PlayerPrefs.SetInt("useThumbstickButtons", gm.useThumbstickButtons ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Three separate checks on difficultyLevel_LastSelected; a value outside 0 to 2 selects
    /// nothing and leaves focus where it was.
    /// </summary>
    public void UpdateFirstSelectedButton() {
        if (gm.difficultyLevel_LastSelected == 0) {
            Button_Diff0.Select();
            Button_Diff0.OnSelect(null);
        }
        if (gm.difficultyLevel_LastSelected == 1) {
            Button_Diff1.Select();
            Button_Diff1.OnSelect(null);
        }
        if (gm.difficultyLevel_LastSelected == 2) {
            Button_Diff2.Select();
            Button_Diff2.OnSelect(null);
        }
    }
    /// <summary>
    /// For difficultyLevel_Unlocked of 0, 1 or 2, enables every button up to that level with its
    /// image and active text, shows the inactive text for the locked ones, and clears selectOnRight
    /// on the highest unlocked button so moving right stops there. For example, with 1, Diff0 and
    /// Diff1 are interactable, Diff0 leads right to Diff1 and Diff1 leads nowhere. Any other value
    /// changes nothing.
    /// </summary>
    public void UpdateDifficultyButtonStates() {
        if (gm.difficultyLevel_Unlocked == 0) {
            Button_Diff0.interactable = true;
            Button_Diff1.interactable = false;
            Button_Diff2.interactable = false;
            ButtonImage_Diff0.enabled = true;
            ButtonImage_Diff1.enabled = false;
            ButtonImage_Diff2.enabled = false;
            Text_Diff0Active.enabled = true;
            Text_Diff1Active.enabled = false;
            Text_Diff2Active.enabled = false;
            Text_Diff0Inactive.enabled = false;
            Text_Diff1Inactive.enabled = true;
            Text_Diff2Inactive.enabled = true;
            // Navigation is a struct, so it is copied, changed and assigned back; changing the
            // property's copy in place would not reach the button.
            Navigation newNavigation = Button_Diff0.navigation;
            newNavigation.selectOnRight = null;
            Button_Diff0.navigation = newNavigation;
        }
        if (gm.difficultyLevel_Unlocked == 1) {
            Button_Diff0.interactable = true;
            Button_Diff1.interactable = true;
            Button_Diff2.interactable = false;
            ButtonImage_Diff0.enabled = true;
            ButtonImage_Diff1.enabled = true;
            ButtonImage_Diff2.enabled = false;
            Text_Diff0Active.enabled = true;
            Text_Diff1Active.enabled = true;
            Text_Diff2Active.enabled = false;
            Text_Diff0Inactive.enabled = false;
            Text_Diff1Inactive.enabled = false;
            Text_Diff2Inactive.enabled = true;
            
            Navigation newNavigation = Button_Diff0.navigation;
            newNavigation.selectOnRight = Button_Diff1;
            Button_Diff0.navigation = newNavigation;
            newNavigation = Button_Diff1.navigation;
            newNavigation.selectOnRight =  null;
            Button_Diff1.navigation = newNavigation;
        }
        if (gm.difficultyLevel_Unlocked == 2) {
            Button_Diff0.interactable = true;
            Button_Diff1.interactable = true;
            Button_Diff2.interactable = true;
            ButtonImage_Diff0.enabled = true;
            ButtonImage_Diff1.enabled = true;
            ButtonImage_Diff2.enabled = true;
            Text_Diff0Active.enabled = true;
            Text_Diff1Active.enabled = true;
            Text_Diff2Active.enabled = true;
            Text_Diff0Inactive.enabled = false;
            Text_Diff1Inactive.enabled = false;
            Text_Diff2Inactive.enabled = false;
            
            Navigation newNavigation = Button_Diff0.navigation;
            newNavigation.selectOnRight = Button_Diff1;
            Button_Diff0.navigation = newNavigation;
            newNavigation = Button_Diff1.navigation;
            newNavigation.selectOnRight = Button_Diff2;
            Button_Diff1.navigation = newNavigation;
        }
    }

    public void SetDifficulty(int difficulty) {
        // Sets the current difficulty and saves it under diffLastPlayed straight away;
        // gm.difficultyLevel_LastSelected is not changed here.
        gm.difficultyLevel_Current = difficulty;

        PlayerPrefs.SetInt("diffLastPlayed", difficulty);
        PlayerPrefs.Save();
    }

    public void PressPlayButton(int sceneNum) {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        
        buttons.SetActive(false);
        readmeBox.SetActive(false);

        gm.gameState = GameManager.GameState.Gameplay;
        gm.scene_Gameplay.SetActive(true);
        // Then turn off the main menu stuff
        gm.scene_Menu.SetActive(false);
    }

    public void PressQuitButton() {
        Application.Quit();
    }


    IEnumerator LoadAsync(int sceneIndex) {
        AsyncOperation loadingOperation = SceneManager.LoadSceneAsync(sceneIndex);

        while (!loadingOperation.isDone) {
            // Unity reports loading progress only up to 0.9 before activation, so dividing by 0.9
            // maps that range onto 0 to 1; a raw 0.45 shows as 0.5.
            float progress = Mathf.Clamp01(loadingOperation.progress / 0.9f);
            progressBar.value = progress;
            yield return null;
        }
    }
}
