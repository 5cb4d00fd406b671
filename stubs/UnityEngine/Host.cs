// Stand-in for the game engine: the host's frame driver (EngineHost), the simulated clock (Time),
// input the host sets (Input, Touch), the fixed screen, and scenes built by registered builders
// (UnityEngine.SceneManagement).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static bool inFrame;

        // Silences Debug.Log and Debug.LogError (exceptions in engine callbacks still print).
        public static bool Quiet;

        // Every clip an AudioSource played, in order (cleared by Reset).
        public static List<AudioClip> Played => Engine.played;

        public static void RegisterScene(string name, Action build) => SceneManager.builders[name] = build;

        public static void LoadScene(string name) => SceneManager.LoadScene(name);

        // A template outside the scene: nothing under it wakes, starts or updates; its clones do.
        public static GameObject Prefab(string name) => new GameObject(name) { template = true };

        // Scene roots (kept ones included, templates not).
        public static IEnumerable<GameObject> Roots => Engine.objects.Where(g => g.transform.parentT == null && !g.template).ToList();

        // The first object (active or not, templates excluded) with this name.
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && !g.transform.root.go.template);

        public static void SetMouse(Vector3 position, bool pressed)
        {
            Input.mouse = position;
            Input.pressed = pressed;
        }

        // Touches as given; after each frame Began/Moved become Stationary and Ended/Canceled go.
        public static void SetTouches(params Touch[] touches) => Input.list = touches;

        public static void Frame(float dt = 1f / 30f)
        {
            inFrame = true;
            try
            {
                Engine.frame++;
                Engine.time += dt;
                Engine.realtime += dt;
                Engine.deltaTime = dt;
                Input.BeginFrame();
                var waiting = new List<MonoBehaviour>();
                for (int i = 0; i < Engine.pendingStart.Count; i++)
                {
                    MonoBehaviour b = Engine.pendingStart[i];
                    if (b.destroyed)
                    {
                        continue;
                    }
                    if (!b.enabled || !b.go.IsOn)
                    {
                        waiting.Add(b);
                        continue;
                    }
                    b.started = true;
                    Engine.Call(b, "Start");
                }
                Engine.pendingStart = waiting;
                foreach (MonoBehaviour b in Engine.Live<MonoBehaviour>())
                {
                    if (b.started && b.enabled && b.go.IsOn && !b.destroyed)
                    {
                        Engine.Call(b, "Update");
                    }
                }
                Engine.RunCoroutines(false);
                Engine.RunCoroutines(true);
                var due = Engine.destroys.Where(d => d.at <= Engine.time + 1e-6).ToList();
                Engine.destroys.RemoveAll(d => due.Contains(d));
                foreach (var d in due)
                {
                    Engine.DestroyNow(d.obj);
                }
                SceneManager.Flush();
                Input.EndFrame();
            }
            finally
            {
                inFrame = false;
            }
        }

        public static void Run(float seconds, float dt = 1f / 30f, float pace = 0f)
        {
            var clock = Stopwatch.StartNew();
            int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 1; i <= frames; i++)
            {
                Frame(dt);
                double ahead = pace > 0 ? i * dt / pace - clock.Elapsed.TotalSeconds : 0;
                if (ahead > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(ahead));
                }
            }
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds = 10f, float dt = 1f / 30f)
        {
            for (double t = 0; !done() && t < maxSeconds; t += dt)
            {
                Frame(dt);
                Thread.Sleep(5);
            }
            return done();
        }

        // Destroys every object (kept ones and templates too) and clears clock, input and scene.
        public static void Reset()
        {
            foreach (GameObject g in Engine.objects.Where(g => g.transform.parentT == null).ToList())
            {
                Engine.DestroyNow(g);
            }
            Engine.objects.ForEach(g => g.destroyed = true);
            Engine.objects.Clear();
            Engine.pendingStart.Clear();
            Engine.coroutines.Clear();
            Engine.destroys.Clear();
            Engine.played.Clear();
            Engine.time = Engine.realtime = 0;
            Engine.deltaTime = 0;
            Input.mouse = Vector3.zero;
            Input.pressed = Input.held = Input.down = Input.up = false;
            Input.list = new Touch[0];
            SceneManager.Reset();
            inFrame = false;
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.time;

        public static float deltaTime => Engine.deltaTime;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 in this stub, unlike Unity, which reports the current width of the screen
        /// or window in pixels.
        /// </summary>
        public static int width => 1280;

        /// <summary>
        /// Fixed at 720 here, while Unity gives the current height in pixels.
        /// </summary>
        public static int height => 720;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    /// <summary>
    /// This stub's Touch has only fingerId, position and phase; Unity's Touch also carries members
    /// such as deltaPosition, deltaTime and tapCount.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    // Button 0 only; Down/Up are true in the frame whose start saw the pressed state change.
    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool pressed, held, down, up;
        internal static Touch[] list = new Touch[0];

        public static Vector3 mousePosition => mouse;

        public static Touch[] touches => (Touch[])list.Clone();

        /// <summary>
        /// Buttons 1 and 2 always give false here, while Unity also reports the secondary and
        /// middle mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;

        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        internal static void BeginFrame()
        {
            down = pressed && !held;
            up = !pressed && held;
            held = pressed;
        }

        internal static void EndFrame()
        {
            list = list.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                .Select(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary })
                .ToArray();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// Single is the only mode in this stub; Unity also has Additive, which loads a scene beside
    /// the ones already open.
    /// </summary>
    public enum LoadSceneMode
    {
        Single
    }

    // A load asked for during a frame (or during another load) happens at the end of that frame.
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static Scene active = new Scene { name = "" };
        static string pending;
        static bool loading;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
            // Called outside a frame, the load runs at once in this stub, whereas Unity completes
            // a LoadScene only in a later frame.
            if (!EngineHost.inFrame)
            {
                Flush();
            }
        }

        internal static void Flush()
        {
            if (loading)
            {
                return;
            }
            loading = true;
            try
            {
                while (pending != null)
                {
                    string name = pending;
                    pending = null;
                    Load(name);
                }
            }
            finally
            {
                loading = false;
            }
        }

        static void Load(string name)
        {
            if (!builders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder registered");
                return;
            }
            foreach (GameObject g in Engine.objects.Where(g => g.transform.parentT == null && !g.keep && !g.template).ToList())
            {
                Engine.DestroyNow(g);
            }
            Scene old = active;
            active = new Scene { name = name };
            build();
            activeSceneChanged?.Invoke(old, active);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = new Scene { name = "" };
            pending = null;
            sceneLoaded = null;
            activeSceneChanged = null;
        }
    }
}
