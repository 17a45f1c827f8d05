// Stand-in for Unity's rendering objects, state only (nothing is drawn): Renderer/MeshRenderer, Material,
// Shader, Mesh, TextMesh, Font, and IMGUI's GUI/GUISkin/GUIStyle (GUI.Button never
// reports a click).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var p in source.m_Props) m_Props[p.Key] = p.Value; }
        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string n, Color c) => m_Props[n] = c;
        public Color GetColor(string n) => m_Props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string n, float v) => m_Props[n] = v;
        public float GetFloat(string n) => m_Props.TryGetValue(n, out var v) && v is float f ? f : 0f;
    }

    public class Renderer : Component
    {
        Material[] m_Shared = new Material[0];
        bool m_Instanced;
        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public Material sharedMaterial { get => m_Shared.Length > 0 ? m_Shared[0] : null; set { m_Shared = new[] { value }; m_Instanced = false; } }
        /// <summary>As in Unity, the first read makes the renderer's own copy of its shared material.</summary>
        public Material material
        {
            get
            {
                if (!m_Instanced && sharedMaterial != null) { m_Instanced = true; m_Shared[0] = new Material(m_Shared[0]) { name = m_Shared[0].name + " (Instance)" }; }
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        public Mesh() { name = ""; }
        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set { m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public int vertexCount => m_Vertices.Length;
        public void Clear() { m_Vertices = new Vector3[0]; uv = new Vector2[0]; colors32 = new Color32[0]; triangles = new int[0]; bounds = default(Bounds); }
        public void RecalculateBounds()
        {
            var b = new Bounds(m_Vertices.Length > 0 ? m_Vertices[0] : Vector3.zero, Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public enum TextAnchor { MiddleCenter = 4 }

    public class Font : Object
    {
        public Font() { name = ""; }
        public Font(string name) { this.name = name; }
        public Material material { get; set; } = new Material((Shader)null);
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor anchor { get; set; }
        public float characterSize { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static bool Button(Rect position, string text) => false;
        public static void Label(Rect position, string text) { }
    }
}
