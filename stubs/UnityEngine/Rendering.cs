// Stand-in for UnityEngine's rendering types (Renderer, MeshRenderer, SpriteRenderer, LineRenderer, Material, Shader, Sprite,
// Texture, Texture2D, ParticleSystem, StaticBatchingUtility, Canvas, CanvasGroup): nothing is drawn, only their state is kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;
        [NonSerialized] private bool _ownsMaterial;   // a copy of the renderer makes its own material again

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        public Material sharedMaterial { get => m_Material; set { m_Material = value; _ownsMaterial = false; } }

        // The first read after a material is assigned gives this renderer its own copy and keeps using it.
        public Material material
        {
            get
            {
                if (!_ownsMaterial && m_Material != null)
                {
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                    _ownsMaterial = true;
                }
                return m_Material;
            }
            set { m_Material = value; _ownsMaterial = false; }
        }

        // Enabled, on an active object, and overlapping the main camera's view. The renderer covers its text's
        // measured size (centred on its position) when its object has TextMesh Pro text, else one unit around it.
        public bool isVisible
        {
            get
            {
                var cam = Camera.main;
                if (!enabled || !gameObject.activeInHierarchy || cam == null) return false;
                Vector3 p = transform.position, scale = transform.lossyScale;
                var tmp = GetComponent<TMPro.TMP_Text>();
                Vector2 size = tmp != null ? tmp.TextSize() : Vector2.one;
                float w = size.x * Mathf.Abs(scale.x), h = size.y * Mathf.Abs(scale.y);
                float left = p.x - w * 0.5f;
                Vector3 a = cam.WorldToScreenPoint(new Vector3(left, p.y - h * 0.5f, p.z));
                Vector3 b = cam.WorldToScreenPoint(new Vector3(left + w, p.y + h * 0.5f, p.z));
                return a.z >= cam.nearClipPlane && a.z <= cam.farClipPlane
                    && Mathf.Max(a.x, b.x) >= 0f && Mathf.Min(a.x, b.x) <= Screen.width
                    && Mathf.Max(a.y, b.y) >= 0f && Mathf.Min(a.y, b.y) <= Screen.height;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class Shader : Object { }

    public class Material : Object
    {
        [SerializeField] private List<string> m_Keywords = new List<string>();
        [field: SerializeField] public Shader shader { get; set; }

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Keywords.AddRange(source.m_Keywords);
        }

        public void EnableKeyword(string keyword) { if (!m_Keywords.Contains(keyword)) m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) => m_Keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => m_Keywords.Contains(keyword);
    }

    // Per-renderer overrides; the scripts only create them.
    public class MaterialPropertyBlock { }

    public class Sprite : Object { }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width, m_Height;
        public int width => m_Width;
        public int height => m_Height;
    }

    public class Texture2D : Texture
    {
        // A PNG of the texture's size; nothing is drawn, so every pixel is transparent black.
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + 4 * width];   // filter byte 0, then RGBA
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var header = new byte[13];
            BigEndian(header, 0, (uint)width);
            BigEndian(header, 4, (uint)height);
            header[8] = 8; header[9] = 6;   // 8 bits per channel, RGBA
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[4];
            BigEndian(b, 0, (uint)data.Length);
            s.Write(b);
            var typed = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            data.CopyTo(typed, 4);
            s.Write(typed);
            BigEndian(b, 0, Crc32(typed));
            s.Write(b);
        }

        private static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte d in data)
            {
                crc ^= d;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private float m_ShapeRadius = 1f;
        [SerializeField] private Burst[] m_Bursts = new Burst[0];
        [NonSerialized] private bool _playing;
        [NonSerialized] private float _playStart;

        [Serializable]
        public struct Burst
        {
            public Burst(float _time, short _count) { }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _s;
            internal MainModule(ParticleSystem s) { _s = s; }
            public float duration { get => _s.m_Duration; set => _s.m_Duration = value; }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem _s;
            internal ShapeModule(ParticleSystem s) { _s = s; }
            public float radius { get => _s.m_ShapeRadius; set => _s.m_ShapeRadius = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _s;
            internal EmissionModule(ParticleSystem s) { _s = s; }
            public int burstCount { get => _s.m_Bursts.Length; set => Array.Resize(ref _s.m_Bursts, value); }
            public void SetBurst(int index, Burst burst) => _s.m_Bursts[index] = burst;
        }

        // Modules are views onto this system: setting a module's property changes the system.
        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public EmissionModule emission => new EmissionModule(this);

        // Playing from Play until its duration has passed in game time (for ever when looping).
        public bool isPlaying => _playing && (m_Loop || Time.time - _playStart < m_Duration);

        // Plays this system and those on its children.
        public void Play()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps._playing = true;
                ps._playStart = Time.time;
            }
        }
    }

    // Nothing is drawn, so there is nothing to batch.
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject staticBatchRoot) { }
    }

    public class Canvas : Behaviour
    {
        [field: SerializeField] public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        [field: SerializeField] public bool blocksRaycasts { get; set; } = true;
    }
}
