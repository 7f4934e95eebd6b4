// A stand-in for the Unity engine: the player loop that the host drives one frame at a time,
// scene loading, coroutines and the engine's clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: it registers the scenes it builds in code and runs frames.
    /// One frame: pending scene load, Start, FixedUpdate, Update, coroutines, OnGUI, destroys.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        private static readonly List<Object> ToDestroy = new List<Object>();
        private static readonly List<CoroutineState> Coroutines = new List<CoroutineState>();
        private static List<Component> _pendingAwake;
        private static string _pendingScene;
        private static AsyncOperation _pendingOperation;

        public static string SceneName { get; private set; }

        public static bool QuitRequested { get; internal set; }

        public static void AddScene(string name, Action build)
        {
            Scenes[name] = build;
        }

        /// <summary>Destroys every object and forgets the pending scene, as a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (var go in Objects.ToList())
            {
                MarkDestroyed(go);
            }
            Coroutines.Clear();
            ToDestroy.Clear();
            _pendingScene = null;
            _pendingOperation = null;
            SceneName = null;
            QuitRequested = false;
            Time.time = 0;
            Input.Release();
        }

        internal static void RequestScene(string name, AsyncOperation operation)
        {
            // An unregistered name throws here, while Unity only logs an error and goes on.
            if (!Scenes.ContainsKey(name))
            {
                throw new ArgumentException("Scene '" + name + "' is not registered by the host");
            }
            _pendingScene = name;
            _pendingOperation = operation;
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            if (_pendingScene != null)
            {
                LoadScene();
            }
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            // A behaviour added during this frame waits for its Start until the next.
            Behaviours().Where(b => b.started).ToList().ForEach(b => Call(b, "FixedUpdate"));
            Behaviours().Where(b => b.started).ToList().ForEach(b => Call(b, "Update"));
            RunCoroutines();
            GUI.BeginFrame();
            // OnGUI gets one call a frame here, while Unity calls it once for each GUI event, at
            // least a layout and a repaint.
            foreach (var b in Behaviours())
            {
                GUI.BeginBehaviour();
                Call(b, "OnGUI");
            }
            foreach (var obj in ToDestroy.ToList())
            {
                MarkDestroyed(obj);
            }
            ToDestroy.Clear();
            Input.EndFrame();
        }

        private static void LoadScene()
        {
            var name = _pendingScene;
            _pendingScene = null;
            foreach (var go in Objects.Where(g => !g.transform.root.gameObject.keepOnLoad).ToList())
            {
                MarkDestroyed(go);
            }
            // Every Awake waits until the whole scene is built, as when Unity loads a scene with
            // its fields already set.
            _pendingAwake = new List<Component>();
            Scenes[name]();
            var awake = _pendingAwake;
            _pendingAwake = null;
            // Awake is called for behaviours on inactive objects too, while Unity waits to call it
            // until the object becomes active.
            awake.ForEach(Awake);
            SceneName = name;
            // allowSceneActivation is never read, so the load always completes, while in Unity
            // false holds the operation unfinished until it is set true.
            if (_pendingOperation != null)
            {
                _pendingOperation.isDone = true;
                _pendingOperation = null;
            }
        }

        internal static void Awake(Component component)
        {
            if (_pendingAwake != null)
            {
                _pendingAwake.Add(component);
            }
            else if (component is MonoBehaviour b && !b.destroyed)
            {
                Call(b, "Awake");
            }
        }

        /// <summary>
        /// The enabled behaviours of active objects, in the order they were made, leaving out those
        /// that are to be destroyed at the end of this frame.
        /// </summary>
        private static List<MonoBehaviour> Behaviours()
        {
            return Objects.Where(g => g.activeInHierarchy && !ToDestroy.Contains(g)).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled && !ToDestroy.Contains(b)).ToList();
        }

        /// <summary>Calls a Unity message (Start, Update, OnGUI, ...) if the behaviour has one.</summary>
        internal static void Call(MonoBehaviour b, string message)
        {
            if (b.destroyed)
            {
                return;
            }
            var method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                method?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in one script is logged and the frame goes on.
                Debug.LogException(e.InnerException);
            }
        }

        internal static void DestroyAtEndOfFrame(Object obj)
        {
            if (obj)
            {
                ToDestroy.Add(obj);
            }
        }

        private static void MarkDestroyed(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.transform.children.ToList().ForEach(c => MarkDestroyed(c.gameObject));
                go.components.ToList().ForEach(MarkDestroyed);
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var state = new CoroutineState { Owner = owner, Routine = routine };
            // The first step runs at once, up to the first yield.
            if (Step(state))
            {
                Coroutines.Add(state);
            }
            return new Coroutine();
        }

        private static void RunCoroutines()
        {
            foreach (var state in Coroutines.ToList())
            {
                if (!state.Owner || !state.Owner.gameObject.activeInHierarchy)
                {
                    Coroutines.Remove(state);
                }
                else if (IsDue(state.Waiting) && !Step(state))
                {
                    Coroutines.Remove(state);
                }
            }
        }

        private static bool IsDue(object waiting)
        {
            if (waiting is WaitForSeconds w)
            {
                return Time.time >= w.until;
            }
            if (waiting is AsyncOperation op)
            {
                return op.isDone;
            }
            return true;
        }

        private static bool Step(CoroutineState state)
        {
            bool more;
            try
            {
                more = state.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            state.Waiting = state.Routine.Current;
            if (state.Waiting is WaitForSeconds w)
            {
                w.until = Time.time + w.seconds;
            }
            return more;
        }

        private class CoroutineState
        {
            public MonoBehaviour Owner;
            public IEnumerator Routine;
            public object Waiting;
        }
    }

    public sealed class Coroutine
    {
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        internal float until;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Time
    {
        private static readonly System.Diagnostics.Stopwatch Clock = System.Diagnostics.Stopwatch.StartNew();

        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float realtimeSinceStartup
        {
            get { return (float)Clock.Elapsed.TotalSeconds; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        /// <summary>Where saved data goes: the folder the environment variable GAME_DATA_PATH names.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "vehicle-game");
                }
                System.IO.Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform
        {
            // Always LinuxPlayer, whatever the machine, while Unity reports the platform it runs
            // on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static void Quit()
        {
            // Only sets a flag for the host to read, while Unity's player exits.
            PlayerLoop.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // The link is only written to the error stream, while Unity opens it in the browser.
            Console.Error.WriteLine("OpenURL " + url);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene on the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.RequestScene(sceneName, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            PlayerLoop.RequestScene(sceneName, operation);
            return operation;
        }
    }
}
