// Stands in for the Unity engine: renderers, materials, shaders, meshes, textures, sprites, line
// renderers, lights and gradients keep what is set and give it back; nothing is drawn. Meshes
// combine and recalculate for real, Gradient.Evaluate interpolates its keys, and a texture encodes
// to a real PNG.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Unity's ShadowCastingMode also has ShadowsOnly (3), which this stub does not define.
    /// </summary>
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2
    }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material[] m_Materials = new Material[0];
        private ShadowCastingMode m_ShadowCastingMode = ShadowCastingMode.On;
        private int m_SortingOrder;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // The first use gives this renderer its own copy of the shared material, as Unity does, so
        // changing it leaves other renderers alone.
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    return null;
                }
                return OwnMaterial(0);
            }
            set
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                m_Materials[0] = value;
            }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    OwnMaterial(i);
                }
                return (Material[])m_Materials.Clone();
            }
            set { m_Materials = (Material[])value.Clone(); }
        }

        private Material OwnMaterial(int index)
        {
            Material shared = m_Materials[index];
            if (shared != null && shared.m_Owner != this)
            {
                Material instance = new Material(shared);
                instance.name = shared.name + " (Instance)";
                instance.m_Owner = this;
                m_Materials[index] = instance;
            }
            return m_Materials[index];
        }

        public ShadowCastingMode shadowCastingMode
        {
            get { return m_ShadowCastingMode; }
            set { m_ShadowCastingMode = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        // Nothing is drawn, so "visible" means what a camera would draw: the renderer is enabled
        // on an active scene object and its world box reaches into the main camera's view.
        public bool isVisible
        {
            get
            {
                // Only the main camera is checked, and only against the screen size and the plane
                // at the camera's position. Unity counts a renderer seen by any camera, including
                // Scene view cameras in the editor and rendering that is needed only for shadows,
                // and it also culls by the near and far planes.
                Camera camera = Camera.main;
                if (!m_Enabled || camera == null || m_GameObject.IsAsset || !m_GameObject.activeInHierarchy)
                {
                    return false;
                }
                // The mesh's box, or the object's position where there is no mesh.
                Vector3 min = transform.position;
                Vector3 max = min;
                MeshFilter filter = GetComponent<MeshFilter>();
                bool hasMesh = filter != null && filter.sharedMesh != null && filter.sharedMesh.vertexCount > 0;
                if (hasMesh)
                {
                    min = filter.sharedMesh.bounds.min;
                    max = filter.sharedMesh.bounds.max;
                }
                float left = float.MaxValue;
                float right = float.MinValue;
                float bottom = float.MaxValue;
                float top = float.MinValue;
                bool inFront = false;
                bool behind = false;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                    if (hasMesh)
                    {
                        corner = transform.TransformPoint(corner);
                    }
                    Vector3 screen = camera.WorldToScreenPoint(corner);
                    if (screen.z <= 0f)
                    {
                        behind = true;
                        continue;
                    }
                    inFront = true;
                    left = Math.Min(left, screen.x);
                    right = Math.Max(right, screen.x);
                    bottom = Math.Min(bottom, screen.y);
                    top = Math.Max(top, screen.y);
                }
                if (!inFront)
                {
                    return false;
                }
                // A box that reaches behind the camera as well as in front of it counts as seen.
                if (behind)
                {
                    return true;
                }
                return right >= 0f && left <= Screen.width && top >= 0f && bottom <= Screen.height;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class LineRenderer : Renderer
    {
        // A new line renderer has two points, as in Unity.
        private Vector3[] m_Positions = new Vector3[] { Vector3.zero, new Vector3(0f, 0f, 1f) };
        private Gradient m_ColorGradient = new Gradient();

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, value); }
        }

        public Gradient colorGradient
        {
            get { return m_ColorGradient; }
            set { m_ColorGradient = value; }
        }

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        // Takes as many points as positionCount holds; the count is not changed.
        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }
    }

    public sealed class MeshFilter : Component
    {
        private Mesh m_Mesh;

        // The first use gives this filter its own copy of the shared mesh (or a new mesh if it
        // has none), as Unity does; sharedMesh then gives that copy too.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null)
                {
                    m_Mesh = new Mesh();
                    m_Mesh.m_Owner = this;
                }
                else if (m_Mesh.m_Owner != this)
                {
                    Mesh instance = new Mesh();
                    instance.CopyFrom(m_Mesh);
                    instance.name = m_Mesh.name + " Instance";
                    instance.m_Owner = this;
                    m_Mesh = instance;
                }
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }

        /// <summary>
        /// Here sharedMesh can only be read, so a mesh can be assigned only through the mesh
        /// setter. Unity also lets sharedMesh be set.
        /// </summary>
        public Mesh sharedMesh
        {
            get { return m_Mesh; }
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> s_PropertyIDs = new Dictionary<string, int>();
        private static readonly List<string> s_PropertyNames = new List<string>();

        private Shader()
        {
        }

        // There are no shader files: every name finds a shader, the same one each time.
        public static Shader Find(string name)
        {
            Shader shader;
            // Unity gives null for a name that no shader has.
            if (!s_Shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                s_Shaders[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_PropertyIDs.TryGetValue(name, out id))
            {
                id = s_PropertyNames.Count;
                s_PropertyNames.Add(name);
                s_PropertyIDs[name] = id;
            }
            return id;
        }

        internal static string PropertyName(int nameID)
        {
            return s_PropertyNames[nameID];
        }
    }

    public class Material : Object
    {
        // One named shader property and the values set on it.
        private struct Property
        {
            public string m_Name;
            public Color m_Color;
            public float m_Float;
            public Texture m_Texture;
            public Vector2 m_Offset;
            public Vector2 m_Scale;
        }

        private Shader m_Shader;
        private List<Property> m_Properties = new List<Property>();
        private List<string> m_Keywords = new List<string>();
        // The Geometry queue, where opaque shaders draw.
        private int m_RenderQueue = 2000;
        // The renderer that made this material as its own copy (Renderer.material).
        internal Renderer m_Owner;

        private Material()
        {
        }

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            m_Shader = source.m_Shader;
            m_Properties = new List<Property>(source.m_Properties);
            m_Keywords = new List<string>(source.m_Keywords);
            m_RenderQueue = source.m_RenderQueue;
        }

        // The main colour reads white until it is set.
        public Color color
        {
            get
            {
                int index = IndexOf("_Color");
                return index < 0 ? Color.white : m_Properties[index].m_Color;
            }
            set { SetColor("_Color", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return Get("_MainTex").m_Scale; }
            set
            {
                Property property = Get("_MainTex");
                property.m_Scale = value;
                Put(property);
            }
        }

        /// <summary>
        /// Every material here starts at 2000, whatever its shader. Unity reads the queue from the
        /// shader until this is set.
        /// </summary>
        public int renderQueue
        {
            get { return m_RenderQueue; }
            set { m_RenderQueue = value; }
        }

        // Without shader files a material has the properties that were set on it.
        public bool HasProperty(string propertyName)
        {
            return IndexOf(propertyName) >= 0;
        }

        public void SetColor(string name, Color value)
        {
            Property property = Get(name);
            property.m_Color = value;
            Put(property);
        }

        public void SetFloat(string name, float value)
        {
            Property property = Get(name);
            property.m_Float = value;
            Put(property);
        }

        public void SetFloat(int nameID, float value)
        {
            SetFloat(Shader.PropertyName(nameID), value);
        }

        public void SetTexture(string name, Texture value)
        {
            Property property = Get(name);
            property.m_Texture = value;
            Put(property);
        }

        public Vector2 GetTextureOffset(string name)
        {
            return Get(name).m_Offset;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            Property property = Get(name);
            property.m_Offset = value;
            Put(property);
        }

        public void EnableKeyword(string keyword)
        {
            if (!m_Keywords.Contains(keyword))
            {
                m_Keywords.Add(keyword);
            }
        }

        public void DisableKeyword(string keyword)
        {
            m_Keywords.Remove(keyword);
        }

        private int IndexOf(string name)
        {
            return m_Properties.FindIndex(p => p.m_Name == name);
        }

        private Property Get(string name)
        {
            int index = IndexOf(name);
            if (index >= 0)
            {
                return m_Properties[index];
            }
            Property property = new Property();
            property.m_Name = name;
            property.m_Scale = new Vector2(1f, 1f);
            return property;
        }

        private void Put(Property property)
        {
            int index = IndexOf(property.m_Name);
            if (index >= 0)
            {
                m_Properties[index] = property;
            }
            else
            {
                m_Properties.Add(property);
            }
        }
    }

    public struct BoneWeight
    {
        private int m_BoneIndex0;
        private int m_BoneIndex1;
        private int m_BoneIndex2;
        private int m_BoneIndex3;
        private float m_Weight0;
        private float m_Weight1;
        private float m_Weight2;
        private float m_Weight3;

        public int boneIndex0 { get { return m_BoneIndex0; } set { m_BoneIndex0 = value; } }
        public int boneIndex1 { get { return m_BoneIndex1; } set { m_BoneIndex1 = value; } }
        public int boneIndex2 { get { return m_BoneIndex2; } set { m_BoneIndex2 = value; } }
        public int boneIndex3 { get { return m_BoneIndex3; } set { m_BoneIndex3 = value; } }
        public float weight0 { get { return m_Weight0; } set { m_Weight0 = value; } }
        public float weight1 { get { return m_Weight1; } set { m_Weight1 = value; } }
        public float weight2 { get { return m_Weight2; } set { m_Weight2 = value; } }
        public float weight3 { get { return m_Weight3; } set { m_Weight3 = value; } }
    }

    public struct CombineInstance
    {
        private Mesh m_Mesh;
        private Matrix4x4 m_Transform;

        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public Matrix4x4 transform { get { return m_Transform; } set { m_Transform = value; } }
    }

    // The arrays are handed out and taken in as copies, as Unity does; one sub-mesh.
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector4[] m_Tangents = new Vector4[0];
        private Vector2[] m_UV = new Vector2[0];
        private Color32[] m_Colors32 = new Color32[0];
        private BoneWeight[] m_BoneWeights = new BoneWeight[0];
        private Matrix4x4[] m_Bindposes = new Matrix4x4[0];
        private int[] m_Triangles = new int[0];
        private Bounds m_Bounds;
        // The mesh filter that made this mesh as its own copy (MeshFilter.mesh).
        internal MeshFilter m_Owner;

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = (Vector3[])value.Clone(); }
        }

        /// <summary>
        /// This setter accepts an array of any length, and so do the tangents, uv and colors32
        /// setters below. Unity refuses an array whose length differs from vertexCount.
        /// CombineMeshes then treats a channel of the wrong length as missing for that mesh.
        /// </summary>
        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = (Vector3[])value.Clone(); }
        }

        public Vector4[] tangents
        {
            get { return (Vector4[])m_Tangents.Clone(); }
            set { m_Tangents = (Vector4[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_UV.Clone(); }
            set { m_UV = (Vector2[])value.Clone(); }
        }

        public Color32[] colors32
        {
            get { return (Color32[])m_Colors32.Clone(); }
            set { m_Colors32 = (Color32[])value.Clone(); }
        }

        public BoneWeight[] boneWeights
        {
            get { return (BoneWeight[])m_BoneWeights.Clone(); }
            set { m_BoneWeights = (BoneWeight[])value.Clone(); }
        }

        public Matrix4x4[] bindposes
        {
            get { return (Matrix4x4[])m_Bindposes.Clone(); }
            set { m_Bindposes = (Matrix4x4[])value.Clone(); }
        }

        // Setting the triangles recalculates the bounds, as in Unity.
        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            // No index is checked here. Unity refuses a triangle array that points past the
            // vertices or whose length is not a multiple of 3. This stub stores either one.
            // RecalculateNormals then throws on an out-of-range index and skips up to two indices
            // left over at the end.
            set
            {
                m_Triangles = (int[])value.Clone();
                RecalculateBounds();
            }
        }

        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        public int vertexCount
        {
            get { return m_Vertices.Length; }
        }

        public void Clear()
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Tangents = new Vector4[0];
            m_UV = new Vector2[0];
            m_Colors32 = new Color32[0];
            m_BoneWeights = new BoneWeight[0];
            m_Triangles = new int[0];
            m_Bounds = new Bounds();
        }

        internal void CopyFrom(Mesh source)
        {
            m_Vertices = source.m_Vertices;
            m_Normals = source.m_Normals;
            m_Tangents = source.m_Tangents;
            m_UV = source.m_UV;
            m_Colors32 = source.m_Colors32;
            m_BoneWeights = source.m_BoneWeights;
            m_Bindposes = source.m_Bindposes;
            m_Triangles = source.m_Triangles;
            m_Bounds = source.m_Bounds;
        }

        // Each instance's vertices are moved by its matrix and its triangles appended, all into
        // one sub-mesh. Entries without a mesh are left out. A channel that some meshes lack is
        // filled with zeros (white for colours) where it is missing.
        public void CombineMeshes(CombineInstance[] combine)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<Vector3> normals = new List<Vector3>();
            List<Vector4> tangents = new List<Vector4>();
            List<Vector2> uv = new List<Vector2>();
            List<Color32> colors = new List<Color32>();
            List<int> triangles = new List<int>();
            bool hasNormals = false;
            bool hasTangents = false;
            bool hasUV = false;
            bool hasColors = false;
            foreach (CombineInstance instance in combine)
            {
                Mesh mesh = instance.mesh;
                if (mesh == null)
                {
                    continue;
                }
                Matrix4x4 matrix = instance.transform;
                int offset = vertices.Count;
                int count = mesh.m_Vertices.Length;
                hasNormals |= mesh.m_Normals.Length == count && count > 0;
                hasTangents |= mesh.m_Tangents.Length == count && count > 0;
                hasUV |= mesh.m_UV.Length == count && count > 0;
                hasColors |= mesh.m_Colors32.Length == count && count > 0;
                for (int i = 0; i < count; i++)
                {
                    vertices.Add(matrix.MultiplyPoint3x4(mesh.m_Vertices[i]));
                    normals.Add(mesh.m_Normals.Length == count ? matrix.MultiplyVector(mesh.m_Normals[i]).normalized : Vector3.zero);
                    if (mesh.m_Tangents.Length == count)
                    {
                        Vector4 t = mesh.m_Tangents[i];
                        Vector3 direction = matrix.MultiplyVector(new Vector3(t.x, t.y, t.z)).normalized;
                        tangents.Add(new Vector4(direction.x, direction.y, direction.z, t.w));
                    }
                    else
                    {
                        tangents.Add(new Vector4(0f, 0f, 0f, 0f));
                    }
                    uv.Add(mesh.m_UV.Length == count ? mesh.m_UV[i] : Vector2.zero);
                    colors.Add(mesh.m_Colors32.Length == count ? mesh.m_Colors32[i] : new Color32(255, 255, 255, 255));
                }
                foreach (int index in mesh.m_Triangles)
                {
                    triangles.Add(index + offset);
                }
            }
            Clear();
            m_Bindposes = new Matrix4x4[0];
            m_Vertices = vertices.ToArray();
            m_Normals = hasNormals ? normals.ToArray() : new Vector3[0];
            m_Tangents = hasTangents ? tangents.ToArray() : new Vector4[0];
            m_UV = hasUV ? uv.ToArray() : new Vector2[0];
            m_Colors32 = hasColors ? colors.ToArray() : new Color32[0];
            m_Triangles = triangles.ToArray();
            RecalculateBounds();
        }

        // Each vertex gets the sum of the normals of the triangles that use it, weighted by their
        // area, made unit length.
        public void RecalculateNormals()
        {
            Vector3[] normals = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i];
                int b = m_Triangles[i + 1];
                int c = m_Triangles[i + 2];
                Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                normals[a] += face;
                normals[b] += face;
                normals[c] += face;
            }
            for (int i = 0; i < normals.Length; i++)
            {
                normals[i] = normals[i].normalized;
            }
            m_Normals = normals;
        }

        /// <summary>
        /// This method is private here, so only setting triangles and CombineMeshes update the
        /// bounds. Unity makes RecalculateBounds public, so callers can update the bounds after
        /// setting vertices.
        /// </summary>
        private void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds();
                return;
            }
            Vector3 min = m_Vertices[0];
            Vector3 max = m_Vertices[0];
            foreach (Vector3 v in m_Vertices)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            m_Bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    /// <summary>
    /// This texture has no public width or height, which Unity's Texture has. Only code in the same
    /// assembly can read the size.
    /// </summary>
    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;
    }

    public sealed class Texture2D : Texture
    {
        // Row by row from the bottom, as Unity stores them.
        internal Color32[] m_Pixels = new Color32[0];

        private Texture2D()
        {
        }

        /// <summary>
        /// The format and mipmap arguments are ignored. Pixels are kept as Color32 at a single
        /// size, and there are no mip levels, which Unity builds when mipmap is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color32[width * height];
        }

        // Reads from the active render texture (or the screen). Nothing is drawn, so the frame
        // read is blank: opaque black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int px = destX + x;
                    int py = destY + y;
                    if (px >= 0 && px < m_Width && py >= 0 && py < m_Height)
                    {
                        m_Pixels[py * m_Width + px] = new Color32(0, 0, 0, 255);
                    }
                }
            }
        }
    }

    public class RenderTexture : Texture
    {
        private static RenderTexture s_Active;

        private RenderTexture()
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
        }

        public static RenderTexture active
        {
            get { return s_Active; }
            set { s_Active = value; }
        }
    }

    public sealed class Sprite : Object
    {
    }

    public static class ImageConversion
    {
        private static uint[] s_CrcTable;

        // An 8-bit RGB PNG of the texture's pixels, top row first.
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int width = tex.m_Width;
            int height = tex.m_Height;
            byte[] rows = new byte[height * (1 + width * 3)];
            int i = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                rows[i++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = tex.m_Pixels[y * width + x];
                    rows[i++] = c.r;
                    rows[i++] = c.g;
                    rows[i++] = c.b;
                }
            }
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                zlib.Write(rows, 0, rows.Length);
            }
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 2;
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] chunk = new byte[12 + data.Length];
            WriteBigEndian(chunk, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            Array.Copy(data, 0, chunk, 8, data.Length);
            WriteBigEndian(chunk, 8 + data.Length, Crc(chunk, 4, 4 + data.Length));
            stream.Write(chunk, 0, chunk.Length);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint Crc(byte[] buffer, int offset, int count)
        {
            if (s_CrcTable == null)
            {
                s_CrcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    s_CrcTable[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++)
            {
                crc = s_CrcTable[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }

    public sealed class Light : Behaviour
    {
        private float m_Intensity = 1f;
        private Color m_Color = Color.white;

        public float intensity
        {
            get { return m_Intensity; }
            set { m_Intensity = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }

    public enum GradientMode
    {
        Blend = 0
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    // The keys are handed out and taken in as copies, as Unity does. A new gradient is white.
    public sealed class Gradient
    {
        private GradientColorKey[] m_ColorKeys = new GradientColorKey[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        private GradientAlphaKey[] m_AlphaKeys = new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        private GradientMode m_Mode = GradientMode.Blend;

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            set { m_ColorKeys = (GradientColorKey[])value.Clone(); }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set { m_AlphaKeys = (GradientAlphaKey[])value.Clone(); }
        }

        /// <summary>
        /// Evaluate never reads the mode and always blends. Unity also has GradientMode.Fixed,
        /// which holds each key's colour up to the next key without blending.
        /// </summary>
        public GradientMode mode
        {
            get { return m_Mode; }
            set { m_Mode = value; }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        // Linear between the keys in time order; before the first key and after the last the
        // nearest key holds.
        public Color Evaluate(float time)
        {
            GradientColorKey[] colorKeys = (GradientColorKey[])m_ColorKeys.Clone();
            Array.Sort(colorKeys, (a, b) => a.time.CompareTo(b.time));
            GradientAlphaKey[] alphaKeys = (GradientAlphaKey[])m_AlphaKeys.Clone();
            Array.Sort(alphaKeys, (a, b) => a.time.CompareTo(b.time));
            int c = Span(colorKeys.Length, i => colorKeys[i].time, time);
            float ct = Fraction(colorKeys[c].time, colorKeys[Math.Min(c + 1, colorKeys.Length - 1)].time, time);
            Color from = colorKeys[c].color;
            Color to = colorKeys[Math.Min(c + 1, colorKeys.Length - 1)].color;
            int a = Span(alphaKeys.Length, i => alphaKeys[i].time, time);
            float at = Fraction(alphaKeys[a].time, alphaKeys[Math.Min(a + 1, alphaKeys.Length - 1)].time, time);
            float alpha = alphaKeys[a].alpha + (alphaKeys[Math.Min(a + 1, alphaKeys.Length - 1)].alpha - alphaKeys[a].alpha) * at;
            return new Color(from.r + (to.r - from.r) * ct, from.g + (to.g - from.g) * ct, from.b + (to.b - from.b) * ct, alpha);
        }

        // The last key at or before the time, or the first key.
        private static int Span(int count, Func<int, float> keyTime, float time)
        {
            int index = 0;
            for (int i = 1; i < count; i++)
            {
                if (keyTime(i) <= time)
                {
                    index = i;
                }
            }
            return index;
        }

        private static float Fraction(float from, float to, float time)
        {
            return to > from ? Mathf.Clamp01((time - from) / (to - from)) : 0f;
        }
    }
}
