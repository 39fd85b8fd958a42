// Stand-in for the Unity engine's player loop, input, time, resources and scene loading: a plain
// replacement that runs the scripts' messages frame by frame. The host (the example or a test)
// registers the scene builders, sets the input and calls Engine.Frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour script, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static bool building;
        public static float time;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static List<T> Active<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        // Finds a message method on the script's class or its bases, private ones included.
        static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                methods[(type, name)] = method;
            }
            return method;
        }

        // An exception in a script is printed and the frame goes on, as in Unity.
        internal static void Send(MonoBehaviour script, string name, params object[] args)
        {
            try
            {
                Method(script.GetType(), name)?.Invoke(script, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine($"exception in {script.GetType().Name}.{name}: {e.InnerException.GetType().Name}: {e.InnerException.Message}");
            }
        }

        // Awake for the scripts of an object that is now active, and of its children.
        internal static void Awaken(GameObject gameObject)
        {
            if (building || !gameObject.activeInHierarchy)
                return;
            foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().Where(s => !s.awoken).ToList())
            {
                script.awoken = true;
                Send(script, "Awake");
            }
            foreach (Transform child in gameObject.transform.children.ToList())
                Awaken(child.gameObject);
        }

        static void Each(string message, Func<MonoBehaviour, bool> due = null)
        {
            foreach (MonoBehaviour script in Active<MonoBehaviour>())
                if (script.awoken && script.enabled && script.gameObject.activeInHierarchy && (due == null || due(script)))
                    Send(script, message);
        }

        // One frame of 0.02 s: Start, FixedUpdate and the physics step, Update, due Invokes,
        // LateUpdate, then the destroys and a scene load asked for during the frame.
        public static void Frame()
        {
            Each("Start", s => !s.started && (s.started = true));
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            time += Time.deltaTime;
            foreach (var call in invokes.Where(i => i.time <= time).ToList())
            {
                invokes.Remove(call);
                if (call.script)
                    Send(call.script, call.method);
            }
            Each("LateUpdate");
            foreach (Object obj in destroyQueue.ToList())
                Remove(obj);
            destroyQueue.Clear();
            SceneManager.Apply();
        }

        static void Remove(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToList())
                    Remove(child.gameObject);
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        internal static void Load(Action builder)
        {
            foreach (GameObject gameObject in objects.ToList())
                Remove(gameObject);
            invokes.Clear();
            building = true;
            builder();
            building = false;
            foreach (GameObject root in objects.Where(g => g.transform.parent == null).ToList())
                Awaken(root);
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
    }

    public enum KeyCode { None, Space, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A, D, E, Q, S, W, LeftShift }

    public static class Input
    {
        static KeyCode[] held = new KeyCode[0];
        static bool pressed;
        static float mouseX, mouseY;

        // Set by the host before each frame: the keys held, whether they were pressed this frame,
        // and the mouse's movement.
        public static void Set(KeyCode[] keys, bool pressedThisFrame, float mouseDeltaX, float mouseDeltaY)
        {
            held = keys;
            pressed = pressedThisFrame;
            mouseX = mouseDeltaX;
            mouseY = mouseDeltaY;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed && held.Contains(key);
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        // Reads Resources/<path>.txt beside the program.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } as T : null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        public static int activeSceneIndex = -1;
        static int? pending;

        // Takes effect at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        internal static void Apply()
        {
            if (pending is not int index)
                return;
            pending = null;
            activeSceneIndex = index;
            Engine.Load(builders[index]);
        }
    }
}
