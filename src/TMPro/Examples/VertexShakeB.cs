/*
 * Jitters a TextMeshPro text about every 0.1 seconds. On each pass it tilts every line by a small
 * random angle around the line's center and scales each visible character quad around its own
 * center. Results are written into private vertex copies, which are then pushed to the meshes. The
 * global text-changed event only sets a flag, and the coroutine started in Start resizes its
 * copies on its next pass. The event is subscribed while the component is enabled.
 */
using System.Collections;
using UnityEngine;

namespace TMPro.Examples
{
    public class VertexShakeB : MonoBehaviour
    {
        public float AngleMultiplier = 1.0f;
        public float SpeedMultiplier = 1.0f;
        public float CurveScale = 1.0f;

        /// <summary>
        /// Found on the same GameObject in Awake, before OnEnable and Start use it.
        /// </summary>
        private TMP_Text m_TextComponent;
        /// <summary>
        /// Tells the loop to reallocate its vertex copies before writing into them.
        /// </summary>
        private bool hasTextChanged;

        void Awake()
        {
            m_TextComponent = GetComponent<TMP_Text>();
        }

        void OnEnable()
        {
            // The handler ignores which object raised the event, so a change to any TMP text sets
            // the flag.
            TMPro_EventManager.TEXT_CHANGED_EVENT.Add(ON_TEXT_CHANGED);
        }

        void OnDisable()
        {
            TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
        }

        void Start()
        {
            StartCoroutine(AnimateVertexColors());
        }

        void ON_TEXT_CHANGED(Object obj)
        {
            if (m_TextComponent)
                hasTextChanged = true;
        }

        IEnumerator AnimateVertexColors()
        {
            // Rebuilds the mesh so textInfo holds current characters, lines and vertices before
            // the first pass.
            m_TextComponent.ForceMeshUpdate();

            TMP_TextInfo textInfo = m_TextComponent.textInfo;
            // Starts empty; the flag set below makes the first pass allocate one array per mesh.
            Vector3[][] copyOfVertices = new Vector3[0][];

            hasTextChanged = true;

            while (true)
            {
                // Reallocate the vertex buffers when the text has changed
                if (hasTextChanged)
                {
                    // The outer array only grows, for example from 1 to 2 when a second material
                    // appears.
                    if (copyOfVertices.Length < textInfo.meshInfo.Length)
                        copyOfVertices = new Vector3[textInfo.meshInfo.Length][];

                    for (int meshIndex = 0; meshIndex < textInfo.meshInfo.Length; meshIndex++)
                    {
                        int vertexCount = textInfo.meshInfo[meshIndex].vertices.Length;
                        copyOfVertices[meshIndex] = new Vector3[vertexCount];
                    }

                    hasTextChanged = false;
                }

                // With no characters there is nothing to move, so it polls again after 0.25
                // seconds.
                if (textInfo.characterCount == 0)
                {
                    yield return new WaitForSeconds(0.25f);
                    continue;
                }

                int lineCount = textInfo.lineCount;

                for (int line = 0; line < lineCount; line++)
                {
                    int firstCharacter = textInfo.lineInfo[line].firstCharacterIndex;
                    int lastCharacter = textInfo.lineInfo[line].lastCharacterIndex;

                    // Midpoint of the first character's bottom-left and the last character's
                    // top-right, used as the line's rotation pivot.
                    Vector3 lineCenter = (textInfo.characterInfo[firstCharacter].bottomLeft + textInfo.characterInfo[lastCharacter].topRight) / 2f;
                    // A single angle in degrees, between -0.25 and 0.25, is shared by every
                    // character on the line, so the line tilts as one.
                    Quaternion lineRotation = Quaternion.Euler(0f, 0f, Random.Range(-0.25f, 0.25f));
                    Matrix4x4 rotationMatrix = Matrix4x4.TRS(Vector3.one, lineRotation, Vector3.one);

                    for (int character = firstCharacter; character <= lastCharacter; character++)
                    {
                        // Skipped because they have no visible quad to move.
                        if (!textInfo.characterInfo[character].isVisible)
                            continue;

                        int materialIndex = textInfo.characterInfo[character].materialReferenceIndex;
                        int vertexIndex = textInfo.characterInfo[character].vertexIndex;

                        Vector3[] sourceVertices = textInfo.meshInfo[materialIndex].vertices;
                        Vector3[] targetVertices = copyOfVertices[materialIndex];

                        // Vertices 0 and 2 are opposite corners of the character quad, so their
                        // average is its center.
                        Vector3 characterCenter = (sourceVertices[vertexIndex] + sourceVertices[vertexIndex + 2]) / 2f;

                        float randomScale = Random.Range(0.95f, 1.05f);
                        Matrix4x4 scaleMatrix = Matrix4x4.TRS(Vector3.one, Quaternion.identity, Vector3.one * randomScale);

                        // Scale each quad around its own center, then rotate it around the line center
                        for (int corner = 0; corner < 4; corner++)
                        {
                            // Reads TMP's own vertices, which this loop never writes, so each pass
                            // starts from the laid-out text instead of compounding earlier jitter.
                            Vector3 vertex = sourceVertices[vertexIndex + corner] - characterCenter;
                            vertex = scaleMatrix.MultiplyPoint3x4(vertex);
                            vertex += characterCenter;
                            vertex -= lineCenter;
                            vertex = rotationMatrix.MultiplyPoint3x4(vertex);
                            vertex += lineCenter;
                            targetVertices[vertexIndex + corner] = vertex;
                        }
                    }
                }

                for (int meshIndex = 0; meshIndex < textInfo.meshInfo.Length; meshIndex++)
                {
                    // Assigns the jittered copy to the mesh and has TMP upload that geometry at
                    // the same mesh index.
                    textInfo.meshInfo[meshIndex].mesh.vertices = copyOfVertices[meshIndex];
                    m_TextComponent.UpdateGeometry(textInfo.meshInfo[meshIndex].mesh, meshIndex);
                }

                // Waiting 0.1 seconds makes the shake change about ten times a second rather than
                // every frame.
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}
