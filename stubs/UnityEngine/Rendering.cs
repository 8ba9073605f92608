// Stand-in for the Unity engine's cameras, renderers, textures, animation and audio (plain, no rendering/physics): data holders with plain maths.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        private float? _aspect;
        private Rect? _pixelRect;
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 1f);
        public RenderTexture targetTexture { get; set; }
        public float aspect { get => _aspect ?? pixelRect.width / pixelRect.height; set => _aspect = value; }
        public Rect pixelRect { get => _pixelRect ?? new Rect(0, 0, targetTexture?.width ?? Screen.width, targetTexture?.height ?? Screen.height); set => _pixelRect = value; }
        /// <summary>
        /// Falls back to any enabled camera when none is tagged MainCamera; Unity's Camera.main
        /// gives null in that case.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.CompareTag("MainCamera") ? 0 : 1).FirstOrDefault();
        public static Camera current { get; private set; }

        private Vector2 HalfExtent(float depth) => orthographic
            ? new Vector2(orthographicSize * aspect, orthographicSize)
            : new Vector2(depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * aspect, depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad));

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3((p.x - pixelRect.x) / pixelRect.width, (p.y - pixelRect.y) / pixelRect.height, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 p) => new Vector3(pixelRect.x + p.x * pixelRect.width, pixelRect.y + p.y * pixelRect.height, p.z);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var v = ScreenToViewportPoint(p);
            var half = HalfExtent(p.z);
            return transform.position + transform.rotation * new Vector3((v.x * 2f - 1f) * half.x, (v.y * 2f - 1f) * half.y, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            var half = HalfExtent(local.z);
            return ViewportToScreenPoint(new Vector3((local.x / half.x + 1f) / 2f, (local.y / half.y + 1f) / 2f, local.z));
        }

        public Ray ScreenPointToRay(Vector3 p) => orthographic
            ? new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward)
            : new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1f)) - transform.position);

        /// <summary>
        /// Draws nothing: it only sets the target texture to one color and sends OnPostRender,
        /// while Unity renders the scene.
        /// </summary>
        public void Render()
        {
            targetTexture?.Fill(backgroundColor);
            current = this;
            try { EngineLoop.SendToObject(gameObject, "OnPostRender"); }
            finally { current = null; }
        }
    }

    public partial class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public partial class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public partial class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public partial class RenderTexture : Texture
    {
        internal Color _content = Color.clear;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
        internal void Fill(Color color) => _content = color;
        /// <summary>
        /// Empty here; Unity frees the texture's GPU memory.
        /// </summary>
        public void Release() { }
    }

    public partial class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height) { Resize(width, height); }
        /// <summary>
        /// Format and mipChain are ignored; pixels are always stored as Color values.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        private void Resize(int w, int h)
        {
            width = w;
            height = h;
            _pixels = Enumerable.Repeat(Color.clear, w * h).ToArray();
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped, whereas Unity clamps or repeats them by the
        /// texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => _pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = color; }
        public Color[] GetPixels() => (Color[])_pixels.Clone();

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height) throw new ArgumentException("Texture2D.GetPixels: the block is outside the texture");
            var result = new Color[blockWidth * blockHeight];
            for (var j = 0; j < blockHeight; j++) Array.Copy(_pixels, (y + j) * width + x, result, j * blockWidth, blockWidth);
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != _pixels.Length) throw new ArgumentException("Texture2D.SetPixels: wrong number of pixels");
            _pixels = (Color[])colors.Clone();
        }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            // Fills the block with one color rather than copying the rendered pixels as Unity
            // does.
            var color = RenderTexture.active?._content ?? Camera.current?.backgroundColor ?? Color.black;
            for (var y = 0; y < (int)source.height; y++)
                for (var x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, color);
        }

        /// <summary>
        /// Empty; pixel edits are visible at once here, while Unity needs Apply to upload them to
        /// the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (var y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (var x = 0; x < width; x++)
                {
                    var c = _pixels[y * width + x];
                    foreach (var v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Mathf.RoundToInt(Mathf.Clamp01(v) * 255f));
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            WriteChunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // Reads the PNGs EncodeToPNG writes (8-bit RGBA, no filter).
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            try
            {
                var idat = new MemoryStream();
                for (var pos = 8; pos < data.Length; pos += ReadInt(data, pos) + 12)
                {
                    var type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                    if (type == "IHDR") Resize(ReadInt(data, pos + 8), ReadInt(data, pos + 12));
                    if (type == "IDAT") idat.Write(data, pos + 8, ReadInt(data, pos));
                }
                var raw = new MemoryStream();
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
                var b = raw.ToArray();
                for (var row = 0; row < height; row++)
                    for (var x = 0; x < width; x++)
                    {
                        var i = row * (width * 4 + 1) + 1 + x * 4;
                        _pixels[(height - 1 - row) * width + x] = new Color(b[i] / 255f, b[i + 1] / 255f, b[i + 2] / 255f, b[i + 3] / 255f);
                    }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static int ReadInt(byte[] d, int i) => (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
        private static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        private static void WriteChunk(Stream s, string type, byte[] body)
        {
            var typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(body).ToArray();
            var crc = 0xFFFFFFFFu;
            foreach (var b in typed)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian(body.Length));
            s.Write(typed);
            s.Write(BigEndian((int)~crc));
        }
    }

    public partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public partial struct AnimatorStateInfo
    {
        internal string _name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string name) => _name == name;
    }

    public partial class Animator : Behaviour
    {
        private string _state = "";
        private float _stateStart;
        public readonly Dictionary<string, string> TriggerStates = new Dictionary<string, string>();
        public readonly List<string> Triggers = new List<string>();
        public readonly Dictionary<string, object> Parameters = new Dictionary<string, object>();
        public float StateLength { get; set; } = 1f;

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
            // A trigger changes state only when the test maps it in TriggerStates; in Unity the
            // animator controller decides transitions itself.
            if (TriggerStates.TryGetValue(name, out var state)) Play(state);
        }

        public void ResetTrigger(string name) => Triggers.Remove(name);
        public void SetBool(string name, bool value) => Parameters[name] = value;
        public bool GetBool(string name) => Parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => Parameters[name] = value;
        public void SetFloat(string name, float value) => Parameters[name] = value;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            _state = stateName;
            // The layer is ignored and all states share StateLength.
            _stateStart = Time.time - normalizedTime * StateLength;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { _name = _state, length = StateLength, normalizedTime = (Time.time - _stateStart) / StateLength };
    }

    public partial class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public partial class AudioSource : Behaviour
    {
        private float? _startTime;
        public readonly List<AudioClip> PlayedOneShots = new List<AudioClip>();
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time => _startTime.HasValue ? Time.time - _startTime.Value : 0f;
        public bool isPlaying => _startTime.HasValue && clip != null && (loop || time < clip.length);
        public void Play() => _startTime = Time.time;
        public void Stop() => _startTime = null;
        /// <summary>
        /// Pause acts as Stop, so the next Play starts at zero, unlike Unity, which resumes from
        /// where it paused.
        /// </summary>
        public void Pause() => _startTime = null;
        /// <summary>
        /// Only records the clip; nothing plays.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => PlayedOneShots.Add(clip);
    }
}
