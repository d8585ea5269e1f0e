// Stand-in for the engine's UI, event system, scene manager and navigation packages, the InControl
// input asset and TextMesh Pro, not the packages themselves. Host side: the InControl device's
// controls (set by the host; WasPressed and MenuWasPressed last one frame).
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);

        public Transform rectTransform
        {
            get { return transform; }
        }
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text;
    }

    public struct Navigation
    {
        public Selectable selectOnRight;
    }

    // No UI events: the host calls the handler that a click would have called.
    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Navigation navigation;

        public void Select()
        {
            EventSystem.current.currentSelectedGameObject = gameObject;
        }

        // Shows the selected look, which only a renderer draws.
        public void OnSelect(BaseEventData eventData) { }
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        public bool isOn = true;
    }

    public class Slider : Selectable
    {
        public float value;
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        public GameObject currentSelectedGameObject;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    // There are no scene files: loading unloads the current scene's objects and restarts level time.
    public static class SceneManager
    {
        static Scene activeScene;

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        public static void LoadScene(string sceneName)
        {
            foreach (GameObject gameObject in Engine.scene.ToArray())
                gameObject.LeaveScene(true);
            Time.timeSinceLevelLoad = 0f;
            activeScene.name = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex.ToString());
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshObstacle : Behaviour { }
}

namespace InControl
{
    public class InputControl
    {
        public bool IsPressed, WasPressed;
    }

    public class InputDevice
    {
        public readonly InputControl Action1 = new InputControl(), Action2 = new InputControl();
        public readonly InputControl LeftBumper = new InputControl(), RightBumper = new InputControl();
        public readonly InputControl LeftStickButton = new InputControl(), RightStickButton = new InputControl();
        public bool MenuWasPressed;
    }

    public static class InputManager
    {
        public static InputDevice ActiveDevice = new InputDevice();
    }
}

namespace TMPro { }
