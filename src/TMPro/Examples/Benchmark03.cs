/*
 * Spawns NumberOfNPC text objects at the origin in Start, each showing a yellow "@" at font size
 * 96, for comparing text renderers.
 */
using UnityEngine;


namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType;
        public int NumberOfNPC = 12;

        public Font TheFont;

        void Awake()
        {

        }


        // Use this for initialization
        void Start()
        {
            for (int i = 0; i < NumberOfNPC; i++)
            {
                // SpawnType 0 uses a TextMeshPro component; any other value uses the legacy
                // TextMesh with TheFont, whose material is also assigned to the renderer.
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    // Every object shares one position, so they all overlap.
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMeshPro text = go.AddComponent<TextMeshPro>();
                    text.alignment = TextAlignmentOptions.Center;
                    text.fontSize = 96;
                    text.text = "@";
                    text.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh text = go.AddComponent<TextMesh>();
                    text.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    text.font = TheFont;
                    text.anchor = TextAnchor.MiddleCenter;
                    text.fontSize = 96;
                    text.color = new Color32(255, 255, 0, 255);
                    text.text = "@";
                }
            }




        }

    }
}
