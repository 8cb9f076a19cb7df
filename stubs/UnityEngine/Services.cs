// Stand-in for the Unity engine's services (UnityEngine): time, input, screen, application, social, resources, web requests and waits.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f, deltaTime, time, fixedTime, timeSinceLevelLoad;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        /// <summary>True for the one frame after the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key) { return Engine.keyDown == key; }
    }

    public enum ScreenOrientation { Portrait, Landscape }

    public static class Screen
    {
        public static ScreenOrientation orientation;
        public static int height = 1080;
    }

    public static class Application
    {
        public static void OpenURL(string url)
        {
            Debug.Log("Open URL: " + url);
            Engine.OpenedUrl = url;
        }

        public static void Quit() { Engine.Quitting = true; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values stay in this dictionary for the life of the process and only ints are kept,
        /// unlike Unity, which saves them to disk between runs.
        /// </summary>
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
    }

    /// <summary>A local stand-in user whose sign-in succeeds; reported achievements are recorded.</summary>
    public static class Social
    {
        public static readonly LocalUser localUser = new LocalUser();
        static readonly List<string> achievements = new List<string>();

        internal static void Reset()
        {
            localUser.authenticated = false;
            achievements.Clear();
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievements.Add(achievementID);
            callback(true);
        }

        public static void ShowAchievementsUI() { Debug.Log("Achievements: " + string.Join(", ", achievements)); }
    }

    public class LocalUser
    {
        public bool authenticated;

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // A path that is not in Engine.resources throws KeyNotFoundException here, unlike
            // Unity, which returns null.
            var prefab = Engine.resources[path];
            return prefab as T ?? prefab.GetComponent<T>();
        }
    }

    /// <summary>A real HTTP GET that honours the standard proxy settings; error is null on a 2xx answer.</summary>
    public class WWW : IDisposable
    {
        readonly Task<string> request;

        public WWW(string url) { request = Get(url); }

        static async Task<string> Get(string url)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                using (var response = await client.GetAsync(url))
                {
                    return response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        public bool isDone { get { return request.IsCompleted; } }
        public string error { get { return isDone ? request.Result : null; } }

        /// <summary>Nothing is held here: each request frees its client when it ends.</summary>
        public void Dispose() { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); } }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }

        internal override Component Clone()
        {
            var copy = (Animator)base.Clone();
            copy.bools = new Dictionary<string, bool>(bools);
            return copy;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>A box from position, size and lossy scale; rotation is ignored.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position, sa = transform.lossyScale, sb = other.transform.lossyScale;
            return Math.Abs(a.x - b.x) * 2f < Math.Abs(size.x * sa.x) + Math.Abs(other.size.x * sb.x)
                && Math.Abs(a.y - b.y) * 2f < Math.Abs(size.y * sa.y) + Math.Abs(other.size.y * sb.y);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    /// <summary>A load takes effect at the end of the frame.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.scene }; }
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }
        /// <summary>
        /// This returns nothing, unlike Unity, which returns an AsyncOperation to track the load.
        /// </summary>
        public static void LoadSceneAsync(int sceneBuildIndex) { LoadScene(sceneBuildIndex); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        event UnityAction listeners;
        public void AddListener(UnityAction call) { listeners += call; }
        public void Invoke() { listeners?.Invoke(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
