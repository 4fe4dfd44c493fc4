// Stand-in for Unity's rendering and audio holders (Material, Texture, Mesh, Renderer, TextMesh, AudioSource, ...): they hold values and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's material, texture, mesh, renderer, text and audio classes as holders of
    /// values that draw and play nothing. Materials keep their properties in a dictionary, and
    /// meshes and textures keep arrays. MeshFilter and Renderer copy the shared mesh or materials
    /// the first time mesh or material(s) is read. AudioSource reports playing until the clip's
    /// length has passed in real time.
    /// </summary>
    public class Material : Object
    {
        private Dictionary<string, object> m_Props = new Dictionary<string, object>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            m_Props = new Dictionary<string, object>(source.m_Props);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return Get<Texture>("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return Get<Vector2>("_MainTex_Offset"); } set { m_Props["_MainTex_Offset"] = value; } }
        public Vector2 mainTextureScale { get { return m_Props.ContainsKey("_MainTex_Scale") ? Get<Vector2>("_MainTex_Scale") : new Vector2(1, 1); } set { m_Props["_MainTex_Scale"] = value; } }

        // The placeholder shader has a colour and a main texture; anything set on it is a property too.
        public bool HasProperty(string propertyName)
        {
            return propertyName == "_Color" || propertyName == "_MainTex" || m_Props.ContainsKey(propertyName);
        }

        public Color GetColor(string propertyName)
        {
            return m_Props.ContainsKey(propertyName) ? Get<Color>(propertyName) : Color.white;
        }

        public void SetColor(string propertyName, Color color) { m_Props[propertyName] = color; }
        public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get<float>(propertyName); }
        public void SetTexture(string propertyName, Texture texture) { m_Props[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName); }

        private T Get<T>(string key)
        {
            object v;
            return m_Props.TryGetValue(key, out v) && v is T ? (T)v : default(T);
        }

        internal override Object CloneAsset()
        {
            return new Material(this);
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color32[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            m_Pixels = new Color32[width * height];
        }

        public Color32[] GetPixels32() { return (Color32[])m_Pixels.Clone(); }
        public void SetPixels32(Color32[] colors) { m_Pixels = (Color32[])colors.Clone(); }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        private bool m_Created;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public bool Create() { m_Created = true; return true; }
        public bool IsCreated() { return m_Created; }
        public void Release() { m_Created = false; }
    }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
        public float weight0, weight1, weight2, weight3;
    }

    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];

        public Vector2[] uv = new Vector2[0];
        public Vector2[] uv2 = new Vector2[0];
        public Color[] colors = new Color[0];
        public Vector3[] normals = new Vector3[0];
        public int[] triangles = new int[0];
        public BoneWeight[] boneWeights = new BoneWeight[0];
        public Bounds bounds;

        // Setting the vertices recalculates the bounds, as Unity does.
        public Vector3[] vertices
        {
            get { return m_Vertices; }
            set { m_Vertices = value ?? new Vector3[0]; RecalculateBounds(); }
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            uv = new Vector2[0];
            uv2 = new Vector2[0];
            colors = new Color[0];
            normals = new Vector3[0];
            triangles = new int[0];
            boneWeights = new BoneWeight[0];
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
                Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }

        internal override Object CloneAsset()
        {
            Mesh m = new Mesh();
            m.CopyFrom(this);
            return m;
        }

        internal void CopyFrom(Mesh src)
        {
            m_Vertices = (Vector3[])src.m_Vertices.Clone();
            uv = (Vector2[])src.uv.Clone();
            uv2 = (Vector2[])src.uv2.Clone();
            colors = (Color[])src.colors.Clone();
            normals = (Vector3[])src.normals.Clone();
            triangles = (int[])src.triangles.Clone();
            boneWeights = (BoneWeight[])src.boneWeights.Clone();
            bounds = src.bounds;
            name = src.name;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        private Mesh m_Own;

        // The first read makes this filter's own copy of the shared mesh, as Unity does.
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null || (m_Own != null && sharedMesh == m_Own)) return sharedMesh;
                Mesh copy = new Mesh();
                copy.CopyFrom(sharedMesh);
                copy.name = sharedMesh.name + " Instance";
                m_Own = sharedMesh = copy;
                return copy;
            }
            set { sharedMesh = m_Own = value; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material[] m_Materials = new Material[0];
        private bool m_Instanced;

        public bool enabled = true;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetFirst(value); m_Instanced = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); m_Instanced = false; }
        }

        // Reading material(s) gives this renderer its own copies of the shared materials, as Unity does.
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { SetFirst(value); }
        }

        public Material[] materials
        {
            get { Instance(); return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); m_Instanced = true; }
        }

        public Bounds bounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                if (mf == null || mf.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
                return transform.TransformBounds(mf.sharedMesh.bounds);
            }
        }

        private void SetFirst(Material m)
        {
            if (m_Materials.Length == 0) m_Materials = new Material[1];
            m_Materials[0] = m;
        }

        private void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
            {
                if (m_Materials[i] == null) continue;
                Material copy = new Material(m_Materials[i]);
                copy.name = m_Materials[i].name + " (Instance)";
                m_Materials[i] = copy;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
        public float characterSize = 1f;
    }

    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Text = text;
        }

        public string text { get { return m_Text; } }
    }

    public class Projector : Behaviour
    {
        public Material material;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        private bool m_Playing;
        private float m_End;

        // A clip that does not loop stops after its length, in real time
        public bool isPlaying { get { return m_Playing && (loop || Time.realtimeSinceStartup < m_End); } }

        public void Play()
        {
            m_Playing = true;
            m_End = Time.realtimeSinceStartup + (clip != null ? clip.length : 0f);
        }
        public void Stop() { m_Playing = false; }

        /// <summary>
        /// The body is empty in this stub, so nothing plays and no object is made. Unity creates a
        /// temporary game object with an AudioSource that plays the clip and is then destroyed.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }
}
