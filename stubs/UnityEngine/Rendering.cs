// Stand-in for Unity's rendering objects, state only (nothing is drawn): Renderer/MeshRenderer, Material,
// Shader, Mesh, TextMesh, Font, and IMGUI's GUI/GUISkin/GUIStyle (GUI.Button never
// reports a click).

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Shader shader { get; set; }
    }

    public class Renderer : Component
    {
        Material[] m_Shared = new Material[0];
        public Material sharedMaterial { get => m_Shared.Length > 0 ? m_Shared[0] : null; set { m_Shared = new[] { value }; } }
    }

    public class MeshRenderer : Renderer { }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        public Mesh() { name = ""; }
        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set { m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }
        public Bounds bounds { get; set; }
        public void RecalculateBounds()
        {
            var b = new Bounds(m_Vertices.Length > 0 ? m_Vertices[0] : Vector3.zero, Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    /// <summary>
    /// Only MiddleCenter is declared, with Unity's value 4. Unity's TextAnchor has nine anchors,
    /// from UpperLeft at 0 to LowerRight at 8.
    /// </summary>
    public enum TextAnchor { MiddleCenter = 4 }

    public class Font : Object
    {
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
        public Color color { get; set; } = Color.white;
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle button { get; set; } = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
        public static bool Button(Rect position, string text) => false;
    }
}
