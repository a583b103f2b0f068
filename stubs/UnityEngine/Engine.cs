// Stands in for the Unity engine: the frame step that the host calls, input, screen, time and the
// console. It does not render; what a player would see or hear is printed with the game time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<(double due, MonoBehaviour script, string method)> invokes = new List<(double, MonoBehaviour, string)>();
        internal static readonly List<Object> destroys = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static TextWriter output { get; set; } = Console.Out;
        public static double time { get; private set; }
        public static bool quit { get; internal set; }

        // Starts again from an empty scene.
        public static void Reset()
        {
            components.Clear();
            invokes.Clear();
            destroys.Clear();
            Resources.assets.Clear();
            Input.Reset();
            RenderSettings.skybox = null;
            Graphics.screen = null;
            time = 0;
            quit = false;
        }

        // One frame: due Invokes, FixedUpdate, physics, Update and OnRenderImage of the scripts that
        // were live when it began, then the frame's Destroys, with OnDestroy of the awoken scripts.
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            // Unlike Unity, FixedUpdate runs exactly once per frame, Start is never called, and a
            // scene script's Awake waits for the first Step.
            foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
                Awaken(script);
            List<Component> frame = components.Where(component => component.gameObject.live).ToList();
            List<MonoBehaviour> scripts = frame.OfType<MonoBehaviour>().ToList();
            foreach (var invoke in invokes.Where(invoke => invoke.due <= time).ToList())
            {
                invokes.Remove(invoke);
                Call(invoke.script, invoke.method);
            }
            foreach (MonoBehaviour script in scripts)
                Call(script, "FixedUpdate");
            foreach (Rigidbody body in frame.OfType<Rigidbody>())
                body.Step(deltaTime);
            foreach (MonoBehaviour script in scripts)
                Call(script, "Update");
            foreach (MonoBehaviour script in scripts.Where(script => script.GetComponent<Camera>() != null))
                Call(script, "OnRenderImage", null, null);
            // OnDestroy may destroy more objects in the same frame.
            for (int i = 0; i < destroys.Count; i++)
            {
                if (destroys[i].destroyed)
                    continue;
                if (destroys[i] is GameObject gameObject)
                {
                    foreach (MonoBehaviour script in gameObject.GetComponentsInChildren<MonoBehaviour>().Where(script => script.awoken))
                        Call(script, "OnDestroy");
                    gameObject.parent?.children.Remove(gameObject);
                    foreach (GameObject each in gameObject.Tree())
                        each.destroyed = true;
                }
                destroys[i].destroyed = true;
                Print($"destroyed {destroys[i].name}");
            }
            destroys.Clear();
            components.RemoveAll(component => component.gameObject.destroyed);
            Input.EndFrame();
        }

        internal static void Awaken(MonoBehaviour script)
        {
            if (!script.awoken && script.gameObject.live)
            {
                script.awoken = true;
                Call(script, "Awake");
            }
        }

        static void Call(MonoBehaviour script, string method, params object[] arguments)
        {
            Type type = script.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo info))
                methods[(type, method)] = info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null && script.gameObject.live)
                info.Invoke(script, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        internal static void Print(string text) => output.WriteLine($"[{time:F2}] {text}");
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Escape,
    }

    // The host holds keys by Unity's names ("s", "escape") and sets the cursor.
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();

        public static Vector3 mousePosition { get; set; }

        public static void Hold(string key, bool isHeld)
        {
            if (!isHeld)
                held.Remove(key);
            else if (held.Add(key))
                down.Add(key);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key.ToString().ToLowerInvariant());
        public static bool GetKeyDown(string name) => down.Contains(name);

        internal static void EndFrame() => down.Clear();

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
        }
    }

    // The host sets the window's size.
    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print("log: " + message);
    }

    public static class Application
    {
        public static void Quit()
        {
            // This only sets the flag that ends the host's frame loop, and prints a line; in the
            // Unity editor the call does nothing.
            Engine.quit = true;
            Engine.Print("quit");
        }
    }
}
