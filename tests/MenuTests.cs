/*
 * Drives the scene built by GameScene.Build through the main menu, settings, pause, HUD and
 * player, and checks the fields of GameManager, UIController, the HUD and the player. Each test
 * relies on the SceneTest constructor to start from a fresh scene, empty PlayerPrefs and no input.
 * PlayerPrefs are seeded before Build so that start-up reads them, and the first Engine.Step runs
 * that start-up. Input is injected by filling the static Input collections or setting flags on
 * InputManager.ActiveDevice before a step, because the scripts poll input during the step. Play
 * from SceneTest enters gameplay at the highest unlocked difficulty.
 */
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Menus, settings, pause, HUD and player, through the scene that the example builds.
/// </summary>
public class MenuTests : SceneTest
{
    /// <summary>
    /// Reads the event system's current selection, which shows the control the menu focused for pad
    /// and keyboard navigation.
    /// </summary>
    static GameObject Selected
    {
        get { return EventSystem.current.currentSelectedGameObject; }
    }

    /// <summary>
    /// With diffUnlocked 1, buttons 0 and 1 are usable and button 2 shows its inactive label. The
    /// right-navigation chain ends at the last unlocked button, so Diff1 has no selectOnRight, and
    /// the last-played difficulty 1 takes focus.
    /// </summary>
    [Fact]
    public void MainMenuStartLoadsSavedSettingsAndUnlockedDifficulties()
    {
        // A stored 0 for these int flags reads back as false on both GameManager and the toggles.
        PlayerPrefs.SetInt("useThumbstickButtons", 0);
        PlayerPrefs.SetInt("useCrosshair", 0);
        PlayerPrefs.SetFloat("mouseLookSens", 5.5f);
        PlayerPrefs.SetFloat("fov", 80f);
        PlayerPrefs.SetInt("diffUnlocked", 1);
        PlayerPrefs.SetInt("diffLastPlayed", 1);
        GameScene game = GameScene.Build();
        Engine.Step(0.1f);

        GameManager gm = game.gm;
        UIController ui = game.ui;
        Assert.Equal(GameManager.GameState.MainMenu, gm.gameState);
        Assert.False(gm.useThumbstickButtons || gm.useCrosshair || ui.toggle_thumbStickControls.isOn || ui.toggle_crosshairControls.isOn);
        Assert.Equal((5.5f, 80f), (gm.mouseLookSensitivity, gm.FOV));
        Assert.Equal((5.5f, 80f), (ui.slider_mouseLookSens.value, ui.slider_FOV.value));
        Assert.Equal((1, 1), (gm.difficultyLevel_Unlocked, gm.difficultyLevel_LastSelected));
        Assert.True(ui.Button_Diff1.interactable && ui.ButtonImage_Diff1.enabled && ui.Text_Diff1Active.enabled);
        Assert.False(ui.Button_Diff2.interactable || ui.ButtonImage_Diff2.enabled || ui.Text_Diff2Active.enabled || ui.Text_Diff1Inactive.enabled);
        Assert.True(ui.Text_Diff2Inactive.enabled);
        Assert.Same(ui.Button_Diff1, ui.Button_Diff0.navigation.selectOnRight);
        Assert.Null(ui.Button_Diff1.navigation.selectOnRight);
        Assert.True(ui.menuObject_Main.activeSelf);
        Assert.False(ui.menuObject_Info.activeSelf);
        Assert.Same(ui.Button_Diff1.gameObject, Selected);
    }

    /// <summary>
    /// With no saved keys, the defaults are thumbstick buttons and crosshair on, sensitivity 3, FOV
    /// 65 and unlocked level 0. Only Diff0 is reachable, it has no right neighbour, and it takes
    /// focus.
    /// </summary>
    [Fact]
    public void NothingSavedGivesDefaultsAndOnlyTheFirstDifficulty()
    {
        GameScene game = GameScene.Build();
        Engine.Step(0.1f);

        GameManager gm = game.gm;
        UIController ui = game.ui;
        Assert.True(gm.useThumbstickButtons && gm.useCrosshair);
        Assert.Equal((3f, 65f, 0), (gm.mouseLookSensitivity, gm.FOV, gm.difficultyLevel_Unlocked));
        Assert.False(ui.Button_Diff1.interactable || ui.Button_Diff2.interactable || ui.Text_Diff0Inactive.enabled);
        Assert.True(ui.Text_Diff1Inactive.enabled && ui.Text_Diff2Inactive.enabled);
        Assert.Null(ui.Button_Diff0.navigation.selectOnRight);
        Assert.Same(ui.Button_Diff0.gameObject, Selected);
    }

    /// <summary>
    /// With level 2 unlocked, the chain runs 0 to 1 to 2 and focus lands on the last-played button
    /// 2.
    /// </summary>
    [Fact]
    public void AllDifficultiesUnlockedNavigateToTheLast()
    {
        PlayerPrefs.SetInt("diffUnlocked", 2);
        PlayerPrefs.SetInt("diffLastPlayed", 2);
        GameScene game = GameScene.Build();
        Engine.Step(0.1f);

        UIController ui = game.ui;
        Assert.True(ui.Button_Diff2.interactable && ui.ButtonImage_Diff2.enabled && ui.Text_Diff2Active.enabled);
        Assert.False(ui.Text_Diff2Inactive.enabled);
        Assert.Same(ui.Button_Diff1, ui.Button_Diff0.navigation.selectOnRight);
        Assert.Same(ui.Button_Diff2, ui.Button_Diff1.navigation.selectOnRight);
        Assert.Same(ui.Button_Diff2.gameObject, Selected);
    }

    /// <summary>
    /// SetDifficulty comes before PressPlayButton, and the chosen level is both made current and
    /// written to diffLastPlayed.
    /// </summary>
    [Fact]
    public void ChoosingADifficultyAndPlayingSwitchesToGameplay()
    {
        GameScene game = GameScene.Build();
        Engine.Step(0.1f);
        game.ui.SetDifficulty(1);
        game.ui.PressPlayButton(1);
        Engine.Step(0.1f);

        Assert.Equal(1, game.gm.difficultyLevel_Current);
        Assert.Equal(1, PlayerPrefs.GetInt("diffLastPlayed", 0));
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));
        Assert.False(game.ui.buttons.activeSelf || game.ui.readmeBox.activeSelf || game.gm.scene_Menu.activeSelf);
        Assert.Equal(GameManager.GameState.Gameplay, game.gm.gameState);
        Assert.True(game.gm.scene_Gameplay.activeSelf);
        // The timer has counted only the single 0.1 s step after Play, shown as
        // minutes:seconds.milliseconds.
        Assert.Equal("00:00.100", game.hud.text_runTimer.text);
    }

    /// <summary>
    /// The three info sections are mutually exclusive; each Goto call shows one of them and hides
    /// the other two.
    /// </summary>
    [Fact]
    public void MenuSectionsSwitchAndThePadCancelBacksOut()
    {
        GameScene game = GameScene.Build();
        Engine.Step(0.1f);
        UIController ui = game.ui;

        // Opening settings leaves the main menu object, enters edit mode and focuses the first
        // slider.
        ui.GotoSettingsScreen();
        Assert.True(ui.menuObject_Info.activeSelf && ui.UI_Settings.activeSelf && ui.isEditingSettings);
        Assert.False(ui.menuObject_Main.activeSelf);
        Assert.Same(ui.slider_mouseLookSens.gameObject, Selected);
        ui.GotoHowToPlaySection();
        Assert.Equal((false, true, false), (ui.UI_Settings.activeSelf, ui.UI_HowToPlay.activeSelf, ui.UI_Credits.activeSelf));
        ui.GotoCreditsSection();
        Assert.Equal((false, false, true), (ui.UI_Settings.activeSelf, ui.UI_HowToPlay.activeSelf, ui.UI_Credits.activeSelf));

        ui.UpdateSettingsHighlight(120f);
        Assert.Equal(120f, ui.image_SettingsHighlight.rectTransform.localPosition.y);
        ui.GotoSettingsSection();
        // The flag is read on the next Engine.Step, when the UI polls the device. While editing, a
        // cancel leaves edit mode, returns focus to the settings section button and moves the
        // highlight to 800.
        InputManager.ActiveDevice.Action2.WasPressed = true;
        Engine.Step(0.1f);
        Assert.False(ui.isEditingSettings);
        Assert.Same(ui.Button_SettingsSection.gameObject, Selected);
        Assert.Equal(800f, ui.image_SettingsHighlight.rectTransform.localPosition.y);
        // Outside edit mode the cancel does not reset the highlight, so the 120 set just before
        // survives the step.
        InputManager.ActiveDevice.Action2.WasPressed = true;
        ui.UpdateSettingsHighlight(120f);
        Engine.Step(0.1f);
        Assert.Equal(120f, ui.image_SettingsHighlight.rectTransform.localPosition.y);

        ui.ActivateBackButton();
        Assert.True(ui.menuObject_Main.activeSelf);
        Assert.False(ui.menuObject_Info.activeSelf);
    }

    /// <summary>
    /// Slider and toggle values take effect through the Save and Toggle calls, which update
    /// GameManager, PlayerPrefs, the HUD images and the player camera together.
    /// </summary>
    [Fact]
    public void SettingsAreSavedAndApplied()
    {
        GameScene game = GameScene.Build();
        Engine.Step(0.1f);
        UIController ui = game.ui;

        ui.slider_mouseLookSens.value = 4.5f;
        ui.SaveMouseLookSens();
        ui.slider_FOV.value = 90f;
        ui.SaveFOVChange();
        Assert.Equal((4.5f, 90f), (game.gm.mouseLookSensitivity, game.gm.FOV));
        Assert.Equal((4.5f, 90f), (PlayerPrefs.GetFloat("mouseLookSens", 0), PlayerPrefs.GetFloat("fov", 0)));
        Assert.Equal(90f, game.playerCamera.fieldOfView);

        ui.toggle_crosshairControls.isOn = false;
        ui.ToggleCrosshairPrefs();
        ui.toggle_thumbStickControls.isOn = false;
        ui.ToggleThumbstickButtonPrefs();
        Assert.False(game.gm.useCrosshair || ui.image_crosshairInHUD.enabled || game.gm.useThumbstickButtons || ui.image_thumbStickControls.enabled);
        // Reading with a default of 1 shows that a 0 was actually written rather than the key
        // being absent.
        Assert.Equal((0, 0), (PlayerPrefs.GetInt("useCrosshair", 1), PlayerPrefs.GetInt("useThumbstickButtons", 1)));

        // On the main menu a click on the FOV slider leaves the options background colour
        // unchanged.
        Color background = ui.image_optionsBackground.color;
        ui.OnClickFOVSlider();
        Assert.Equal(background, ui.image_optionsBackground.color);
        // Escape during gameplay opens the pause menu. There a click on the FOV slider turns the
        // background transparent, and release turns it opaque again.
        Play(game);
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Step(0.1f);
        ui.OnClickFOVSlider();
        Assert.Equal(ui.optionsBackground_transparent, ui.image_optionsBackground.color);
        ui.OnReleaseFOVSlider();
        Assert.Equal(ui.optionsBackground_opaque, ui.image_optionsBackground.color);
    }

    /// <summary>
    /// PlayerPrefs.Save makes the seeded values persistent before Build reads them.
    /// </summary>
    [Fact]
    public void ResetProgressDeletesSavesAndLocksDifficulties()
    {
        PlayerPrefs.SetInt("diffUnlocked", 2);
        PlayerPrefs.SetInt("diffLastPlayed", 2);
        PlayerPrefs.SetFloat("fov", 80f);
        PlayerPrefs.Save();
        GameScene game = GameScene.Build();
        Engine.Step(0.1f);

        game.ui.ResetProgress();
        // The fov read returns its supplied default of 65 instead of the saved 80, and
        // diffUnlocked reads 0. Reset also relocks buttons 1 and 2 and moves focus back to Diff0.
        Assert.Equal((0, 65f), (PlayerPrefs.GetInt("diffUnlocked", 0), PlayerPrefs.GetFloat("fov", 65f)));
        Assert.Equal((0, 0), (game.gm.difficultyLevel_Unlocked, game.gm.difficultyLevel_LastSelected));
        Assert.True(game.ui.Button_Diff0.interactable);
        Assert.False(game.ui.Button_Diff1.interactable || game.ui.Button_Diff2.interactable);
        Assert.Same(game.ui.Button_Diff0.gameObject, Selected);
    }

    [Fact]
    public void QuitButtonQuits()
    {
        GameScene game = GameScene.Build();
        Engine.Step(0.1f);
        game.ui.PressQuitButton();
        // Application.hasQuit is the engine flag that the SceneTest constructor clears before each
        // test.
        Assert.True(Application.hasQuit);
    }

    /// <summary>
    /// The time scale is set to 0.5 before pausing. Pause sets it to 0 and resume restores the 0.5,
    /// not 1.
    /// </summary>
    [Fact]
    public void EscapePausesAndResumesWithTheSavedTimeScale()
    {
        GameScene game = Play(GameScene.Build());
        GameManager gm = game.gm;
        AudioListener listener = game.playerCamera.GetComponent<AudioListener>();
        Time.timeScale = 0.5f;
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Step(0.1f);

        Assert.Equal((GameManager.GameState.PauseMenu, true, 0f), (gm.gameState, gm.gameIsPaused, Time.timeScale));
        // Pausing disables the player controller and the camera's audio listener. It also shows
        // the menu scene with settings and frees the cursor.
        Assert.False(game.player.enabled || listener.enabled);
        Assert.True(gm.scene_Menu.activeSelf && game.ui.UI_Settings.activeSelf);
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));

        // A fov written straight into PlayerPrefs while paused reaches the camera on resume, so
        // resuming re-reads the preference.
        PlayerPrefs.SetFloat("fov", 70f);
        // The pad's Menu button resumes just as Escape pauses.
        InputManager.ActiveDevice.MenuWasPressed = true;
        Engine.Step(0.1f);
        Assert.Equal((GameManager.GameState.Gameplay, false, 0.5f), (gm.gameState, gm.gameIsPaused, Time.timeScale));
        Assert.True(game.player.enabled && listener.enabled);
        Assert.False(gm.scene_Menu.activeSelf);
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));
        Assert.Equal(70f, game.playerCamera.fieldOfView);

        // The Back button in the pause menu also resumes.
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Step(0.1f);
        game.ui.ActivateBackButton();
        Assert.False(gm.gameIsPaused);
    }

    /// <summary>
    /// Escape on the main menu does not pause. During gameplay with 0 hit points it is also
    /// ignored, and the time scale stays 1.
    /// </summary>
    [Fact]
    public void PauseIsIgnoredOnTheMainMenuAndWithNoHitPoints()
    {
        GameScene game = GameScene.Build();
        Engine.Step(0.1f);
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Step(0.1f);
        Assert.False(game.gm.gameIsPaused);

        Play(game).player.hitPoints = 0;
        Input.keysDown.Add(KeyCode.Escape);
        Engine.Step(0.1f);
        Assert.False(game.gm.gameIsPaused);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void HudTimerCountsScaledTimeThenShowsTheWinningTime()
    {
        // Scaled time: the 0.1 s step inside Play runs at scale 1. Frames(1f) then makes ten 0.1 s
        // steps at scale 0.5, adding 0.5, so the total is 0.6 and the text reads 00:00.600.
        GameScene game = Play(GameScene.Build());
        Time.timeScale = 0.5f;
        Frames(1f);
        Assert.Equal("00:00.600", game.hud.text_runTimer.text);

        game.gm.playerHasWonLevel = true;
        // 125.4567 s is 2 min 5.4567 s. The text shows 02:05.457, so the milliseconds are rounded
        // rather than cut, and the run timer is blanked once the level is won.
        game.gm.winningTime = 125.4567f;
        Engine.Step(0.1f);
        Assert.Equal("Time:  02:05.457", game.hud.text_WinningTime.text);
        Assert.Equal("", game.hud.text_runTimer.text);
    }

    /// <summary>
    /// A joystick name present at Build, with thumbstick buttons on by default, gives stick hints.
    /// Later presses switch the hints to whichever device was used last.
    /// </summary>
    [Fact]
    public void ControlHintsFollowTheDeviceAndTheThumbstickSetting()
    {
        Input.joystickNames = new[] { "Controller (XBOX 360 For Windows)" };
        GameScene game = Play(GameScene.Build());
        UIControllerInGame hud = game.hud;
        Assert.Equal(("LS: jetpack", "RS: overclock"), (hud.text_controlsTip_Jetpack.text, hud.text_controlsTip_Overclock.text));

        Input.keysDown.Add(KeyCode.Space);
        Input.keysDown.Add(KeyCode.F);
        Engine.Step(0.1f);
        Assert.Equal(("Space: jetpack", "F: overclock"), (hud.text_controlsTip_Jetpack.text, hud.text_controlsTip_Overclock.text));
        InputManager.ActiveDevice.LeftBumper.WasPressed = true;
        InputManager.ActiveDevice.RightBumper.WasPressed = true;
        Engine.Step(0.1f);
        Assert.Equal(("LB: jetpack", "RB: overclock"), (hud.text_controlsTip_Jetpack.text, hud.text_controlsTip_Overclock.text));

        // With thumbstick buttons off, pressing the stick buttons does not bring back the LS/RS
        // hints; the bumper hints stay.
        game.gm.useThumbstickButtons = false;
        InputManager.ActiveDevice.LeftStickButton.WasPressed = true;
        InputManager.ActiveDevice.RightStickButton.WasPressed = true;
        Engine.Step(0.1f);
        Assert.Equal(("LB: jetpack", "RB: overclock"), (hud.text_controlsTip_Jetpack.text, hud.text_controlsTip_Overclock.text));
    }

    [Fact]
    public void KeyboardHintsWithoutAPadAndBumperHintsWithThumbsticksOff()
    {
        // With no joystick names the hints start on the keyboard keys.
        GameScene game = Play(GameScene.Build());
        Assert.Equal(("Space: jetpack", "F: overclock"), (game.hud.text_controlsTip_Jetpack.text, game.hud.text_controlsTip_Overclock.text));

        // Reloading the scene gives the second build a fresh scene, as the constructor did for the
        // first. The prefs and joystick names set after the reload are what that build reads.
        SceneManager.LoadScene("Test");
        PlayerPrefs.SetInt("useThumbstickButtons", 0);
        Input.joystickNames = new[] { "Xbox Wireless Controller" };
        game = Play(GameScene.Build());
        Assert.Equal(("LB: jetpack", "RB: overclock"), (game.hud.text_controlsTip_Jetpack.text, game.hud.text_controlsTip_Overclock.text));
    }

    [Fact]
    public void PlayerIsAliveWhileItHasHitPointsAndTakesTheSavedSettings()
    {
        GameScene game = Play(GameScene.Build());
        PlayerController player = game.player;
        Assert.True(player.isAlive);
        // isAlive follows hitPoints at once; no step is needed between setting 0 and reading
        // false.
        player.hitPoints = 0;
        Assert.False(player.isAlive);

        PlayerPrefs.SetFloat("fov", 75f);
        PlayerPrefs.SetFloat("mouseLookSens", 2f);
        // ApplyPlayerPrefs copies fov into the camera and sensitivity into the player from the
        // current PlayerPrefs.
        player.ApplyPlayerPrefs();
        Assert.Equal((75f, 2f), (game.playerCamera.fieldOfView, player.mouseLookSensitivity));
    }
}
