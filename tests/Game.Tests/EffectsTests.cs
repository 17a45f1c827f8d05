/*
 * Each test builds a throwaway scene through LoadScene from a builder callback, drives the engine
 * with EngineLoop frames and timed runs, and then asserts what the effect and sample components
 * visibly did: particle lifetimes, rotations, orbits, vertex jitter, button scale pulses, GUI
 * sizes and screen-dependent layout. Objects are found again by name or type after the scene
 * loads, because the builder's locals are gone by then. Timings in the assertions are cumulative
 * from the load, so later checks depend on the runs before them.
 */
using System.Linq;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The effect and sample scripts run on the engine, with their visible effects.</summary>
public class EffectsTests : EngineTest
{
    /// <summary>
    /// Registers a scene whose builder first sets up the scene context and then runs build, loads
    /// it, and steps one frame so that the new components have started before any assertion.
    /// </summary>
    private static void LoadScene(System.Action build)
    {
        SceneManager.RegisterScene("Effects", () => { GameHost.SceneContext(); build(); });
        SceneManager.LoadScene("Effects");
        EngineLoop.Frame();
    }

    /// <summary>
    /// Returns the first live object of type T, or null when there is none.
    /// </summary>
    private static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

    [Fact]
    public void EffectScriptsRotateFadeOutAndRestartParticles()
    {
        LoadScene(() =>
        {
            var burst = new GameObject("Burst").AddComponent<CFX_AutoDestructShuriken>();
            ParticleSystem particles = burst.GetComponent<ParticleSystem>();
            // A non-looping burst with a 1 s duration and 0.5 s particle lifetime has ended by
            // about 1.5 s, so it still exists after the first 1 s run and is gone after the
            // second.
            particles.loop = false;
            ParticleSystem.MainModule main = particles.main;
            main.duration = 1f;
            particles.startLifetime = 0.5f;
            var spark = new GameObject("Spark").AddComponent<CFX_AutoDestructShuriken>();
            // OnlyDeactivate with playOnAwake off means this system never plays, so its object is
            // switched off rather than destroyed.
            spark.OnlyDeactivate = true;
            ParticleSystem.MainModule sparkMain = spark.GetComponent<ParticleSystem>().main;
            sparkMain.playOnAwake = false;

            // 90 degrees per second about z, so after the 1 s run the angle is checked against the
            // 85 to 95 window.
            new GameObject("Spinner").AddComponent<CFX_AutoRotate>().rotation = new Vector3(0f, 0f, 90f);
            var center = new GameObject("Center");
            var camera = new GameObject("DemoCamera");
            // The camera starts 10 units from the center, so the orbit radius asserted later must
            // stay within 9.99 to 10.01.
            camera.transform.position = new Vector3(0f, 0f, -10f);
            camera.AddComponent<CFX_Demo_RotateCamera>().rotationCenter = center.transform;

            var threaded = new GameObject("Threaded");
            threaded.AddComponent<ParticleSystem>();
            threaded.Child("Sub").AddComponent<ParticleSystem>();
            threaded.AddComponent<CFX_ShurikenThreadFix>();
        });
        ParticleSystem[] threadedSystems = GameObject.Find("Threaded").GetComponentsInChildren<ParticleSystem>();
        Assert.All(threadedSystems, p => Assert.False(p.enableEmission));
        EngineLoop.RunFrames(2);
        Assert.All(threadedSystems, p => Assert.True(p.enableEmission && p.isEmitting));

        EngineLoop.Run(1f);
        Assert.NotNull(GameObject.Find("Burst"));
        // Compares with Unity's overloaded ==, so a destroyed component would count as null here.
        Assert.False(Find<CFX_AutoDestructShuriken>() == null);
        // GameObject.Find skips inactive objects, which is how the switched-off Spark reads as
        // missing.
        Assert.False(GameObject.Find("Spark") != null, "an idle system's object is switched off");
        Assert.InRange(GameObject.Find("Spinner").transform.eulerAngles.z, 85f, 95f);
        Vector3 cameraPosition = GameObject.Find("DemoCamera").transform.position;
        Assert.InRange(cameraPosition.magnitude, 9.99f, 10.01f);
        // After one second the camera has moved off the start line until x is about -5, half the
        // 10-unit radius, while the distance stays 10.
        Assert.InRange(cameraPosition.x, -5.5f, -4.5f);

        EngineLoop.Run(1f);
        // Two seconds in total is past the burst's end, so its object must have destroyed itself.
        Assert.Null(GameObject.Find("Burst"));
    }

    [Fact]
    public void SampleScriptsSpawnTextShakeVerticesAndPulseButtons()
    {
        // Created outside the builder so the very same Font instance can be compared with what
        // Benchmark03 assigns.
        var font = new Font("Arial");
        LoadScene(() =>
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            camera.transform.position = new Vector3(0f, 0f, -10f);

            // Bench0 keeps the default spawn type and yields three "@" TextMeshPro objects; Bench1
            // with SpawnType 1 yields two TextMesh objects that use TheFont and its material.
            new GameObject("Bench0").AddComponent<Benchmark03>().NumberOfNPC = 3;
            var bench1 = new GameObject("Bench1").AddComponent<Benchmark03>();
            bench1.NumberOfNPC = 2;
            bench1.SpawnType = 1;
            bench1.TheFont = font;

            var shaking = new GameObject("Shaking");
            shaking.AddComponent<TextMeshPro>().text = "Hello cats";
            shaking.AddComponent<VertexShakeB>();

            new GameObject("ButtonPulse").AddComponent<ButtonPulse>();
            new GameObject("PulseButton").AddComponent<PulseButton>().Set("_power", 1.2f);
            var tween = new GameObject("ButtonTweenPuls");
            // Placed at x 20 so the mouse press aimed at it hits only its own collider.
            tween.transform.position = new Vector3(20f, 0f, 0f);
            tween.AddComponent<BoxCollider>();
            tween.AddComponent<ButtonTweenPuls>().Set("uiItem", tween.AddComponent<tk2dUIItem>());

            var anchor = new GameObject("Anchor").AddComponent<tk2dCameraAnchor>();
            anchor.AnchorPoint = tk2dBaseSprite.Anchor.MiddleLeft;
            anchor.gameObject.AddComponent<IphoneXAnchorOffset>().Set("_anchor", anchor);
            new GameObject("Dialogs").AddComponent<SystemDialogDemo>();
        });
        EngineLoop.Run(0.5f);

        Assert.Equal(3, Object.FindObjectsOfType<TextMeshPro>().Count(t => t.text == "@"));
        Assert.Equal(2, Object.FindObjectsOfType<TextMesh>().Count(t => t.font == font && t.GetComponent<Renderer>().sharedMaterial == font.material));

        TMP_TextInfo info = Find<VertexShakeB>().GetComponent<TextMeshPro>().textInfo;
        // "Hello cats" has nine visible characters, the space drawing nothing, and four vertices
        // each gives 9 × 4 = 36.
        Assert.Equal(36, info.meshInfo[0].mesh.vertices.Length);
        // The shaken vertices are written to the mesh, so they differ from the vertex array cached
        // in meshInfo.
        Assert.NotEqual(info.meshInfo[0].vertices, info.meshInfo[0].mesh.vertices);

        Assert.InRange(GameObject.Find("ButtonPulse").transform.localScale.x, 1.09f, 1.1f);
        Assert.InRange(GameObject.Find("PulseButton").transform.localScale.x, 1.18f, 1.2f);
        EngineLoop.Run(0.5f);
        // One second in, the PulseButton has come back to about scale 1 from its 1.2 peak.
        Assert.InRange(GameObject.Find("PulseButton").transform.localScale.x, 1f, 1.02f);

        Transform button = GameObject.Find("ButtonTweenPuls").transform;
        Camera main = Camera.main;
        // Converts the button's world position to screen space so the simulated mouse lands on its
        // collider.
        Input.SetMousePosition(main.WorldToScreenPoint(button.position));
        Input.SetMouseButton(0, true);
        EngineLoop.Run(0.3f);
        // While held for 0.3 s the button shrinks to about 0.9.
        Assert.InRange(button.localScale.x, 0.89f, 0.91f);
        Input.SetMouseButton(0, false);
        EngineLoop.Run(0.15f);
        // Released, it returns to about 1 within 0.15 s and then overshoots to 1.03 to 1.1 over
        // the next 0.35 s.
        Assert.InRange(button.localScale.x, 0.99f, 1.02f);
        EngineLoop.Run(0.35f);
        Assert.InRange(button.localScale.x, 1.03f, 1.1f);

        Assert.Equal(Vector2.zero, Find<tk2dCameraAnchor>().AnchorOffsetPixels);
        // OnGUI is called directly; it must leave the shared GUI skin's button font size at 67.
        Find<SystemDialogDemo>().OnGUI();
        Assert.Equal(67, GUI.skin.button.fontSize);
    }

    [Fact]
    public void PlatformControllersPickLayoutAndAtlasByScreen()
    {
        // 1024 × 768 is a 4:3 screen, which should keep the 4x3 objects, switch off Other and
        // select the "1x" tk2d platform.
        Screen.SetResolution(1024, 768, true);
        LoadScene(() =>
        {
            var root = new GameObject("Platform");
            root.AddComponent<PlatformController>().Set("objects4x3", root.Child("4x3")).Set("objectsOther", root.Child("Other"));
            new GameObject("Graphic").AddComponent<GraphicPlatformController>();
        });
        // An extra frame so that both controllers have run against the resolution set above.
        EngineLoop.Frame();
        Assert.NotNull(GameObject.Find("4x3"));
        Assert.False(GameObject.Find("Other") != null);
        Assert.Equal("1x", tk2dSystem.CurrentPlatform);
    }
}
