/*
 * Keeps the in-game HUD text current: a run timer that counts up each frame until GameManager
 * reports the level won, then a fixed winning time, plus two control tips for the jetpack and
 * overclock actions. Start picks the tips from the connected joysticks and the thumbstick
 * preference. After that, Update refreshes the active InControl device and switches each tip to
 * match whichever input was last pressed.
 */
using System;
using InControl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIControllerInGame : MonoBehaviour
{
    public GameManager gm;
    private InputDevice inputDevice;

    private float timer;
    public float runTimer;
    public Text text_runTimer;
    public Text text_WinningTime;

    private string formattedTime;

    public Text text_controlsTip_Jetpack;
    public Text text_controlsTip_Overclock;
    public string controltip_Jetpack_KB;
    public string controltip_Jetpack_LeftStickButton;
    public string controltip_Jetpack_LeftBumper;
    public string controltip_Overclock_KB;
    public string controltip_OverclockRightStickButton;
    public string controltip_OverclockRightBumper;

    void Start()
    {
        inputDevice = InputManager.ActiveDevice;
        InitialiseControlTips();

    }   
    // Update is called once per frame
    void Update()
    {
        inputDevice = InputManager.ActiveDevice;
        DisplayTimer();
        DisplayControlTips();
    }

    /// <summary>
    /// Any joystick name containing xbox, in any case, sets gm.usingXboxController; the playstation
    /// branch only continues, the same as no match, and nothing here sets the flag back to false.
    /// </summary>
    private void InitialiseControlTips() {
        string[] joystickNames = Input.GetJoystickNames();
        foreach(string name in joystickNames) {
            if (name.ToLower().Contains("xbox")) {
                gm.usingXboxController = true;
            }
            else if (name.ToLower().Contains("playstation")) {
                continue;
            }
        }

        // On an Xbox pad the thumbstick preference picks stick-button or bumper tips and returns
        // early; otherwise the keyboard tips are used.
        if (gm.usingXboxController) {
            if (gm.useThumbstickButtons) {
                text_controlsTip_Jetpack.text = controltip_Jetpack_LeftStickButton;
                text_controlsTip_Overclock.text = controltip_OverclockRightStickButton;
            }
            else {
                text_controlsTip_Jetpack.text = controltip_Jetpack_LeftBumper;
                text_controlsTip_Overclock.text = controltip_OverclockRightBumper;
            }
            return;
        }

        text_controlsTip_Jetpack.text = controltip_Jetpack_KB;
        text_controlsTip_Overclock.text = controltip_Overclock_KB;
    }
    

    /// <summary>
    /// The checks run in order and each one overwrites the text, so if Space and the left bumper
    /// are pressed in the same frame, the bumper tip wins. Stick-button tips appear only while the
    /// thumbstick preference is on.
    /// </summary>
    private void DisplayControlTips() {
        if (Input.GetKeyDown(KeyCode.Space)) {
            text_controlsTip_Jetpack.text = controltip_Jetpack_KB;
        }
        if (inputDevice.LeftBumper.WasPressed) {
            text_controlsTip_Jetpack.text = controltip_Jetpack_LeftBumper;
        }
        if (inputDevice.LeftStickButton.WasPressed && gm.useThumbstickButtons) {
            text_controlsTip_Jetpack.text = controltip_Jetpack_LeftStickButton;
        }

        if (Input.GetKeyDown(KeyCode.F)) {
            text_controlsTip_Overclock.text = controltip_Overclock_KB;
        }
        if (inputDevice.RightBumper.WasPressed) {
            text_controlsTip_Overclock.text = controltip_OverclockRightBumper;
        }
        if (inputDevice.RightStickButton.WasPressed && gm.useThumbstickButtons) {
            text_controlsTip_Overclock.text = controltip_OverclockRightStickButton;
        }
    }


    private void DisplayTimer() {
        // Once the level is won, runTimer stops growing, the winning time is redrawn each frame
        // and the run timer text is cleared.
        if (gm.playerHasWonLevel) {
            ShowWinningTime();
            return;
        }
        UpdateTimer();
    }
    private void ShowWinningTime() {
        // Rounded to the millisecond first, so 0.9995 s or more carries into the seconds.
        timer = Mathf.Round(gm.winningTime * 1000) / 1000;
        // For example, a winningTime of 75.4567 rounds to 75.457, giving 1 minute, 15 seconds and
        // 457 milliseconds, shown as 01:15.457.
        float minutes = Mathf.Floor(timer / 60);
        float seconds = Mathf.Floor(timer - minutes * 60);
        float milliseconds = timer - minutes * 60 - seconds;
        milliseconds = Mathf.Round(milliseconds * 1000);

        string winningTimeText = "Time:  " + string.Format("{0:00}:{1:00}.{2:000}", minutes, seconds, milliseconds);
        text_WinningTime.text = winningTimeText;
        text_runTimer.text = String.Empty;
    }
    private void UpdateTimer() {
        runTimer += Time.deltaTime;
        timer = runTimer;
        
        float minutes = Mathf.Floor(timer / 60);
        float seconds = Mathf.Floor(timer - minutes * 60);
        float milliseconds = timer - minutes * 60 - seconds;
        milliseconds = Mathf.Round(milliseconds * 1000);

        string formattedTime = String.Format("{0:00}:{1:00}.{2:000}", minutes, seconds, milliseconds);

        text_runTimer.text = formattedTime;
    }
}
