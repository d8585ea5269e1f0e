using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh scene, cleared PlayerPrefs and no input.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        SceneManager.LoadScene("Test");
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1f;
        Input.keysDown.Clear();
        Input.mouseButtonsDown.Clear();
        Input.buttonsHeld.Clear();
        Input.axes.Clear();
        Input.joystickNames = new string[0];
        InputManager.ActiveDevice = new InputDevice();
        Gizmos.lines.Clear();
        Application.hasQuit = false;
    }

    // The main menu starts, the highest unlocked difficulty is chosen and Play is pressed.
    protected static GameScene Play(GameScene game)
    {
        Engine.Step(0.1f);
        game.ui.SetDifficulty(game.gm.difficultyLevel_Unlocked);
        game.ui.PressPlayButton(1);
        Engine.Step(0.1f);
        return game;
    }

    protected static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.01f, $"expected ({expected.x}, {expected.y}, {expected.z}), got ({actual.x}, {actual.y}, {actual.z})");
    }

    protected static void Frames(float seconds, float step = 0.1f)
    {
        for (float t = 0; t < seconds - 0.001f; t += step)
            Engine.Step(step);
    }
}
