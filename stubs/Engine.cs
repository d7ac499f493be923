// Stand-in for the Unity engine: time, input, logging, the screen and the frame loop the host drives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum KeyCode { A, D, G, J, K, S, W, Space, Return, UpArrow, LeftArrow, RightArrow }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes to standard error, unlike Unity, which writes to its console and log file.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static string dataPath = "";
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, unlike Unity, where these give the current window size.
        /// </summary>
        public const int width = 1280, height = 720;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        static Vector3 mouseMove;
        static float scroll;
        public static Vector3 mousePosition { get; private set; }

        public static KeyCode Key(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "up": return KeyCode.UpArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "space": return KeyCode.Space;
                case "return": return KeyCode.Return;
            }
            return Enum.TryParse(name, true, out KeyCode k) ? k : throw new ArgumentException("unknown key " + name);
        }

        public static bool GetKey(string name) => GetKey(Key(name));
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(Key(name));
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(string name) => GetKeyUp(Key(name));
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int b) => mouseHeld[b];
        public static bool GetMouseButtonDown(int b) => mouseDown[b];
        public static bool GetMouseButtonUp(int b) => mouseUp[b];

        /// <summary>
        /// An axis not listed gives 0 here, unlike Unity, which throws for an axis it does not
        /// know.
        /// </summary>
        public static float GetAxis(string axis) => axis switch
        {
            "Mouse X" => mouseMove.x * 0.1f, // the input manager's usual sensitivity
            "Mouse Y" => mouseMove.y * 0.1f,
            "Mouse ScrollWheel" => scroll,
            _ => 0,
        };

        // The host's side.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed && held.Remove(key)) up.Add(key);
        }

        public static void SetMouseButton(int b, bool pressed)
        {
            if (pressed && !mouseHeld[b]) mouseDown[b] = true;
            if (!pressed && mouseHeld[b]) mouseUp[b] = true;
            mouseHeld[b] = pressed;
        }

        public static void MoveMouse(Vector3 position)
        {
            mouseMove += position - mousePosition;
            mousePosition = position;
        }

        public static void Scroll(float delta) => scroll += delta;

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            Array.Clear(mouseDown);
            Array.Clear(mouseUp);
            mouseMove = Vector3.zero;
            scroll = 0;
        }

        internal static void Reset()
        {
            held.Clear();
            Array.Clear(mouseHeld);
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }

    // The frame loop, for the host: what the Unity player does between frames.
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> toDestroy = new List<Object>();

        static IEnumerable<MonoBehaviour> Live() => objects.ToList()
            .Where(g => !g.destroyed && g.activeInHierarchy)
            .SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>().Where(m => !m.destroyed && m.enabled);

        internal static void Send(Object target, string message, params object[] args)
        {
            Type[] types = args.Select(a => a.GetType()).ToArray();
            for (Type t = target.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
                if (m == null) continue;
                try { m.Invoke(target, args); }
                catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
                return;
            }
        }

        internal static void SendAll(GameObject g, string message, params object[] args)
        {
            foreach (MonoBehaviour m in g.components.ToList().OfType<MonoBehaviour>().Where(m => m.enabled && !m.destroyed)) Send(m, message, args);
        }

        static void StartNew()
        {
            List<MonoBehaviour> fresh;
            while ((fresh = Live().Where(m => !m.started).ToList()).Count > 0)
                foreach (MonoBehaviour m in fresh)
                {
                    m.started = true;
                    Send(m, "Start");
                }
        }

        public static void Frame(float dt)
        {
            Time.deltaTime = dt;
            StartNew();
            foreach (MonoBehaviour m in Live().Where(m => m.started)) Send(m, "Update");
            StartNew(); // what Update made starts before its first physics step
            // Physics steps once per frame, after Update and with the frame's time, and
            // FixedUpdate is never sent. Unity instead steps physics and calls FixedUpdate on a
            // fixed timestep before Update.
            Physics.Step(dt);
            foreach (MonoBehaviour m in Live().Where(m => m.started)) Send(m, "LateUpdate");
            // OnGUI is sent once per frame here, while Unity may call it several times a frame,
            // once per GUI event.
            foreach (MonoBehaviour m in Live().Where(m => m.started)) Send(m, "OnGUI");
            foreach (Object o in toDestroy.ToList()) Kill(o);
            toDestroy.Clear();
            Input.EndFrame();
        }

        static void Kill(Object o)
        {
            // Neither OnDisable nor OnDestroy is sent here, unlike Unity.
            o.destroyed = true;
            if (o is Component c) c.gameObject.components.Remove(c);
            if (o is GameObject g)
            {
                objects.Remove(g);
                foreach (Component part in g.components) part.destroyed = true;
                foreach (Transform child in g.transform.children.ToList()) Kill(child.gameObject);
                g.transform.SetParent(null);
            }
        }

        public static void Quit()
        {
            foreach (MonoBehaviour m in Live()) Send(m, "OnApplicationQuit");
        }

        public static void Clear()
        {
            objects.Clear();
            toDestroy.Clear();
            Physics.ignored.Clear();
            Physics.contacts.Clear();
            Input.Reset();
            GUI.skin = new GUISkin();
            AudioListener.volume = 1f;
        }
    }
}
