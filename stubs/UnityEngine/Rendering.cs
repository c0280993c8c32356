// Stand-in for the Unity engine's camera, renderers, art and audio. Nothing is drawn or heard:
// the camera does real perspective maths, and the art and sound objects are blank placeholders that
// keep what the game sets (audio sources keep their play state and position in the clip).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public float aspect => (float)Screen.width / Screen.height;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public Shader replacementShader { get; private set; }

        public static Camera main =>
            (Camera)Engine.Find(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).CompareTag("MainCamera"));

        public void Render() { }
        public void SetReplacementShader(Shader shader, string replacementTag) => replacementShader = shader;
        public void ResetReplacementShader() => replacementShader = null;

        float TanHalf => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        /// <summary>x and y in 0..1 across the view, z the depth in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            if (Math.Abs(c.z) < 1e-6f) c.z = 1e-6f;
            float x = c.x / (c.z * TanHalf * aspect), y = c.y / (c.z * TanHalf);
            return new Vector3((x + 1) * 0.5f, (y + 1) * 0.5f, c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            float x = (s.x / Screen.width * 2 - 1) * TanHalf * aspect, y = (s.y / Screen.height * 2 - 1) * TanHalf;
            // The ray starts at the camera's position, unlike Unity, where ScreenPointToRay starts
            // it on the near clip plane.
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    public class Renderer : Component
    {
        Material _material;
        bool instanced;
        public bool enabled { get; set; } = true;

        public Material sharedMaterial { get => _material; set { _material = value; instanced = false; } }

        /// <summary>The first read makes this renderer its own copy, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!instanced && _material != null) _material = new Material(_material);
                instanced = true;
                return _material;
            }
            set { _material = value; instanced = true; }
        }

        /// <summary>Enabled, active and inside the main camera's view.</summary>
        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                if (!enabled || !gameObject.activeInHierarchy || cam == null) return false;
                Vector3 v = cam.WorldToViewportPoint(transform.position);
                return v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time { get; set; } = 5; }
    public class SpriteRenderer : Renderer { public Color color { get; set; } = Color.white; }
    public class Mesh : Object { }
    public class MeshFilter : Component { public Mesh mesh { get; set; } }

    public class Shader : Object
    {
        /// <summary>
        /// Always gives a new shader, unlike Unity, which returns null for a name that matches no
        /// shader.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;

        public Material(Shader shader) { this.shader = shader; name = shader?.name; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            offsets = new Dictionary<string, Vector2>(source.offsets);
            textures = new Dictionary<string, Texture>(source.textures);
            floats = new Dictionary<string, float>(source.floats);
        }

        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetTextureOffset(string property, Vector2 offset) => offsets[property] = offset;
        public Vector2 GetTextureOffset(string property) => offsets.TryGetValue(property, out Vector2 v) ? v : Vector2.zero;
        public void SetTexture(string property, Texture texture) => textures[property] = texture;
        public Texture GetTexture(string property) => textures.TryGetValue(property, out Texture t) ? t : null;
        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out float f) ? f : 0;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>The render texture holds no picture, so what is read is black.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int y = 0; y < (int)source.height && y + destY < height; y++)
                for (int x = 0; x < (int)source.width && x + destX < width; x++)
                    pixels[(y + destY) * width + x + destX] = Color.black;
        }

        public void Apply() { }

        /// <summary>An 8-bit RGBA PNG of the pixels.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    foreach (float f in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Mathf.Clamp(f * 255f + 0.5f, 0, 255));
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new List<byte>();
            header.AddRange(BigEndian(width));
            header.AddRange(BigEndian(height));
            header.AddRange(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            s.Write(BigEndian(data.Length));
            s.Write(body);
            s.Write(BigEndian((int)~crc));
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
    }

    public class ParticleSystem : Component
    {
        public struct Particle { }
        public bool isPlaying { get; private set; }
        public int emitted { get; private set; }
        public void Emit(int count) => emitted += count;
        public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color color) => emitted++;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class GUIText : Behaviour
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 16;
    }

    public class GUITexture : Behaviour
    {
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    }

    public class Canvas : Behaviour { }

    /// <summary>Anchored at the parent's centre, so on the overlay canvas (at the screen's centre)
    /// the world position is the position on the screen in pixels, as in Unity.</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 sizeDelta { get; set; }

        internal Rect ScreenRect => new Rect(position.x - sizeDelta.x / 2, position.y - sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class AudioClip : Object
    {
        public int frequency { get; private set; }
        public int samples { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0;

        /// <summary>A clip of silence.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float oneShotUntil = -1;
        float position;
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1;
        public bool isPlaying => playing || Time.unscaledTime < oneShotUntil;
        public int timeSamples { get => (int)position; set => position = value; }

        public void Play() { if (clip != null) playing = true; }
        public void Pause() => playing = false;
        public void Stop() { playing = false; position = 0; oneShotUntil = -1; }

        public void PlayOneShot(AudioClip c)
        {
            if (c != null) oneShotUntil = Math.Max(oneShotUntil, Time.unscaledTime + c.length);
        }

        /// <summary>Playing sources move on through their clips, in real time and at their pitch.</summary>
        internal static void Advance(float seconds)
        {
            foreach (AudioSource s in Engine.components.OfType<AudioSource>())
            {
                if (!s.playing || s.clip == null || s.clip.samples == 0) continue;
                s.position += s.clip.frequency * seconds * s.pitch;
                if (s.position < s.clip.samples) continue;
                if (s.loop) s.position %= s.clip.samples; else s.Stop();
            }
        }
    }
}
