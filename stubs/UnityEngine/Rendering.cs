// Stand-in for the Unity engine (Mesh, Material, Shader, Texture2D, Sprite, Renderers, Camera, Canvas, Animator, Audio): hold values, draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, BGRA32 = 14, RFloat = 18 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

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

        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])(value ?? new int[0]).Clone(); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = (Color[])(value ?? new Color[0]).Clone(); } }
        public Color32[] colors32 { get { return m_Colors.Select(c => (Color32)c).ToArray(); } set { m_Colors = (value ?? new Color32[0]).Select(c => (Color)c).ToArray(); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public Vector2[] uv2 { get { return (Vector2[])m_Uv2.Clone(); } set { m_Uv2 = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public int vertexCount { get { return m_Vertices.Length; } }
        public int subMeshCount { get; set; } = 1;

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

        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        public void SetTriangles(int[] tris, int submesh) { triangles = tris; }
        public void SetTriangles(List<int> tris, int submesh) { triangles = tris.ToArray(); }
        public void SetColors(List<Color> inColors) { colors = inColors.ToArray(); }
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else uv2 = uvs.ToArray(); }
        public int[] GetTriangles(int submesh) { return triangles; }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }

        public void RecalculateBounds()
        {
            m_Bounds = Compute();
            m_BoundsSet = true;
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
                Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        public void RecalculateTangents() { }

        public void Clear() { Clear(true); }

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
            if (!shaders.TryGetValue(name, out Shader s) || s == null) shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name) { return name.GetHashCode(); }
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
        public bool enableInstancing;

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
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetInt(string name, int value) { floats[name] = value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetColor(string name, Color value) { colorValues[name] = value; }
        public Color GetColor(string name) { return colorValues.TryGetValue(name, out Color v) ? v : Color.white; }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture v) ? v : null; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
        public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
        public Vector2 GetTextureScale(string name) { return scales.TryGetValue(name, out Vector2 v) ? v : Vector2.one; }
        public bool HasProperty(string name) { return floats.ContainsKey(name) || colorValues.ContainsKey(name) || textures.ContainsKey(name); }
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }
        public void CopyPropertiesFromMaterial(Material mat) { Material c = new Material(mat); floats = c.floats; colorValues = c.colorValues; textures = c.textures; }
    }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
        public int anisoLevel = 1;
        [SerializeField] protected int m_Width, m_Height;

        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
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

        public TextureFormat format { get { return m_Format; } }
        public int mipmapCount { get { return m_MipChain ? 1 + (int)Math.Log(Math.Max(1, Math.Max(m_Width, m_Height)), 2) : 1; } }
        public static Texture2D whiteTexture { get { return new Texture2D(4, 4); } }

        private int Index(int x, int y)
        {
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return y * m_Width + x;
        }

        public void SetPixel(int x, int y, Color color) { if (pixels.Length > 0) pixels[Index(x, y)] = color; }
        public Color GetPixel(int x, int y) { return pixels.Length > 0 ? pixels[Index(x, y)] : Color.clear; }

        public Color GetPixelBilinear(float u, float v)
        {
            return GetPixel(Mathf.FloorToInt(Mathf.Repeat(u, 1f) * m_Width), Mathf.FloorToInt(Mathf.Repeat(v, 1f) * m_Height));
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length) throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the size of the texture");
            Array.Copy(colors, pixels, colors.Length);
        }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }

        public void SetPixels32(Color32[] colors) { SetPixels(colors.Select(c => (Color)c).ToArray()); }
        public Color32[] GetPixels32() { return pixels.Select(c => (Color32)c).ToArray(); }

        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            pixels = new Color[width * height];
            return true;
        }

        /// <summary>Reads pixels from raw bytes in the texture's format (ARGB32, RGBA32, BGRA32, RGB24, Alpha8).</summary>
        public void LoadRawTextureData(byte[] data)
        {
            int size = BytesPerPixel(m_Format);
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

        public byte[] GetRawTextureData()
        {
            int size = BytesPerPixel(m_Format);
            var data = new byte[pixels.Length * size];
            for (int i = 0; i < pixels.Length; i++)
            {
                Color32 c = pixels[i];
                int o = i * size;
                switch (m_Format)
                {
                    case TextureFormat.ARGB32: data[o] = c.a; data[o + 1] = c.r; data[o + 2] = c.g; data[o + 3] = c.b; break;
                    case TextureFormat.BGRA32: data[o] = c.b; data[o + 1] = c.g; data[o + 2] = c.r; data[o + 3] = c.a; break;
                    case TextureFormat.RGB24: data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; break;
                    case TextureFormat.Alpha8: data[o] = c.a; break;
                    default: data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; data[o + 3] = c.a; break;
                }
            }
            return data;
        }

        private static int BytesPerPixel(TextureFormat f)
        {
            return f == TextureFormat.Alpha8 ? 1 : f == TextureFormat.RGB24 ? 3 : 4;
        }

        /// <summary>Not a real PNG: the pixels as raw RGBA bytes.</summary>
        public byte[] EncodeToPNG()
        {
            return pixels.SelectMany(p => { Color32 c = p; return new[] { c.r, c.g, c.b, c.a }; }).ToArray();
        }

        /// <summary>Reads what EncodeToPNG wrote (raw RGBA of this texture's size).</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length != pixels.Length * 4) return false;
            for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] private Texture2D m_Texture;
        [SerializeField] private Rect m_Rect;
        [SerializeField] private Vector2 m_Pivot;
        [SerializeField] private float m_PixelsPerUnit = 100f;

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public Rect textureRect { get { return m_Rect; } }
        public Vector2 pivot { get { return m_Pivot; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot, m_PixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[0];
        [NonSerialized] private bool ownsMaterials;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool receiveShadows = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetShared(0, value); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])(value ?? new Material[0]).Clone(); ownsMaterials = false; }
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

        public Material[] materials
        {
            get { OwnMaterials(); return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])(value ?? new Material[0]).Clone(); ownsMaterials = true; }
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

        public Bounds bounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                return mf != null && mf.sharedMesh != null ? Physics.WorldBounds(mf.sharedMesh.bounds, transform) : new Bounds(transform.position, Vector3.zero);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public Color backgroundColor = Color.black;
        public int cullingMask = -1;
        public float depth;

        /// <summary>The first live, enabled camera whose object is tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return Engine.FindComponents(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        public static Camera[] allCameras { get { return Engine.FindComponents(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).ToArray(); } }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>Top-down view: screen point (x, y) looks straight down on world (x, z).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, Physics.RayHeight, position.y), Vector3.down);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return new Vector3(position.x, position.z, Physics.RayHeight - position.y); }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return new Vector3(position.x, Physics.RayHeight - position.z, position.y); }
        public Vector3 WorldToViewportPoint(Vector3 position) { Vector3 s = WorldToScreenPoint(position); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public int sortingOrder;
        public float scaleFactor = 1f;
        public bool overrideSorting;
        public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }
        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }

    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly List<string> triggers = new List<string>();
        public float speed = 1f;
        public RuntimeAnimatorController runtimeAnimatorController;

        /// <summary>The last trigger set (SetTrigger) and not reset.</summary>
        public string LastTrigger { get; private set; }
        public IList<string> Triggers { get { return triggers.AsReadOnly(); } }
        public string LastPlayed { get; private set; }

        public void SetTrigger(string name) { LastTrigger = name; triggers.Add(name); parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); if (LastTrigger == name) LastTrigger = null; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public void Play(string stateName) { LastPlayed = stateName; }
        public void Play(string stateName, int layer) { LastPlayed = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { LastPlayed = stateName; }
        public void Rebind() { parameters.Clear(); }
    }

    public class RuntimeAnimatorController : Object { }

    public sealed class AudioClip : Object
    {
        public float length;
        public int frequency = 44100;
        public int channels = 1;
        public int samples { get { return (int)(length * frequency); } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;
        [NonSerialized] private bool playing;
        [NonSerialized] private readonly List<AudioClip> played = new List<AudioClip>();

        public bool isPlaying { get { return playing; } }

        /// <summary>Every clip started (Play or PlayOneShot), for the host to inspect.</summary>
        public IList<AudioClip> PlayedClips { get { return played.AsReadOnly(); } }

        public void Play() { playing = clip != null; if (clip != null) played.Add(clip); }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip clip) { if (clip != null) played.Add(clip); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { PlayOneShot(clip); }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void UnPause() { playing = clip != null; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}
