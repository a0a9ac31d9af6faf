// Stand-in for the Unity engine's rendering, physics, sound and platform classes; not Unity itself.
// Everything here is plain data: nothing is drawn and nothing is heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Sprite : Object
    {
        public Texture texture;
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }
        public void SetTexture(string property, Texture value) => properties[property] = value;
        public Texture GetTexture(string property) => Get<Texture>(property);
        public void SetFloat(string property, float value) => properties[property] = value;
        public float GetFloat(string property) => Get<float>(property);
        public void SetTextureOffset(string property, Vector2 value) => properties[property + "_ST"] = value;
        public Vector2 GetTextureOffset(string property) => Get<Vector2>(property + "_ST");
        private T Get<T>(string property) => properties.TryGetValue(property, out object v) ? (T)v : default;
    }

    public class Renderer : Component
    {
        private bool ownMaterial;
        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;
        public string sortingLayerName = "Default";

        /// <summary>The renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial) sharedMaterial = sharedMaterial is null ? new Material() : new Material(sharedMaterial);
                ownMaterial = true;
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        /// <summary>
        /// Unlike Unity's bounds, this size ignores the object's scale and rotation.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, sprite is null ? Vector3.zero : sprite.bounds.size);
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// An empty body here; Unity's Animator sets the named trigger parameter.
        /// </summary>
        public void SetTrigger(string name) { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
    }

    /// <summary>A box of the given size around its object's position.</summary>
    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Unity's Collider2D has no size field; BoxCollider2D holds one.
        /// </summary>
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        internal bool Overlaps(Collider2D other)
        {
            Vector3 d = (Vector3)((Vector2)transform.position + offset) - ((Vector2)other.transform.position + other.offset);
            return Math.Abs(d.x) < (size.x + other.size.x) / 2 && Math.Abs(d.y) < (size.y + other.size.y) / 2;
        }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) ignored.Add((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
            else ignored.Remove((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
        }

        internal static bool Ignores(int layer1, int layer2) => ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Prints the clip's name, where Unity plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("[sound] " + clip?.name);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>A folder on this machine; tests point it at a temporary one.</summary>
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "tower-hop");
    }

    public static class SystemInfo
    {
        /// <summary>This machine's own identifier, so each machine signs in as its own device.</summary>
        public static string deviceUniqueIdentifier => Environment.MachineName;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/NAME.* beside the program.</summary>
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, path + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = path };
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}
