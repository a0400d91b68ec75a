// Stand-in for the Unity engine (UnityEngine, .UI, .SceneManagement, .Networking), which does not
// run here: a plain model of scenes, frames, lifecycle calls, coroutines and timers on a simulated
// clock, driven by a host (example/). Nothing is drawn; sounds and opened links are printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// The host's side: scenes registered by name, one frame at a time (60 a second of scaled time).
    /// </summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> Scenes = new();
        public static readonly List<GameObject> Objects = new();
        internal static double time;
        internal static string pendingScene;
        internal static readonly List<Coroutine> routines = new();
        static readonly List<(double due, Object owner, Action act, string name)> timers = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>A new process: no scene, clock at 0, and the stand-ins' own state cleared.</summary>
        public static void Reset()
        {
            Unload();
            timers.Clear();
            time = 0;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
            Input.mouseHeld = Input.wasHeld = false;
            Input.keysHeld.Clear();
            Rigidbody.NextHit = null;
            Facebook.Unity.FB.Reset();
            FyberPlugin.FyberCallback.Reset();
        }

        /// <summary>Replaces the scene with the one built by that name, then wakes its objects.</summary>
        public static void Load(string name)
        {
            Unload();
            Scenes[name]();
            Awaken();
        }

        static void Unload()
        {
            foreach (var o in Objects.ToArray()) Object.DestroyNow(o);
            routines.Clear();
        }

        /// <summary>A prefab is made by the host but is not part of the scene.</summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            Objects.Remove(gameObject);
            return gameObject;
        }

        public static void Frame()
        {
            Awaken();
            time += Time.timeScale / 60.0;
            Each("Start");
            Each("Update");
            var due = timers.Where(t => t.due <= time + 1e-6).OrderBy(t => t.due).ToList();
            timers.RemoveAll(due.Contains);
            foreach (var t in due)
                if (t.owner is null || t.owner) Try(t.act);
            Each("LateUpdate");
            Input.wasHeld = Input.mouseHeld;
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        internal static void Awaken()
        {
            foreach (var o in Objects.ToArray())
                foreach (var c in o.components.ToArray())
                    if (!c.awoken && o.activeInHierarchy)
                    {
                        c.awoken = true;
                        Call(c, "Awake");
                        Call(c, "OnEnable");
                    }
        }

        static void Each(string method)
        {
            foreach (var o in Objects.ToArray())
                foreach (var c in o.components.ToArray())
                {
                    if (!c.awoken || !c || !o.activeInHierarchy) continue;
                    if (method != "Start") { if (c.started) Call(c, method); }
                    else if (!c.started)
                    {
                        c.started = true;
                        Call(c, method);
                    }
                }
        }

        /// <summary>
        /// Runs act after that many scaled seconds, never in the frame that asked, unless its owner
        /// is destroyed first.
        /// </summary>
        internal static void After(Object owner, double seconds, Action act, string name = null) => timers.Add((time + Math.Max(seconds, 1e-5), owner, act, name));

        /// <summary>Drops the owner's pending Invoke calls of that method.</summary>
        internal static void Cancel(Object owner, string name) => timers.RemoveAll(t => t.owner == owner && t.name == name);

        /// <summary>Calls a method by name, private ones too, as the engine does; false when there is none.</summary>
        internal static bool Call(object target, string name, object arg = null)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = target.GetType().GetMethods(Any).FirstOrDefault(x => x.Name == name);
            if (m == null) return false;
            Try(() => m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }));
            return true;
        }

        internal static MethodInfo Method(object target, string name) => target.GetType().GetMethod(name, Any);

        /// <summary>An exception in a script is logged and the frame goes on, as in the engine.</summary>
        internal static void Try(Action act)
        {
            try { act(); }
            catch (Exception e) { Debug.LogError((e is TargetInvocationException t ? t.InnerException : e).ToString()); }
        }

        internal static void Step(Coroutine co)
        {
            if (co.stopped) return;
            bool more = false;
            Try(() => more = co.routine.MoveNext());
            if (!more)
            {
                routines.Remove(co);
                return;
            }
            After(co.owner, co.routine.Current is WaitForSeconds w ? w.seconds : 0, () => Step(co));
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;
        internal virtual bool Alive => !destroyed;

        /// <summary>A destroyed object tests false.</summary>
        public static implicit operator bool(Object o) => o is not null && o.Alive;

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj is null) return;
            // With no delay the object goes at once here; Unity destroys it only at the end of the
            // current frame.
            if (t > 0) Engine.After(obj, t, () => DestroyNow(obj));
            else DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go && go.Alive)
            {
                foreach (var c in go.components)
                    if (c.awoken && go.activeInHierarchy) Engine.Call(c, "OnDisable");
                foreach (var child in Engine.Objects.Where(o => o.transform.parent == go.transform).ToList()) DestroyNow(child);
                Engine.Objects.Remove(go);
            }
            obj.destroyed = true;
        }

        /// <summary>Copies a GameObject and its components' field values as "name(Clone)".</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject;
            var copy = new GameObject(source.name + "(Clone)") { activeSelf = source.activeSelf };
            copy.transform.position = position;
            copy.transform.localRotation = rotation;
            // Fields are copied shallowly and children are left out; Unity's Instantiate copies
            // the whole hierarchy.
            foreach (var c in source.components)
            {
                var component = (Component)clone.Invoke(c, null);
                component.gameObject = copy;
                component.awoken = component.started = component.destroyed = false;
                copy.components.Add(component);
            }
            Engine.Awaken();
            return copy as T;
        }

        static readonly MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public static Object FindObjectOfType(Type type) =>
            Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public readonly Transform transform;
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.Objects.Add(this);
            foreach (var type in components) AddComponent(type);
        }

        public bool activeInHierarchy => activeSelf && Alive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag, calling neither OnEnable nor OnDisable; Unity calls them during
        /// SetActive.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public Component AddComponent(Type type)
        {
            // Awake waits for the next Engine.Awaken; Unity calls it inside AddComponent when the
            // object is active.
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Matches the name only; Unity's Find also accepts a path such as "a/b".
        /// </summary>
        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public void SendMessage(string methodName, object value = null)
        {
            // A method that no component has is skipped silently; Unity's SendMessage logs an
            // error by default.
            foreach (var c in components.ToArray()) Engine.Call(c, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, started;
        internal override bool Alive => !destroyed && gameObject.Alive;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 position, localEulerAngles;
        public Quaternion localRotation = Quaternion.identity;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal bool stopped;
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Start(routine, null);

        public Coroutine StartCoroutine(string methodName) => Start((IEnumerator)Engine.Method(this, methodName).Invoke(this, null), methodName);

        Coroutine Start(IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = this, name = name, routine = routine };
            Engine.routines.Add(co);
            Engine.Step(co);
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var co in Engine.routines)
                if (co.owner == this && co.name == methodName) co.stopped = true;
        }

        public void Invoke(string methodName, float time) => Engine.After(this, time, () => Engine.Call(this, methodName), methodName);

        public void CancelInvoke(string methodName) => Engine.Cancel(this, methodName);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public record struct Vector2(float x, float y);

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    }

    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static readonly Quaternion identity = new(0, 0, 0, 1);
    }

    public record struct Rect(float x, float y, float width, float height);

    public static class Time
    {
        public static float timeScale = 1;
        public static float time => (float)Engine.time;
    }

    public static class Random
    {
        static readonly System.Random random = new();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public enum KeyCode { Escape }

    /// <summary>Set by the host before each frame; a button is down or up on the frame of the change.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        internal static bool wasHeld;
        public static readonly HashSet<KeyCode> keysHeld = new();
        /// <summary>
        /// The button number is ignored, so any button counts; Unity tracks each button separately.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => mouseHeld && !wasHeld;
        public static bool GetMouseButtonUp(int button) => !mouseHeld && wasHeld;
        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("Opens " + url);
    }

    /// <summary>Kept in memory for the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new();
        public static void SetInt(string key, int value) => ints[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void DeleteAll() => ints.Clear();
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions fields = new() { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), fields);
    }

    /// <summary>
    /// Load gives an object even for a path with no asset; Unity returns null.
    /// </summary>
    public static class Resources
    {
        /// <summary>A silent asset of that name.</summary>
        public static T Load<T>(string path) where T : Object, new() => new T { name = path };
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("Plays sound " + clip.name);
    }

    public class Animator : Component
    {
        /// <summary>
        /// Does nothing; Unity's Animator switches to that state.
        /// </summary>
        public void Play(string stateName) { }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Texture2D : Object
    {
        public readonly int width, height;
        public Texture2D(int width, int height) => (this.width, this.height) = (width, height);
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new() { texture = texture };
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    /// <summary>
    /// The physics stand-in: a ball given a force strikes the object the host named in NextHit one
    /// second later, or nothing.
    /// </summary>
    public class Rigidbody : Component
    {
        public static GameObject NextHit;

        public void AddForce(Vector3 force)
        {
            var target = NextHit;
            NextHit = null;
            if (target) Engine.After(this, 1, () => target.SendMessage("OnCollisionEnter", new Collision { gameObject = gameObject }));
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is replaced at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}

namespace UnityEngine.Networking
{
    /// <summary>A real HTTP GET (proxy settings honoured), done by the time SendWebRequest returns.</summary>
    public class UnityWebRequest : IDisposable
    {
        string url;
        public bool isNetworkError, isHttpError;
        public string error;
        public readonly DownloadHandler downloadHandler = new();

        public static UnityWebRequest Get(string uri) => new() { url = uri };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                using var response = client.GetAsync(url).Result;
                downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
                isHttpError = !response.IsSuccessStatusCode;
                if (isHttpError) error = "HTTP/1.1 " + (int)response.StatusCode;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.GetBaseException().Message;
            }
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose() { }
    }

    public class DownloadHandler
    {
        public byte[] data;
        public string text => Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequestAsyncOperation { }
}
