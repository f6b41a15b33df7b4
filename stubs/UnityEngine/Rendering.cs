// Stand-in for the Unity engine (Mesh, Material, Shader, Texture2D, Sprite, Renderers, Camera, Canvas, Animator, Audio): hold values, draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, BGRA32 = 14 }
    public enum FilterMode { Point, Bilinear }

    public sealed class Mesh : Object
    {
        [SerializeField] private Vector3[] m_Vertices = new Vector3[0];
        [SerializeField] private Vector3[] m_Normals = new Vector3[0];
        [SerializeField] private int[] m_Triangles = new int[0];
        [SerializeField] private Color[] m_Colors = new Color[0];
        [SerializeField] private Vector2[] m_Uv = new Vector2[0];
        [SerializeField] private Vector2[] m_Uv2 = new Vector2[0];
        [SerializeField] private Bounds m_Bounds;
        [SerializeField] private bool m_BoundsSet;

        public Mesh() { }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); m_BoundsSet = false; }
        }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])(value ?? new int[0]).Clone(); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])(value ?? new Color[0]).Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public int vertexCount { get { return m_Vertices.Length; } }

        public Bounds bounds
        {
            get { return m_BoundsSet ? m_Bounds : Compute(); }
            set { m_Bounds = value; m_BoundsSet = true; }
        }

        private Bounds Compute()
        {
            if (m_Vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            return b;
        }

        public void RecalculateBounds()
        {
            m_Bounds = Compute();
            m_BoundsSet = true;
        }

        public void Clear() { Clear(true); }

        /// <summary>
        /// keepVertexLayout is ignored in this stub; both overloads empty every array and drop any
        /// set bounds.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Triangles = new int[0];
            m_Colors = new Color[0];
            m_Uv = new Vector2[0];
            m_Uv2 = new Vector2[0];
            m_BoundsSet = false;
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;
        [NonSerialized] private bool ownsInstance;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; ownsInstance = false; } }

        /// <summary>As in Unity: the first read gives this filter its own copy of the shared mesh.</summary>
        public Mesh mesh
        {
            get
            {
                if (!ownsInstance || m_Mesh == null)
                {
                    m_Mesh = m_Mesh != null ? Instantiate(m_Mesh) : new Mesh();
                    ownsInstance = true;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; ownsInstance = true; }
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Any name, known or not, gives a shader in this stub, created once per name and then
            // reused; Unity's Shader.Find returns null for a shader it cannot find.
            if (!shaders.TryGetValue(name, out Shader s) || s == null) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        [SerializeField] private Shader m_Shader;
        [SerializeField] private Dictionary<string, float> floats = new Dictionary<string, float>();
        [SerializeField] private Dictionary<string, Color> colorValues = new Dictionary<string, Color>();
        [SerializeField] private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        [SerializeField] private Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        [SerializeField] private Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        public int renderQueue = 2000;

        private Material() { }

        public Material(Shader shader) { m_Shader = shader; name = shader != null ? shader.name : ""; }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            floats = new Dictionary<string, float>(source.floats);
            colorValues = new Dictionary<string, Color>(source.colorValues);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
            renderQueue = source.renderQueue;
            name = source.name;
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetColor(string name, Color value) { colorValues[name] = value; }
        public Color GetColor(string name) { return colorValues.TryGetValue(name, out Color v) ? v : Color.white; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture v) ? v : null; }
    }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
        [SerializeField] protected int m_Width, m_Height;
    }

    public sealed class Texture2D : Texture
    {
        [SerializeField] private Color[] pixels;
        [SerializeField] private TextureFormat m_Format;
        [SerializeField] private bool m_MipChain;

        private Texture2D() : this(2, 2) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            m_Format = textureFormat;
            m_MipChain = mipChain;
            pixels = Enumerable.Repeat(new Color(1f, 1f, 1f, 1f), width * height).ToArray();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length) throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the size of the texture");
            Array.Copy(colors, pixels, colors.Length);
        }

        /// <summary>
        /// Apply does nothing in this stub, because SetPixels and LoadRawTextureData already write
        /// the stored pixels; in Unity it uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>Reads pixels from raw bytes in the texture's format (ARGB32, RGBA32, BGRA32, RGB24, Alpha8).</summary>
        public void LoadRawTextureData(byte[] data)
        {
            int size = BytesPerPixel(m_Format);
            // The size check covers only the top level even when m_MipChain is true; Unity
            // requires the data to fill the whole mip chain of a texture made with mipmaps.
            if (data == null || data.Length < pixels.Length * size) throw new UnityException("LoadRawTextureData: not enough data provided (will result in overread).");
            for (int i = 0; i < pixels.Length; i++)
            {
                int o = i * size;
                switch (m_Format)
                {
                    case TextureFormat.ARGB32: pixels[i] = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]); break;
                    case TextureFormat.BGRA32: pixels[i] = new Color32(data[o + 2], data[o + 1], data[o], data[o + 3]); break;
                    case TextureFormat.RGB24: pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], 255); break;
                    case TextureFormat.Alpha8: pixels[i] = new Color32(255, 255, 255, data[o]); break;
                    default: pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]); break;
                }
            }
        }

        private static int BytesPerPixel(TextureFormat f)
        {
            return f == TextureFormat.Alpha8 ? 1 : f == TextureFormat.RGB24 ? 3 : 4;
        }
    }

    public sealed class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [NonSerialized] private bool ownsMaterials;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetShared(0, value); }
        }

        /// <summary>As in Unity: the first read gives this renderer its own copies of the shared materials.</summary>
        public Material material
        {
            get
            {
                OwnMaterials();
                if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Standard")) };
                return m_Materials[0];
            }
            set { SetShared(0, value); ownsMaterials = true; }
        }

        private void SetShared(int index, Material value)
        {
            if (m_Materials.Length <= index) Array.Resize(ref m_Materials, index + 1);
            m_Materials[index] = value;
        }

        private void OwnMaterials()
        {
            if (ownsMaterials) return;
            m_Materials = m_Materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
            ownsMaterials = true;
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The first live, enabled camera whose object is tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return Engine.FindComponents(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        /// <summary>Pixels a world unit (a tile) spans on the screen.</summary>
        public float pixelsPerUnit = 32f;

        /// <summary>Top-down view: screen point (x, y) looks straight down on world (x, z) / pixelsPerUnit.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            // The camera's own position, rotation and projection are ignored in this stub: the ray
            // always starts at Physics.RayHeight above (x, y) / pixelsPerUnit and points straight
            // down. For example, the point (64, 32) at 32 pixels per unit gives a ray over world
            // (2, 1). Unity projects the ray through the camera.
            return new Ray(new Vector3(position.x / pixelsPerUnit, Physics.RayHeight, position.y / pixelsPerUnit), Vector3.down);
        }

        /// <summary>The screen point over world point (x, z): the inverse of ScreenPointToRay.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // The world y and the camera's placement are ignored, and z is always 0; in Unity, z
            // is the point's distance from the camera.
            return new Vector3(position.x * pixelsPerUnit, position.z * pixelsPerUnit, 0f);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool ignoreParentGroups;
    }

    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly List<string> triggers = new List<string>();

        /// <summary>The last trigger set (SetTrigger) and not reset.</summary>
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name) { LastTrigger = name; triggers.Add(name); parameters[name] = true; }
    }

    public sealed class AudioClip : Object
    {
        public float length;
        public int frequency = 44100;
        public int channels = 1;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [NonSerialized] private bool playing;
        [NonSerialized] private readonly List<AudioClip> played = new List<AudioClip>();

        public bool isPlaying { get { return playing; } }

        /// <summary>
        /// isPlaying stays true after Play in this stub, because nothing ends playback when the
        /// clip's length has passed; in Unity it turns false when a clip that is not looping
        /// finishes.
        /// </summary>
        public void Play() { playing = clip != null; if (clip != null) played.Add(clip); }
        public void PlayOneShot(AudioClip clip) { if (clip != null) played.Add(clip); }
    }
}
