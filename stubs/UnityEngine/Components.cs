// Stand-in for the Unity engine's components and services that the game calls: colliders and
// Physics, Camera, ParticleSystem, audio, renderers and textures, Debug, Time, Input, PlayerPrefs,
// Resources and Handheld. What plays and vibrates is logged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A sphere of the given radius at the object's position.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public float radius = 0.5f;

        internal virtual bool Hit(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit { collider = this };
            Vector3 oc = transform.position - ray.origin;
            float along = Vector3.Dot(oc, ray.direction);
            float d2 = Vector3.Dot(oc, oc) - along * along;
            if (d2 > radius * radius) return false;
            float t = along - (float)Math.Sqrt(radius * radius - d2);
            if (t < 0) t = along + (float)Math.Sqrt(radius * radius - d2);
            hit.distance = t;
            return t >= 0;
        }
    }

    /// <summary>A flat quad of its object's scale, facing -z in its own space, as Unity's Quad mesh.</summary>
    public class MeshCollider : Collider
    {
        internal override bool Hit(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit { collider = this };
            Vector3 n = transform.forward;
            float den = Vector3.Dot(ray.direction, n);
            if (Math.Abs(den) < 1e-6f) return false;
            float t = Vector3.Dot(transform.position - ray.origin, n) / den;
            Vector3 p = ray.origin + ray.direction * t;
            Vector3 local = Vector3.Unscale(Quaternion.Inverse(transform.rotation) * (p - transform.position), transform.lossyScale);
            hit.distance = t;
            hit.textureCoord = new Vector2(local.x + 0.5f, local.y + 0.5f);
            return t >= 0 && Math.Abs(local.x) <= 0.5f && Math.Abs(local.y) <= 0.5f;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            return Engine.Raycast(ray, out hit);
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera" && c.enabled); }
        }

        /// <summary>A ray through a point of the 1080 × 1920 screen.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float h = (float)Math.Tan(fieldOfView * Math.PI / 360);
            Vector3 dir = new Vector3((pos.x / 1080 - 0.5f) * 2 * h * 1080 / 1920, (pos.y / 1920 - 0.5f) * 2 * h, 1);
            return new Ray(transform.position, transform.rotation * dir);
        }
    }

    public struct MinMaxCurve
    {
        public float constant;

        public static implicit operator MinMaxCurve(float constant)
        {
            return new MinMaxCurve { constant = constant };
        }
    }

    public class ParticleSystem : Component
    {
        public bool playOnAwake;
        internal bool playing;
        internal MinMaxCurve speed = 5;

        public struct MainModule
        {
            internal ParticleSystem system;

            public MinMaxCurve startSpeed
            {
                get { return system.speed; }
                set { system.speed = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule { system = this }; }
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        public bool isStopped
        {
            get { return !playing; }
        }

        public bool isEmitting
        {
            get { return playing && gameObject.activeInHierarchy; }
        }

        public void Play()
        {
            if (playing) return;
            playing = true;
            Engine.Print("[particle] " + name + " plays");
        }

        public void Stop()
        {
            if (!playing) return;
            playing = false;
            Engine.Print("[particle] " + name + " stops");
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        void Say(string what)
        {
            if (isActiveAndEnabled) Engine.Print("[sound] " + name + " " + what);
        }

        public void Play()
        {
            Say("plays " + clip?.name);
        }

        public void Stop()
        {
            Say("stops");
        }

        public void Pause()
        {
            Say("pauses");
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Say("plays once " + oneShot?.name);
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public enum TextureFormat
    {
        RGBA32
    }

    public class Texture : Object
    {
        internal Color[] pixels;

        public int width { get; protected set; }

        public int height { get; protected set; }

        internal Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : base(width, height)
        {
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, pixels, pixels.Length);
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }

        public void Apply()
        {
        }

        /// <summary>Copies from RenderTexture.active.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Texture2D from = new Texture2D(RenderTexture.active.width, RenderTexture.active.height, TextureFormat.RGBA32, false);
            from.pixels = RenderTexture.active.pixels;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    SetPixel(destX + x, destY + y, from.GetPixel((int)source.x + x, (int)source.y + y));
                }
            }
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth) : base(width, height)
        {
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            Array.Copy(source.pixels, dest.pixels, Math.Min(source.pixels.Length, dest.pixels.Length));
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Engine.Print("[vibrate]");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print(message is Object o && !o ? "null" : message?.ToString() ?? "Null");
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return 0.02f; }
        }
    }

    public enum KeyCode
    {
        Escape,
        Q,
        R,
        W
    }

    /// <summary>Set by the host frame by frame: the mouse and the keys held, by lower-case name.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static readonly HashSet<string> keysHeld = new HashSet<string>();
        static bool mouseBefore;
        static readonly HashSet<string> keysBefore = new HashSet<string>();

        internal static void EndFrame()
        {
            mouseBefore = mouseHeld;
            keysBefore.Clear();
            keysBefore.UnionWith(keysHeld);
        }

        internal static void Clear()
        {
            mouseHeld = false;
            keysHeld.Clear();
            EndFrame();
        }

        public static bool GetMouseButtonDown(int button)
        {
            return mouseHeld && !mouseBefore;
        }

        public static bool GetMouseButton(int button)
        {
            return mouseHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return !mouseHeld && mouseBefore;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            string name = key.ToString().ToLowerInvariant();
            return keysHeld.Contains(name) && !keysBefore.Contains(name);
        }

        public static bool GetKey(string name)
        {
            return keysHeld.Contains(name);
        }

        public static bool GetKeyUp(string name)
        {
            return !keysHeld.Contains(name) && keysBefore.Contains(name);
        }
    }

    /// <summary>Kept in one plain file, "key=value" a line, when the host names one.</summary>
    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, int> values = new SortedDictionary<string, int>();
        static string file;

        public static IEnumerable<KeyValuePair<string, int>> All
        {
            get { return values; }
        }

        public static void Use(string path)
        {
            file = path;
            values.Clear();
            if (path == null || !File.Exists(path)) return;
            foreach (string[] kv in File.ReadAllLines(path).Select(l => l.Split('=')).Where(kv => kv.Length == 2))
            {
                values[kv[0]] = int.Parse(kv[1]);
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            if (file != null) File.WriteAllLines(file, values.Select(kv => kv.Key + "=" + kv.Value));
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Engine.resources.TryGetValue(path, out Object o) ? o as T : null;
        }
    }
}
