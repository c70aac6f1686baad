// Stand-in for the game engine (UnityEngine and UnityEngine.SceneManagement): objects, components, the
// frame loop, coroutines, timers, scenes and the few services that the game's scripts call. It is not the
// engine: nothing is drawn, and the host (example/ or a test) builds the scenes and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using Facebook.Unity;
using UnityEngine.Advertisements;
using VoxelBusters.NativePlugins;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>
        /// Destroys at once, children first, and a component leaves its object right away, whereas
        /// Unity destroys objects only after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                while (go.transform.childCount > 0) Destroy(go.transform.GetChild(0).gameObject);
                go.transform.SetParent(null);
                go.components.ForEach(c => c.destroyed = true);
                Engine.objects.Remove(go);
            }
            else if (obj is Component component) component.gameObject.components.Remove(component);
            obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T found) return found;
            return null;
        }

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = ReferenceEquals(a, null) || a.destroyed, bGone = ReferenceEquals(b, null) || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag: no OnEnable or OnDisable is called, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour) Engine.Added(behaviour);
            return component;
        }

        public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);

        /// <summary>
        /// Matches the whole name exactly, so a path such as "Canvas/Board" finds nothing here,
        /// while Unity's GameObject.Find accepts paths.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.Find(go => go.name == name && go.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Searches direct children by exact name only; Unity's Transform.Find also takes a
        /// slash-separated path to deeper children.
        /// </summary>
        public Transform Find(string name) => children.Find(c => c.name == name);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => routine.stopped = true;

        public void StopAllCoroutines() => Engine.coroutines.ForEach(c => c.stopped |= c.owner == this);

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.timers.Add(new Timer { owner = this, method = methodName, due = Time.now + time, repeat = repeatRate });

        public void CancelInvoke(string methodName) => Engine.timers.ForEach(t => t.cancelled |= t.owner == this && t.method == methodName);

        // Calls a method by name, private ones too; as in the engine, what it throws is logged, not passed on.
        internal object Call(string methodName)
        {
            try
            {
                return GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return null;
            }
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool stopped;
        double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            if (stopped || owner == null || Time.now < resumeAt - Time.tolerance) return;
            try
            {
                // Only WaitForSeconds delays the routine; any other yielded value, an IEnumerator
                // too, resumes it in the next frame, whereas Unity runs a yielded IEnumerator as a
                // nested coroutine and waits for it to finish.
                if (!routine.MoveNext()) stopped = true;
                else if (routine.Current is WaitForSeconds wait) resumeAt = Time.now + wait.seconds;
            }
            catch (Exception e)
            {
                stopped = true;
                Debug.LogError(e);
            }
        }
    }

    class Timer
    {
        internal MonoBehaviour owner;
        internal string method;
        internal double due;
        internal float repeat;
        internal bool cancelled;
    }

    /// <summary>The stand-in's own entry for the host: a fresh world, the scenes' builders and the frames.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> timers = new List<Timer>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static List<MonoBehaviour> toAwake;

        public static IEnumerable<GameObject> Roots => objects.FindAll(go => go.transform.parent == null);

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Ends every object and puts every stand-in back as at the program's start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Object.Destroy(go);
            behaviours.Clear();
            coroutines.Clear();
            timers.Clear();
            Time.now = 0;
            Time.timeScale = 1;
            Screen.width = 1080;
            Screen.height = 1920;
            PlayerPrefs.DeleteAll();
            Application.isQuitting = false;
            Application.persistentDataPath = Directory.CreateTempSubdirectory("game-data-").FullName;
            FB.Reset();
            Advertisement.gameId = null;
            Advertisement.result = ShowResult.Finished;
            NPBinding.UI.Close();
            GameServer.messages.Clear();
        }

        internal static void Added(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            if (toAwake != null) toAwake.Add(behaviour);
            else behaviour.Call("Awake");
        }

        // Awake comes once the builder has finished, when every field that it sets is there.
        internal static void Build(string scene)
        {
            toAwake = new List<MonoBehaviour>();
            scenes[scene]();
            List<MonoBehaviour> built = toAwake;
            toAwake = null;
            foreach (MonoBehaviour behaviour in built)
                if (behaviour != null) behaviour.Call("Awake");
        }

        /// <summary>Runs one frame of the given length: Start, Update, coroutines, then Invoke's timers.</summary>
        public static void RunFrame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.now += Time.deltaTime;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour == null || !behaviour.gameObject.activeInHierarchy) continue;
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    if (behaviour.Call("Start") is IEnumerator routine) behaviour.StartCoroutine(routine);
                }
                if (behaviour != null) behaviour.Call("Update");
            }
            foreach (Coroutine coroutine in coroutines.ToArray()) coroutine.Step();
            foreach (Timer timer in timers.ToArray())
            {
                while (!timer.cancelled && timer.owner != null && Time.now >= timer.due - Time.tolerance)
                {
                    timer.cancelled = timer.repeat < 0;
                    timer.due += timer.repeat;
                    timer.owner.Call(timer.method);
                }
            }
            behaviours.RemoveAll(b => b == null);
            coroutines.RemoveAll(c => c.stopped || c.owner == null);
            timers.RemoveAll(t => t.cancelled || t.owner == null);
        }
    }

    public static class Time
    {
        internal static double now;
        // What float frame lengths and delays may miss by: a wait that ends within it ends in this frame.
        internal const double tolerance = 1e-6;
        public static float timeScale = 1;
        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("ERROR: " + message);
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public static class Application
    {
        /// <summary>
        /// Each run gets a new temporary folder, so files written there are not found by a later
        /// run, unlike Unity's fixed per-application folder.
        /// </summary>
        public static string persistentDataPath = Directory.CreateTempSubdirectory("game-data-").FullName;
        /// <summary>Set by Quit: the host stops; the stand-in never ends the process itself.</summary>
        public static bool isQuitting;

        public static void Quit()
        {
            isQuitting = true;
            Debug.Log("Application.Quit");
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory only and are lost when the process ends, while Unity's PlayerPrefs
        /// are saved to disk.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    /// <summary>A real HTTP GET, done before the constructor returns; it honours http_proxy and HttpClient.DefaultProxy.</summary>
    public class WWW
    {
        public string text = "";
        public string error;

        /// <summary>
        /// The request finishes inside the constructor, with a five second timeout, so text or
        /// error is ready at once; Unity's WWW runs in the background and is waited on by yielding
        /// it or polling isDone.
        /// </summary>
        public WWW(string url)
        {
            try
            {
                using HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
                text = client.GetStringAsync(url).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }

    public class Camera : Component
    {
        /// <summary>
        /// Returns the first active Camera found, whereas Unity's Camera.main needs the camera to
        /// be tagged "MainCamera".
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        /// <summary>
        /// Plays nothing; it only logs the clip's name.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Debug.Log("Sound: " + clip.name);
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are ignored; the sprite keeps only the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    /// <summary>Not JPEG: a stand-in byte form that keeps the picture's size.</summary>
    public static class ImageConversion
    {
        public static byte[] EncodeToJPG(Texture2D tex) => Encoding.ASCII.GetBytes(tex.width + "x" + tex.height);

        /// <summary>
        /// Data not in the "WIDTHxHEIGHT" form, real JPEG bytes included, makes int.Parse throw,
        /// whereas Unity's LoadImage returns false for data it cannot read.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            string[] size = Encoding.ASCII.GetString(data).Split('x');
            tex.width = int.Parse(size[0]);
            tex.height = int.Parse(size[1]);
            return true;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/PATH.txt beside the program.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Only a .txt file is looked for and only a TextAsset is made, so any other T gives
            // null, while Unity's Resources.Load loads assets of any type.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } as T : null;
        }
    }

    public class HideInInspector : Attribute { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
    }

    public static class Mathf
    {
        public static float PingPong(float t, float length) => length - Math.Abs(t % (2 * length) - length);
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        public static int Range(int min, int max) => generator.Next(min, max);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static string active = "";

        public static Scene GetActiveScene() => new Scene { name = active };

        /// <summary>At once ends every object not kept by DontDestroyOnLoad, then builds the scene.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in Engine.Roots)
                if (!go.kept) Object.Destroy(go);
            active = sceneName;
            Engine.Build(sceneName);
        }
    }
}
