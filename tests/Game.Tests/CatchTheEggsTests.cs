/*
 * Builds the Easter egg-catching scene in code and plays it by tapping the turn buttons. Register
 * makes the egg, crash-effect and Win-popup templates, points every egg config at that egg, and
 * registers a scene builder. The builder lays out the character with its basket, two shelves, the
 * buttons, the progress bar and the counter, then binds them for injection. The built objects go
 * into static fields that NextThrow and the tests read, so Start must run first. NextThrow waits
 * for a shelf to throw, then taps until the character faces the wanted side, so the egg is caught
 * or missed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

/// <summary>The EasterGame scene, CatchTheEggsSceneController with two shelves, the basket and the turn buttons.</summary>
public class CatchTheEggsTests : EngineTest
{
    /// <summary>
    /// These are static so the static Register and Start can fill them. Each test's Start rebuilds
    /// the scene and overwrites them.
    /// </summary>
    private static Camera _camera;
    private static List<CatchTheEggsShelf> _shelves;
    private static CatchTheEggsCharacterController _character;
    private static tk2dUIProgressBar _bar;
    private static TMPro.TextMeshPro _counter;

    /// <summary>
    /// These positions are used both to place the buttons and to tap them, so the taps always land
    /// on the buttons.
    /// </summary>
    private static readonly Vector3 LeftButton = new Vector3(-7, -4, 0), RightButton = new Vector3(7, -4, 0);

    internal static void Bind(GameObject go, string id, params Component[] components)
    {
        ZenjectBinding binding = go.AddComponent<ZenjectBinding>();
        // The listed components are bound into the scene container. An identifier, when given,
        // makes them injectable only under that id.
        binding.Components = components;
        if (id != null) binding.Identifier = id;
    }

    /// <summary>The throwable egg prefab for every egg id and the EasterGame scene (after GameHost.Launch).</summary>
    internal static void Register(bool bird = false)
    {
        CatchTheEggsEggController egg;
        using (Prefabs.Building())
        {
            GameObject particles = new GameObject("CrushParticles");
            particles.AddComponent<ParticleSystem>();
            GameObject omelette = new GameObject("Omelette");
            omelette.AddComponent<CatchTheEggCrashOmhlete>().Set("_protein", omelette.Child("Protein").transform)
                .Set("_yellowPart", omelette.Child("Yellow").AddComponent<tk2dSprite>()).Set("_whitePart", omelette.Child("White").AddComponent<tk2dSprite>());
            GameObject go = new GameObject("Egg");
            go.AddComponent<tk2dSprite>();
            go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.6f, 1);
            // The bird flag picks the single crash effect: a flying bird, or the omelette with its
            // yolk, white and protein parts.
            egg = go.AddComponent<CatchTheEggsEggController>().Set("_crushParticles", particles.GetComponent<ParticleSystem>())
                .Set("_crushEffects", new List<Transform> { bird ? new GameObject("Bird").AddComponent<CatchTheEggsCrashEggBird>().transform : omelette.transform });
            GameObject win = new GameObject("PopupWin");
            win.AddComponent<PopupWin>().Set("miuAnimation", win.AddComponent<tk2dSpriteAnimator>());
            Resources.Register("Popups/PopupWin", win);
        }
        // All egg ids share this one throwable egg, so any egg a shelf throws uses it.
        Project.Resolve<EasterEggsConfigHolder>().EasterEggsConfig.ForEach(c => c.Set("_eggPrefabThrowable", egg));

        SceneManager.RegisterScene(LevelId.EasterGame.ToString(), () =>
        {
            GameHost.SceneContext();
            _camera = Minigame.UiCamera();
            GameObject root = new GameObject("CatchTheEggs");
            GameObject cat = root.Child("Character");
            // The basket sits at local x -2 under a character at x 0. That puts it at world x -2
            // while unflipped and x 2 when the character's x scale is negative, which is the x of
            // each shelf's last path points.
            cat.transform.position = new Vector3(0, -3, 0);
            GameObject basketGo = cat.Child("Basket");
            basketGo.transform.localPosition = new Vector3(-2, 0, 0);
            BoxCollider trigger = basketGo.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            // The trigger is 20 deep, so a falling egg enters it whatever its z.
            trigger.size = new Vector3(2, 1.5f, 20);
            CatchTheEggsBasketController basket = basketGo.AddComponent<CatchTheEggsBasketController>()
                .Set("_eggsPivots", Enumerable.Range(0, 3).Select(i => Minigame.At(basketGo, "Pivot" + i, -2.4f + i * 0.4f, -3)).ToList());
            _character = cat.AddComponent<CatchTheEggsCharacterController>().Set("_basketController", basket).Set("_animator", cat.AddComponent<Animator>());
            _shelves = new List<CatchTheEggsShelf> { Shelf(root, -1), Shelf(root, 1) };

            // Both buttons use the same component type, and only _direction sets which way each
            // one turns.
            Minigame.At(root, "LeftButton", LeftButton.x, LeftButton.y).gameObject.AddComponent<CatchTheEggsLeftMovementButton>().Set("_direction", CatchTheEggsMovementButtonDirection.Left);
            Minigame.At(root, "RightButton", RightButton.x, RightButton.y).gameObject.AddComponent<CatchTheEggsLeftMovementButton>().Set("_direction", CatchTheEggsMovementButtonDirection.Right);

            _bar = root.Child("ProgressBar").AddComponent<tk2dUIProgressBar>();
            _counter = root.Child("Counter").AddComponent<TMPro.TextMeshPro>();
            CatchTheEggsSceneController controller = root.Child("SceneController").AddComponent<CatchTheEggsSceneController>();
            // The character, the scene controller and both shelves are bound without an id. The
            // bar and the counter are bound under ids, so each is injected only where that id is
            // requested.
            Bind(root, null, _character, controller, _shelves[0], _shelves[1]);
            Bind(root, "ProgressBar", _bar);
            Bind(root, "ProgressBarCounter", _counter);
        });
    }

    /// <summary>A shelf on the left (side -1) or right: five egg pivots, a hand, and a throw path through the basket's place on that side.</summary>
    private static CatchTheEggsShelf Shelf(GameObject root, int side)
    {
        GameObject go = root.Child(side < 0 ? "LeftShelf" : "RightShelf");
        // Side -1 puts the five pivots at x -5.5, -6, -6.5, -7 and -7.5, and the path through (-3,
        // 1), (-2, -1) and (-2, -6); side 1 mirrors them. The last leg runs at x -2 and passes y
        // -3, the basket's height.
        return go.AddComponent<CatchTheEggsShelf>().Set("_charAnimator", go.AddComponent<Animator>())
            .Set("_eggsPivots", Enumerable.Range(0, 5).Select(i => Minigame.At(go, "Pivot" + i, side * (5.5f + i * 0.5f), 3)).ToList())
            .Set("_eggHandPivot", Minigame.At(go, "Hand", side * 4, 2))
            .Set("_eggThrowPath", new List<Transform> { Minigame.At(go, "Path0", side * 3, 1), Minigame.At(go, "Path1", side * 2, -1), Minigame.At(go, "Path2", side * 2, -6) });
    }

    private static void Start(bool bird = false)
    {
        // The host is launched before Register, because Register resolves the egg configs from it.
        GameHost.Launch();
        Register(bird);
        LoadLevel(LevelId.EasterGame);
        // One frame lets the scene's components start before a test reads them.
        EngineLoop.Frame();
    }

    /// <summary>
    /// A positive x scale keeps the basket on its local -2 side, which is the left.
    /// </summary>
    private static bool BasketOnLeft => _character.transform.localScale.x > 0;

    /// <summary>
    /// Waits for the next throw and taps the button that turns the basket toward (or away from) it;
    /// returns at once when an egg still in flight fills the bar first (no more throws then).
    /// </summary>
    private static void NextThrow(bool catchIt)
    {
        // A full bar means the game is won and no further throw will come, so the wait ends on
        // either. The 0.999 threshold allows for float error after ten 0.1 steps.
        Assert.True(EngineLoop.RunUntil(() => _shelves.Any(s => s.ThrowAnimationInProgress) || _bar.Value >= 0.999f, 5f), "no egg thrown");
        if (_bar.Value >= 0.999f) return;
        CatchTheEggsShelf shelf = _shelves.First(s => s.ThrowAnimationInProgress);
        // For example, a throw from the left shelf with catchIt true gives left = true. With
        // catchIt false it gives false, which turns the basket right, away from the egg.
        bool left = (shelf == _shelves[0]) == catchIt;
        // A turn is ignored while a caught egg still slides into the basket: the player taps again.
        for (int i = 0; i < 10 && BasketOnLeft != left; i++) Tap(_camera, left ? LeftButton : RightButton);
        // This fails if ten taps did not turn the character to the wanted side.
        Assert.Equal(left, BasketOnLeft);
    }

    [Fact]
    public void ThrownEggsAreCaughtOrBreakAndTenCaughtWin()
    {
        Start();
        // Each shelf starts with five eggs, and the counter shows ten eggs to catch.
        Assert.All(_shelves, s => Assert.Equal(5, s.GetComponentsInChildren<CatchTheEggsEggController>().Length));
        Assert.Equal("10", _counter.text);

        // Turned away: the egg falls to the end of its path and breaks with its effect; the shelf gets a new egg.
        NextThrow(false);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<CatchTheEggCrashOmhlete>() != null, 3f), "no broken egg");
        Assert.NotNull(Object.FindObjectOfType<ParticleSystem>());
        // A miss leaves the crash effect and particles and sets the character's Sad flag.
        Assert.True(_character.GetComponent<Animator>().GetBool("Sad"));
        EngineLoop.Run(0.5f);
        // Half a second later the shelf has refilled, so ten eggs exist again, and the miss has
        // not moved the bar.
        Assert.Equal(10, Object.FindObjectsOfType<CatchTheEggsEggController>().Length);
        Assert.Equal(0f, _bar.Value);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<CatchTheEggCrashOmhlete>() == null, 2f), "the effect stays");

        // Turned toward it: caught into the basket and counted (an egg from the side it faced may already be in).
        float before = _bar.Value;
        NextThrow(true);
        Assert.True(EngineLoop.RunUntil(() => _bar.Value > before, 3f), "egg not caught");
        // Each catch adds 0.1 to the bar, compared to three decimals.
        Assert.Equal(before + 0.1f, _bar.Value, 3);
        // The counter shows the eggs still to catch: at bar 0.3 it is 10 - 3, so "7".
        Assert.Equal((10 - Mathf.RoundToInt(_bar.Value * 10)).ToString(), _counter.text);
        CatchTheEggsEggController inBasket = _character.GetComponentInChildren<CatchTheEggsEggController>();
        // The caught egg is parented under the character and snapped to its pivot with no offset
        // and no rotation.
        Assert.Equal(Vector3.zero, inBasket.transform.localPosition);
        Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, inBasket.transform.localRotation), 1);
        Assert.True(_character.GetComponent<Animator>().GetBool("Happy"));

        // Catches continue until the bar is full. NextThrow returns at once if an egg already in
        // flight filled it.
        while (_bar.Value < 0.999f)
        {
            before = _bar.Value;
            NextThrow(true);
            Assert.True(EngineLoop.RunUntil(() => _bar.Value > before, 3f), "egg not caught");
        }
        Assert.Equal("0", _counter.text);
        PopupManager popups = Resolve<PopupManager>();
        // The Win popup is not shown at the moment the bar fills; it appears within 2.5 s.
        Assert.False(popups.IsAnyPopupsOpened);
        Assert.True(EngineLoop.RunUntil(() => popups.IsAnyPopupsOpened, 2.5f), "no Win popup");
        Assert.NotNull(Object.FindObjectOfType<PopupWin>());
        EngineLoop.Run(5f);
        // No shelf throws after the win, even 5 s later.
        Assert.DoesNotContain(_shelves, s => s.ThrowAnimationInProgress);
    }

    [Fact]
    public void APopupPausesTheThrowingUntilItCloses()
    {
        // The popup is registered before Start so that the popup manager can open it.
        using (Prefabs.Building())
        {
            GameObject popup = new GameObject("PopupCustomEggConfirmExit");
            popup.AddComponent<PopupCustomEggConfirmExit>();
            Resources.Register("Popups/PopupCustomEggConfirmExit", popup);
        }
        Start();
        Assert.True(EngineLoop.RunUntil(() => _shelves.Any(s => s.ThrowAnimationInProgress), 5f));
        // 0.3 s into the throw the egg is in the air. It is found as the only egg with z below -1,
        // and Single fails if there is not exactly one.
        EngineLoop.Run(0.3f);
        Transform flying = Object.FindObjectsOfType<CatchTheEggsEggController>().Single(e => e.transform.position.z < -1).transform;
        PopupManager popups = Resolve<PopupManager>();
        popups.ShowPopup(PopupId.CustomEggConfirmExit);
        // The popup takes effect by the next frame. From then on the egg must stay where it is for
        // 4 s, with no throw, no break and the character's animator at speed 0.
        EngineLoop.Frame();
        Vector3 stopped = flying.position;
        EngineLoop.Run(4f);
        Assert.Equal(stopped, flying.position);
        Assert.DoesNotContain(_shelves, s => s.ThrowAnimationInProgress);
        Assert.Null(Object.FindObjectOfType<CatchTheEggCrashOmhlete>());
        Assert.Equal(0f, _character.GetComponent<Animator>().speed);

        popups.ClosePopup();
        // Closing the popup restores the animator speed. The egg then either finishes and is
        // destroyed (null) or lands under the basket, and throwing restarts.
        Assert.True(EngineLoop.RunUntil(() => _character.GetComponent<Animator>().speed == 1f, 1f));
        Assert.True(EngineLoop.RunUntil(() => flying == null || flying.GetComponentInParent<CatchTheEggsBasketController>() != null, 3f), "the egg stays in the air");
        Assert.True(EngineLoop.RunUntil(() => _shelves.Any(s => s.ThrowAnimationInProgress), 3f), "throwing did not resume");
    }

    [Fact]
    public void ABrokenEggsBirdFliesOffFacingWhereItGoes()
    {
        Start(bird: true);
        NextThrow(false);
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<CatchTheEggsCrashEggBird>() != null, 3f), "no bird");
        Transform bird = Object.FindObjectOfType<CatchTheEggsCrashEggBird>().transform;
        // Two frames give one movement step: the bird rises, and its forward points within 1
        // degree of that step.
        EngineLoop.Frame();
        Vector3 from = bird.position;
        EngineLoop.Frame();
        Assert.True(bird.position.y > from.y);
        Assert.InRange(Vector3.Angle(bird.position - from, bird.forward), 0f, 1f);
        // The bird is destroyed within 3 s.
        Assert.True(EngineLoop.RunUntil(() => bird == null, 3f), "the bird stays");
    }
}
