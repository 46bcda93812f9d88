// Stand-in for the Unity engine (UnityEngine): the members the game's scripts call, behaving as
// Unity's do, and a host side (Engine) that builds scenes, registers prefabs, steps frames and
// resets between tests. Nothing is rendered and there is no physics: the host sends the physics
// messages (OnTriggerEnter, OnCollisionEnter...) itself with SendMessage.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static Object FindObjectOfType(Type type) => Engine.Live.SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

        /// <summary>
        /// Components are copied with MemberwiseClone, so their fields still point at whatever the
        /// original pointed at. Unity instead also copies child objects and points references
        /// within the copied object at the copy.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            if (original is Component part)
            {
                return ((GameObject)Instantiate(part.gameObject)).components[part.gameObject.components.IndexOf(part)];
            }
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag, layer = source.layer, active = source.active };
            copy.components.Clear();
            foreach (Component component in source.components)
            {
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour) behaviour.started = false;
                copy.components.Add(clone);
            }
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Transform transform = copy is Component part ? part.transform : ((GameObject)copy).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => GetComponent<Transform>();
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T part = new T { gameObject = this };
            components.Add(part);
            return part;
        }

        public void SendMessage(string methodName, object value = null)
        {
            Component[] receivers = components.Where(c => Engine.Method(c, methodName) != null).ToArray();
            // A missing receiver is only a plain Debug.Log line here, unlike Unity, which logs an
            // error under its default RequireReceiver option.
            if (receivers.Length == 0) Debug.Log("SendMessage " + methodName + " has no receiver!");
            foreach (Component receiver in receivers) Engine.Call(receiver, methodName, value);
        }

        public static GameObject Find(string name) => Engine.Live.FirstOrDefault(g => g.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live.Where(g => g.tag == tag).ToArray();
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public Camera camera => GetComponent<Camera>();
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, at = Time.time + time, every = repeatRate });
        public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(t => t.owner == this && t.method == methodName);
        public void StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public void StartCoroutine(string methodName, object value) => StartCoroutine((IEnumerator)Engine.Call(this, methodName, value));
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Routine { owner = this, body = routine });
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
    }

    public class Camera : Component
    {
        public bool isOrthoGraphic;
        public float orthographicSize = 5, fieldOfView = 60;
    }

    public class Collider : Component { }
    public class BoxCollider : Collider { }
    public class MeshRenderer : Component { public bool enabled = true; }
    public class CanvasGroup : Component { public float alpha = 1; public bool interactable = true; }

    public class Collision
    {
        public GameObject gameObject;
        public Vector3 relativeVelocity;
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        /// <summary>
        /// Plays nothing in this stub, while Unity plays the clip at that point.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Only the width and height are read, from the PNG header at bytes 16 and 20. No pixels
        /// are decoded, unlike a Unity texture, which holds the image.
        /// </summary>
        internal static Texture2D FromPng(byte[] png) =>
            new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)), TextureFormat.RGB24, false);

        /// <summary>
        /// ReadPixels and Apply do nothing here, so the texture gets no pixels. Unity copies the
        /// screen area into the texture and uploads it.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3();
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity => new Quaternion { w = 1 };
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
    }

    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
            Engine.Log.Add(message + "");
        }
    }

    public static class Time
    {
        public static float time, deltaTime, timeSinceLevelLoad, timeScale = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720 here, while Unity reports the real screen size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class GUI
    {
        /// <summary>
        /// Draws nothing here, unlike Unity.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class LayerMask
    {
        static readonly List<string> layers = new List<string>();

        /// <summary>
        /// Any unknown name gets the next number from 8 up here, unlike Unity, which returns -1 for
        /// a layer that is not defined.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!layers.Contains(layerName)) layers.Add(layerName);
            return 8 + layers.IndexOf(layerName);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this process's memory and are lost when it ends, unlike Unity, which
        /// saves them on the device. Only int values are supported.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>Host side: keeps the object out of the scene as the prefab loaded under this path.</summary>
        public static void Add(string path, GameObject prefab)
        {
            Engine.objects.Remove(prefab);
            prefabs[path] = prefab;
        }

        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            string art = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            return File.Exists(art) ? Texture2D.FromPng(File.ReadAllBytes(art)) : null;
        }

        /// <summary>
        /// Only finds a component of a registered prefab, so asking for GameObject or Texture2D
        /// gives null here. Unity returns the asset of that type.
        /// </summary>
        public static Object Load(string path, Type type) => (Load(path) as GameObject)?.components.FirstOrDefault(type.IsInstanceOfType);
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>
        /// Always Android here, while Unity reports the platform the game runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string loadedLevelName { get; internal set; } = "";
        public static void LoadLevel(string name) => Engine.loading = new AsyncOperation { level = name, progress = 0.9f };
        public static AsyncOperation LoadLevelAsync(string name) => Engine.loading = new AsyncOperation { level = name };
        /// <summary>
        /// Only logs the address here, while Unity opens it in the browser or a matching app.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public class YieldInstruction
    {
        internal virtual bool Done => true;
    }

    public class WaitForSeconds : YieldInstruction
    {
        readonly float end;
        public WaitForSeconds(float seconds) { end = Time.time + seconds; }
        internal override bool Done => Time.time >= end;
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal string level;
        public float progress;
        public bool isDone => progress >= 1;
        internal override bool Done => isDone;
    }

    /// <summary>A real HTTP GET; the coroutine that yields it resumes once the answer is in.</summary>
    public class WWW : YieldInstruction
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<(string error, byte[] bytes)> answer;

        public WWW(string url) { answer = Task.Run(() => Get(url)); }

        static async Task<(string, byte[])> Get(string url)
        {
            try
            {
                HttpResponseMessage response = await http.GetAsync(url);
                return (response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase, await response.Content.ReadAsByteArrayAsync());
            }
            catch (Exception e)
            {
                return (e.Message, new byte[0]);
            }
        }

        /// <summary>
        /// Blocks the whole frame until the answer is in, unlike Unity, which keeps running frames
        /// while the request is pending.
        /// </summary>
        internal override bool Done => answer.Wait(-1);
        public string error => answer.Result.error;
        public string text => Encoding.UTF8.GetString(answer.Result.bytes);
        public Texture2D texture => Texture2D.FromPng(answer.Result.bytes);
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    /// <summary>Hands each call to the stand-in of that Java class (stubs/, same full name).</summary>
    public class AndroidJavaObject
    {
        readonly object plugin;
        public AndroidJavaObject(string className) { plugin = Activator.CreateInstance(Type.GetType(className)); }
        public T Call<T>(string methodName) => (T)plugin.GetType().GetMethod(methodName).Invoke(plugin, null);
    }

    public static class AndroidJNI
    {
        public static void AttachCurrentThread() { }
    }

    /// <summary>The host's part of the engine: scenes, frames, timers, coroutines and level loads.</summary>
    public static class Engine
    {
        internal class Timer { public MonoBehaviour owner; public string method; public float at, every; }
        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public object wait; public int frame; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        internal static AsyncOperation loading;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frame;

        /// <summary>Each scene's builder, run when the scene loads.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>Every line Debug.Log wrote.</summary>
        public static readonly List<string> Log = new List<string>();

        internal static IEnumerable<GameObject> Live => objects.Where(g => g.active);
        static MonoBehaviour[] Behaviours() => Live.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();

        internal static MethodInfo Method(Component target, string name)
        {
            if (!methods.TryGetValue((target.GetType(), name), out MethodInfo method))
            {
                methods[(target.GetType(), name)] = method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return method;
        }

        internal static object Call(Component target, string name, object value = null)
        {
            MethodInfo method = Method(target, name);
            object[] args = method?.GetParameters().Length > 0 ? new[] { value } : null;
            return method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void Resume(Routine routine)
        {
            routine.frame = frame;
            routines.Remove(routine);
            if (routine.owner && routine.body.MoveNext())
            {
                routine.wait = routine.body.Current;
                routines.Add(routine);
            }
        }

        internal static void NextFrame(Action action) => nextFrame.Add(action);

        /// <summary>One frame of the given unscaled seconds.</summary>
        public static void Step(float seconds = 0.02f)
        {
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            foreach (Action action in nextFrame.ToArray())
            {
                nextFrame.Remove(action);
                action();
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started)) Call(behaviour, "Update");
            foreach (Timer timer in timers.Where(t => t.at <= Time.time).ToArray())
            {
                if (!timers.Contains(timer)) continue;
                if (timer.every < 0) timers.Remove(timer);
                else timer.at += timer.every;
                Call(timer.owner, timer.method);
            }
            foreach (Routine routine in routines.Where(r => r.frame != frame && !(r.wait is WaitForEndOfFrame)).ToArray())
            {
                if ((routine.wait as YieldInstruction)?.Done != false) Resume(routine);
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started)) Call(behaviour, "OnGUI");
            foreach (Routine routine in routines.Where(r => r.wait is WaitForEndOfFrame).ToArray()) Resume(routine);
            if (loading != null && loading.progress < 0.9f) loading.progress += 0.45f;
            else if (loading != null) Load();
        }

        /// <summary>Frames of 0.02 unscaled seconds for the given time.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += 0.02f) Step();
        }

        static void Load()
        {
            AsyncOperation operation = loading;
            loading = null;
            foreach (GameObject g in objects.Where(g => !g.kept).ToArray()) Destroy(g);
            Scenes[operation.level]();
            Application.loadedLevelName = operation.level;
            Time.timeSinceLevelLoad = 0;
            operation.progress = 1;
            foreach (Component survivor in objects.Where(g => g.kept).SelectMany(g => g.components).ToArray())
            {
                Call(survivor, "OnLevelWasLoaded", Scenes.Keys.ToList().IndexOf(operation.level));
            }
        }

        static void Destroy(GameObject target)
        {
            objects.Remove(target);
            target.destroyed = true;
            target.components.ForEach(c => c.destroyed = true);
            timers.RemoveAll(t => !t.owner);
            routines.RemoveAll(r => !r.owner);
        }

        /// <summary>Empties the scene, the prefabs and the clock; the device (PlayerPrefs) keeps its data.</summary>
        public static void Reset()
        {
            objects.ToList().ForEach(Destroy);
            timers.Clear();
            routines.Clear();
            nextFrame.Clear();
            Resources.prefabs.Clear();
            Scenes.Clear();
            Log.Clear();
            loading = null;
            Input.touches = new Touch[0];
            Time.time = Time.timeSinceLevelLoad = 0;
            Time.timeScale = 1;
            global::AndroidAdMobController.instance = new global::AndroidAdMobController();
            global::AndroidInAppPurchaseManager.Reset();
        }
    }
}
