// Stand-in for the Unity engine, not the engine itself: the frame loop, scene objects, components
// and the messages the scripts in src/ are sent. Host side: Engine.Step and Engine.MakePrefab.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using InControl;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine, float due, int frame)> coroutines = new List<(MonoBehaviour, IEnumerator, float, int)>();
        internal static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        static int frame;

        // One frame, in the engine's order.
        public static void Step(float seconds)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;

            // Only Awake, Start and Update are sent here, whereas Unity's frame also sends
            // OnEnable, FixedUpdate and LateUpdate.
            for (bool awoke = true; awoke; )
            {
                awoke = false;
                foreach (MonoBehaviour behaviour in Behaviours())
                    if (!behaviour.awoken && behaviour.Live)
                    {
                        behaviour.awoken = awoke = true;
                        behaviour.Message("Awake");
                    }
            }
            foreach (MonoBehaviour behaviour in Behaviours())
                if (behaviour.awoken && !behaviour.started && behaviour.enabled && behaviour.Live)
                {
                    behaviour.started = true;
                    behaviour.Message("Start");
                }
            foreach (MonoBehaviour behaviour in Behaviours())
                if (behaviour.started && behaviour.enabled && behaviour.Live)
                    behaviour.Message("Update");

            Predicate<(MonoBehaviour owner, string method, float due)> invokeDue = i => i.due <= Time.time || !i.owner.gameObject.inScene;
            var dueInvokes = invokes.FindAll(invokeDue);
            invokes.RemoveAll(invokeDue);
            foreach (var invoke in dueInvokes)
                if (invoke.owner.gameObject.inScene && !invoke.owner.destroyed)
                    invoke.owner.Message(invoke.method);

            Predicate<(MonoBehaviour owner, IEnumerator routine, float due, int frame)> resumeDue = c => (c.frame < frame && c.due <= Time.time) || !c.owner.gameObject.inScene;
            var dueCoroutines = coroutines.FindAll(resumeDue);
            coroutines.RemoveAll(resumeDue);
            // Coroutines keep running while their object is inactive here, unlike Unity, which
            // stops them when the GameObject is deactivated.
            foreach (var coroutine in dueCoroutines)
                if (coroutine.owner.gameObject.inScene)
                    Run(coroutine.owner, coroutine.routine);

            var dueDestroys = destroys.FindAll(d => d.due <= Time.time);
            destroys.RemoveAll(d => d.due <= Time.time);
            foreach (var destroy in dueDestroys)
                destroy.target.DestroyNow();

            Input.keysDown.Clear();
            Input.mouseButtonsDown.Clear();
            InputDevice device = InputManager.ActiveDevice;
            device.MenuWasPressed = false;
            foreach (InputControl control in new[] { device.Action1, device.Action2, device.LeftBumper, device.RightBumper, device.LeftStickButton, device.RightStickButton })
                control.WasPressed = false;
        }

        // Takes the object and its children out of the scene, as an asset would be.
        public static void MakePrefab(GameObject prefab)
        {
            prefab.LeaveScene(false);
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0f), frame));
        }

        static List<MonoBehaviour> Behaviours()
        {
            var behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in scene.ToArray())
                foreach (Component component in gameObject.components)
                    if (component is MonoBehaviour behaviour)
                        behaviours.Add(behaviour);
            return behaviours;
        }
    }

    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.destroys.Add((obj, Time.time + t));
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        // Copies the object, its children and their components; fields that pointed into the
        // original point at the same part of the copy.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            // Only a GameObject can be copied here, unlike Unity, which also takes a component.
            // Every field is copied too, including private ones without SerializeField, whereas
            // Unity copies only serialized fields.
            GameObject copy = ((GameObject)(Object)original).Copy(copies, null);
            foreach (Object part in copies.Values)
                for (Type type = part.GetType(); part is Component && !(part is Transform) && type != typeof(Object); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(part);
                        if (value is Object target && copies.TryGetValue(target, out Object mapped))
                            field.SetValue(part, mapped);
                        else if (value is Array array)
                            field.SetValue(part, array.Clone());
                        else if (value is IList list)
                            field.SetValue(part, Activator.CreateInstance(list.GetType(), list));
                    }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)(Object)copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal bool inScene = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.scene.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes here. Unity sends OnEnable during SetActive, and Awake on a
            // first activation, while here Awake waits for the next Engine.Step and OnEnable is
            // never sent.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // In Unity, Awake runs inside AddComponent when the object is active; here it waits
            // for the next Engine.Step.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found)
                    return found;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null && child.gameObject.activeSelf)
                    found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public static GameObject Find(string name)
        {
            return Engine.scene.Find(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.scene.Find(g => g.tag == tag && g.activeInHierarchy);
        }

        // Calls the method on every behaviour of this object that has it.
        public void SendMessage(string methodName, object value = null)
        {
            // An object with no behaviour that has the method is silently skipped here, unlike
            // Unity's default, which logs an error.
            foreach (Component component in components.ToArray())
                if (component is MonoBehaviour behaviour)
                    behaviour.Message(methodName, value);
        }

        internal override void DestroyNow()
        {
            transform.parent?.children.Remove(transform);
            LeaveScene(true);
        }

        internal void LeaveScene(bool destroy)
        {
            inScene = false;
            destroyed |= destroy;
            Engine.scene.Remove(this);
            foreach (Transform child in transform.children)
                child.gameObject.LeaveScene(destroy);
        }

        internal GameObject Copy(Dictionary<Object, Object> copies, Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (Component component in components)
            {
                Component part = component.Clone();
                part.gameObject = copy;
                if (part is MonoBehaviour behaviour)
                    behaviour.awoken = behaviour.started = false;
                copy.components.Add(part);
                copies[component] = part;
            }
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copies, copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        internal override void DestroyNow()
        {
            destroyed = true;
            gameObject.components.Remove(this);
        }

        internal Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal bool Live
        {
            get { return !destroyed && gameObject.inScene && gameObject.activeInHierarchy; }
        }

        // Messages are found by name, private ones included.
        internal void Message(string methodName, object value = null)
        {
            var key = (GetType(), methodName);
            if (!messages.TryGetValue(key, out MethodInfo method))
                messages[key] = method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.time + time));
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(this, routine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    // Position and rotation, kept local to the parent; no scale.
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        // Setting it keeps the world position and rotation.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void Translate(float x, float y, float z)
        {
            position = position + rotation * new Vector3(x, y, z);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            return Quaternion.Inverse(rotation) * (position - this.position);
        }
    }
}
