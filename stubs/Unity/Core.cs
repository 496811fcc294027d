// Stand-in for the small UnityEngine classes the app calls: Time, Random, Debug, Screen, SystemInfo,
// Application, SceneManager, Resources (blank placeholder sprites), Sprite, Texture2D, Color, vectors,
// Rect, audio, Animator and JsonUtility.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return Engine.now; } }
        public static float deltaTime { get { return Engine.delta; } }
        public static float timeScale { get { return Engine.scale; } set { Engine.scale = value; } }
    }

    public static class Random
    {
        internal static System.Random state = new System.Random();
        public static int Range(int min, int max) { return max <= min ? min : state.Next(min, max); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine("log: " + message); }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed numbers in this stub; in Unity, Screen.width and Screen.height are
        /// read-only and give the device's real resolution.
        /// </summary>
        public static int width = 1125, height = 2436;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1, SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "stand-in phone"; } }
        public static string operatingSystem { get { return "Android (stand-in)"; } }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public static class Application
    {
        /// <summary>
        /// This is always Android in this stub, whereas Unity reports the platform it is running
        /// on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string identifier { get { return "com.dalretro.fitness"; } }
        public static string persistentDataPath { get { Directory.CreateDirectory(Engine.datapath); return Path.GetFullPath(Engine.datapath); } }
        public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
        public static void LoadLevel(string name) { Engine.pending = name; }
        public static void Quit() { Console.WriteLine("quit"); Engine.quit = true; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Types other than Sprite give null here. Any Sprite path gives a new blank sprite,
            // even when no asset exists, whereas Unity returns null for a missing asset.
            if (typeof(T) != typeof(Sprite)) return null;
            return (T)(Object)new Sprite { name = path, texture = new Texture2D(256, 256) { name = path } };
        }
        public static void UnloadUnusedAssets() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// The rect and pivot are ignored here; Unity cuts the sprite from that area of the
        /// texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture.name, texture = texture }; }
    }

    public class Texture2D : Object
    {
        public int width, height;
        byte[] png = new byte[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // reads the size from a PNG header; anything else is refused
        public bool LoadImage(byte[] data)
        {
            byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            // Only PNG is accepted and no pixels are decoded; Unity's LoadImage also takes JPG.
            if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(sig)) return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            png = data;
            return true;
        }
        public byte[] EncodeToPNG() { return png; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }
        public static Color red { get { return new Color(1f, 0f, 0f); } }
        public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
        public static bool operator !=(Color x, Color y) { return !(x == y); }
        public override bool Equals(object o) { return o is Color c && this == c; }
        public override int GetHashCode() { return (r, g, b, a).GetHashCode(); }
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts 180 seconds here; in Unity, length is the clip's real duration.
        /// </summary>
        public float length = 180f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        bool playing;
        float started;

        public bool isPlaying { get { return playing && clip != null && Engine.now - started < clip.length; } }
        public void Play()
        {
            playing = true;
            started = Engine.now;
            if (!mute) Console.WriteLine("sound: " + (clip == null ? name : clip.name));
        }
        public void Pause() { playing = false; }
    }

    public class Animator : Behaviour
    {
        public string trigger;
        public void SetTrigger(string name) { trigger = name; }
    }

    // fills the public fields of T from a JSON object; strings take numbers and booleans as written
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            object result = Activator.CreateInstance<T>();
            using (var doc = JsonDocument.Parse(json))
                foreach (var p in doc.RootElement.EnumerateObject())
                {
                    var f = typeof(T).GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (f == null) continue;
                    var v = p.Value;
                    if (f.FieldType == typeof(string)) f.SetValue(result, v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText());
                    else f.SetValue(result, JsonSerializer.Deserialize(v.GetRawText(), f.FieldType));
                }
            return (T)result;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) { Engine.pending = name; }
    }
}
