// Stand-in for Unity's rendering types: Renderer, Material, MaterialPropertyBlock, Shader-less
// textures (Texture, Texture2D), Sprite, Mesh, MeshFilter, MeshTopology, Graphics, ComputeBuffer,
// CullingGroup, Gizmos, QualitySettings, ParticleSystem and
// UnityEngine.Rendering.ShadowCastingMode. They keep what the game sets; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}

namespace UnityEngine
{
    public class Material : Object
    {
        // Not readonly, so that Instantiate copies it rather than sharing it.
        private Dictionary<string, object> properties = new Dictionary<string, object>();

        internal Material()
        {
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetFloat(string name, float value)
        {
            properties[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            properties[name] = value;
        }

        public Texture GetTexture(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) ? value as Texture : null;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            properties[name + "_ST.offset"] = value;
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            properties[name + "_ST.scale"] = value;
        }

        public void SetBuffer(string name, ComputeBuffer value)
        {
            properties[name] = value;
        }

        /// <summary>Nothing renders; the pass is always there.</summary>
        public bool SetPass(int pass)
        {
            return true;
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public void SetVectorArray(string name, List<Vector4> values)
        {
            properties[name] = values.ToArray();
        }
    }

    public class Renderer : Component
    {
        private Material m_Material;

        /// <summary>The renderer's own material; a blank one is made on first use when none was set.</summary>
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material();
                    m_Material.name = name + " (Instance)";
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class Texture : Object
    {
        private readonly int m_Width;
        private readonly int m_Height;

        internal Texture(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        public virtual int width
        {
            get { return m_Width; }
        }

        public virtual int height
        {
            get { return m_Height; }
        }
    }

    public class Texture2D : Texture
    {
        private readonly Color[] pixels;

        internal Texture2D(int width, int height) : base(width, height)
        {
            pixels = new Color[width * height];
        }

        /// <summary>The stored pixel, clamped to the edges; a blank texture is all zero.</summary>
        public Color GetPixel(int x, int y)
        {
            if (width == 0 || height == 0)
            {
                return new Color(0f, 0f, 0f, 0f);
            }
            x = Math.Max(0, Math.Min(width - 1, x));
            y = Math.Max(0, Math.Min(height - 1, y));
            return pixels[y * width + x];
        }
    }

    public class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;

        internal Rect spriteRect
        {
            get { return m_Rect; }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.m_Texture = texture;
            sprite.m_Rect = rect;
            return sprite;
        }
    }

    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector2[] m_Uv = new Vector2[0];
        private Color[] m_Colors = new Color[0];
        private int[] m_Triangles = new int[0];
        private Bounds m_Bounds;

        /// <summary>Setting the vertices also recomputes the bounds, as Unity does.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set
            {
                m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_Uv.Clone(); }
            set { m_Uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public Color[] colors
        {
            get { return (Color[])m_Colors.Clone(); }
            set { m_Colors = value == null ? new Color[0] : (Color[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set { m_Triangles = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public int vertexCount
        {
            get { return m_Vertices.Length; }
        }

        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }

        private void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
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

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public enum MeshTopology
    {
        Triangles = 0,
        Quads = 2,
        Lines = 3,
        LineStrip = 4,
        Points = 5
    }

    /// <summary>Draw calls have nothing to draw on; an instanced draw is recorded for the frame (the stand-in's own
    /// list for the host, cleared as each frame begins), the others are dropped.</summary>
    public static class Graphics
    {
        public static readonly List<(Mesh mesh, Material material, int count)> instancedDraws = new List<(Mesh mesh, Material material, int count)>();

        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, Matrix4x4[] matrices, int count,
            MaterialPropertyBlock properties, ShadowCastingMode castShadows, bool receiveShadows, int layer)
        {
            instancedDraws.Add((mesh, material, count));
        }

        public static void DrawProcedural(MeshTopology topology, int vertexCount, int instanceCount)
        {
        }
    }

    public sealed class ComputeBuffer
    {
        private readonly int count;
        private readonly int stride;
        private Array data;

        public ComputeBuffer(int count, int stride)
        {
            this.count = count;
            this.stride = stride;
        }

        public void SetData(Array data)
        {
            this.data = data;
        }

        public void Release()
        {
            data = null;
        }
    }

    /// <summary>Keeps the spheres and settings; every sphere set counts as visible.</summary>
    public sealed class CullingGroup : IDisposable
    {
        private BoundingSphere[] spheres = new BoundingSphere[0];
        private float[] distances = new float[0];
        private Transform distanceReference;

        public Camera targetCamera { get; set; }

        public void SetBoundingSpheres(BoundingSphere[] array)
        {
            spheres = array ?? new BoundingSphere[0];
        }

        public void SetBoundingDistances(float[] distances)
        {
            this.distances = distances ?? new float[0];
        }

        public void SetDistanceReferencePoint(Transform transform)
        {
            distanceReference = transform;
        }

        public bool IsVisible(int index)
        {
            return index >= 0 && index < spheres.Length;
        }

        public void Dispose()
        {
            spheres = new BoundingSphere[0];
            targetCamera = null;
        }
    }

    /// <summary>Editor gizmos: the colour and matrix are kept, the drawing is dropped.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static Matrix4x4 matrix { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    /// <summary>Quality levels of the game's settings (Low, Medium, High, Ultra); out-of-range levels are ignored.</summary>
    public static class QualitySettings
    {
        private const int LevelCount = 4;

        private static int level = 2;

        public static int masterTextureLimit { get; set; }

        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index >= 0 && index < LevelCount)
            {
                level = index;
            }
        }
    }

    /// <summary>Keeps the playing state; no particles are simulated.</summary>
    public class ParticleSystem : Component
    {
        private bool playing;

        public Color startColor { get; set; } = Color.white;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play(bool withChildren)
        {
            SetPlaying(true, withChildren);
        }

        public void Stop(bool withChildren)
        {
            SetPlaying(false, withChildren);
        }

        private void SetPlaying(bool value, bool withChildren)
        {
            if (!withChildren)
            {
                playing = value;
                return;
            }
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
            {
                system.playing = value;
            }
        }
    }
}
