// Stand-in for UnityEngine's renderers, Material, Shader, Mesh, Graphics, RenderSettings and Cursor (Unity engine API), no rendering.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private Shader() { }

        // Shaders are not compiled here, so any name gives a placeholder carrying that name.
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color v) ? v : default(Color); }
    }

    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];
        // Materials this renderer made as its own copies; those are not copied again.
        private readonly HashSet<Material> instances = new HashSet<Material>();

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
        }

        // The first read gives this renderer its own copy of the shared material, so edits stay local.
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new[] { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
                return Instance(0);
            }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Instance(i);
                return (Material[])m_Materials.Clone();
            }
            set => sharedMaterials = value;
        }

        private Material Instance(int i)
        {
            Material m = m_Materials[i];
            if (m != null && !instances.Contains(m))
            {
                m = new Material(m) { name = m.name + " (Instance)" };
                instances.Add(m);
                m_Materials[i] = m;
            }
            return m;
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public int positionCount
        {
            get => m_Positions.Length;
            set { var p = new Vector3[Mathf.Max(0, value)]; System.Array.Copy(m_Positions, p, Mathf.Min(p.Length, m_Positions.Length)); m_Positions = p; }
        }

        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, m_Positions, Mathf.Min(positions.Length, m_Positions.Length));
        }

        public Vector3 GetPosition(int index) { return m_Positions[index]; }
    }

    public class Animator : Behaviour
    {
        /// <summary>Stand-in's own: every trigger set, in order.</summary>
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class ParticleSystem : Component
    {
        private float m_StartLifetime = 5f;
        private bool playing;

        public float startLifetime { get => m_StartLifetime; set => m_StartLifetime = value; }
        public bool isPlaying => playing;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private int[] m_Triangles = new int[0];

        /// <summary>
        /// These setters check nothing, while Unity logs an error for vertices fewer than the
        /// triangles reference, or for normals whose count differs from the vertices.
        /// </summary>
        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set => m_Vertices = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])m_Normals.Clone(); set => m_Normals = (Vector3[])value.Clone(); }
        public Bounds bounds { get; set; }

        public int[] triangles
        {
            get => (int[])m_Triangles.Clone();
            set
            {
                if (value.Length % 3 != 0 || System.Array.Exists(value, i => i < 0 || i >= m_Vertices.Length))
                {
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                    return;
                }
                m_Triangles = (int[])value.Clone();
            }
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            Vector3 lo = m_Vertices[0], hi = m_Vertices[0];
            foreach (Vector3 v in m_Vertices) { lo = Vector3.Min(lo, v); hi = Vector3.Max(hi, v); }
            bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }

    public sealed class Graphics
    {
        /// <summary>Stand-in's own: how many meshes DrawMesh was asked to draw (nothing is drawn).</summary>
        public static int drawMeshCount;

        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { drawMeshCount++; }
    }

    public sealed class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public sealed class Cursor
    {
        public static bool visible { get; set; } = true;

        /// <summary>Stand-in's own: the cursor image, hot spot and mode last set.</summary>
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }
        public static CursorMode mode { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
            mode = cursorMode;
        }
    }
}
