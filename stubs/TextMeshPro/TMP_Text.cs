// Stand-in for TextMeshPro's text components (TMPro.TMP_Text, TMPro.TextMeshPro) and
// TextAlignmentOptions. Nothing is drawn and there is no font: the text is laid out as a placeholder
// (each character 0.5 em wide, lines 1.2 em high, em = fontSize / 10 world units, rich-text tags
// skipped, lines broken only at '\n') so textInfo, renderedHeight and the vertex arrays have real
// sizes. The mesh is rebuilt when needed (textInfo read, ForceMeshUpdate, or LateUpdate after a
// change), and each rebuild raises TMPro_EventManager.TEXT_CHANGED_EVENT, as TextMeshPro does.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    /// <summary>Horizontal bits (Left 1, Center 2, Right 4, Justified 8, Flush 16, CenterGeoAligned 32)
    /// combined with vertical bits (Top 256, Middle 512, Bottom 1024, Baseline 2048, Midline 4096, Capline 8192).</summary>
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Center = 514,
    }

    /// <summary>Stand-in for TMPro.TMP_Text, the base of the TextMeshPro components.</summary>
    public abstract class TMP_Text : MonoBehaviour
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected Color m_fontColor = Color.white;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;
        [SerializeField] protected bool m_isRichText = true;

        TMP_TextInfo _textInfo;
        bool _dirty = true;
        float _renderedHeight;

        public string text
        {
            get { return m_text; }
            set { if (m_text != value) { m_text = value ?? ""; _dirty = true; } }
        }

        public Color color
        {
            get { return m_fontColor; }
            set { m_fontColor = value; }
        }

        public float alpha
        {
            get { return m_fontColor.a; }
            set { m_fontColor.a = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; _dirty = true; }
        }

        public TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set { m_textAlignment = value; _dirty = true; }
        }

        public int maxVisibleCharacters
        {
            get { return m_maxVisibleCharacters; }
            set { m_maxVisibleCharacters = value; }
        }

        /// <summary>Height of the laid-out lines in world units (0 for empty text).</summary>
        public float renderedHeight { get { Rebuild(false); return _renderedHeight; } }

        public TMP_TextInfo textInfo { get { Rebuild(false); return _textInfo; } }

        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            Rebuild(true);
        }

        /// <summary>Takes <paramref name="mesh"/> as the geometry of sub-mesh <paramref name="index"/>.</summary>
        public void UpdateGeometry(Mesh mesh, int index)
        {
            TMP_MeshInfo[] meshes = textInfo.meshInfo;
            if (index >= 0 && index < meshes.Length) meshes[index].mesh = mesh;
        }

        protected virtual void LateUpdate()
        {
            if (_dirty) Rebuild(true);
        }

        void Rebuild(bool force)
        {
            if (_textInfo == null) _textInfo = new TMP_TextInfo();
            else if (!force && !_dirty) return;
            _dirty = false;
            Layout(_textInfo);
            TMPro_EventManager.ON_TEXT_CHANGED(this);
        }

        void Layout(TMP_TextInfo info)
        {
            List<char> chars = new List<char>();
            string s = m_text ?? "";
            for (int i = 0; i < s.Length; i++)
            {
                int close = m_isRichText && s[i] == '<' ? s.IndexOf('>', i + 1) : -1;
                if (close > i + 1) { i = close; continue; }
                chars.Add(s[i]);
            }

            float em = m_fontSize * 0.1f, advance = em * 0.5f, lineHeight = em * 1.2f;
            var lines = new List<TMP_LineInfo>();
            for (int start = 0; start < chars.Count;)
            {
                int end = chars.IndexOf('\n', start);
                if (end < 0) end = chars.Count - 1;
                int visible = 0;
                for (int i = start; i <= end; i++) if (!char.IsWhiteSpace(chars[i])) visible++;
                float width = (end - start + (chars[end] == '\n' ? 0 : 1)) * advance;
                lines.Add(new TMP_LineInfo { firstCharacterIndex = start, lastCharacterIndex = end, characterCount = end - start + 1, visibleCharacterCount = visible, width = width, lineHeight = lineHeight });
                start = end + 1;
            }

            int h = (int)m_textAlignment & 0xFF, v = (int)m_textAlignment >> 8;
            float blockHeight = lines.Count * lineHeight;
            float top = (v & 1) != 0 ? 0f : (v & 4) != 0 ? blockHeight : blockHeight / 2f;

            info.characterCount = chars.Count;
            info.lineCount = lines.Count;
            info.characterInfo = new TMP_CharacterInfo[chars.Count];
            info.lineInfo = lines.ToArray();
            var vertices = new List<Vector3>();
            for (int l = 0; l < lines.Count; l++)
            {
                TMP_LineInfo line = lines[l];
                float x = (h & 4) != 0 ? -line.width : (h & 2) != 0 || (h & 32) != 0 ? -line.width / 2f : 0f;
                float yTop = top - l * lineHeight, yBottom = yTop - em;
                for (int i = line.firstCharacterIndex; i <= line.lastCharacterIndex; i++, x += advance)
                {
                    bool isVisible = !char.IsWhiteSpace(chars[i]);
                    var c = new TMP_CharacterInfo
                    {
                        character = chars[i], index = i, lineNumber = l, isVisible = isVisible, materialReferenceIndex = 0,
                        vertexIndex = isVisible ? vertices.Count : 0,
                        bottomLeft = new Vector3(x, yBottom, 0f), topLeft = new Vector3(x, yTop, 0f),
                        topRight = new Vector3(x + advance, yTop, 0f), bottomRight = new Vector3(x + advance, yBottom, 0f),
                        color = m_fontColor,
                    };
                    if (isVisible)
                    {
                        vertices.Add(c.bottomLeft); vertices.Add(c.topLeft); vertices.Add(c.topRight); vertices.Add(c.bottomRight);
                    }
                    info.characterInfo[i] = c;
                }
            }
            _renderedHeight = blockHeight;

            if (info.meshInfo == null || info.meshInfo.Length == 0) info.meshInfo = new TMP_MeshInfo[1];
            if (info.meshInfo[0].mesh == null) info.meshInfo[0].mesh = new Mesh();
            info.meshInfo[0].vertices = vertices.ToArray();
            info.meshInfo[0].vertexCount = vertices.Count;
            info.meshInfo[0].mesh.vertices = info.meshInfo[0].vertices;
        }
    }

    /// <summary>Stand-in for TMPro.TextMeshPro, the world-space text component.</summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
