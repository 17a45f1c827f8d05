/*
 * Builds a SnowFigures scene by hand in the constructor and then launches the host, stages a
 * finished round of two items and loads the level. The scene has three figures with Ads, Free and
 * InApp status, and each figure owns two triangle point sets whose input comes from one shared
 * board. The tests tap figures through the game camera and drag simulated touches around the
 * triangles with Draw. They check where the camera moves, which sets are active, and which popups,
 * ads, purchases and level changes follow. Sets looks up a figure's point sets by its index, so
 * _figures and _sets must be filled in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using Advertisment;
using AppodealAds.Unity.Api;
using GameMechanicsStorage.PointsConnection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>FigureGameController + Figure + PointsConnection*, the buy popup, Win, back and home.</summary>
public class SnowFiguresTests : EngineTest
{
    /// <summary>
    /// _guiCamera sits far off at x 100 with depth 1, so taps on the back button go through it and
    /// never through the game camera.
    /// </summary>
    private Camera _camera, _guiCamera;
    private List<Figure> _figures;
    /// <summary>
    /// Holds one list per figure, and the list at index i belongs to _figures[i]; it is filled
    /// inside the scene callback when the level loads, not when the constructor runs.
    /// </summary>
    private List<List<PointsConnectionSet>> _sets = new List<List<PointsConnectionSet>>();
    private Transform _back;

    public SnowFiguresTests()
    {
        PreciseLocale.SetRegion("US");
        // The win popup prefab has to be registered before the level loads, because the first test
        // expects it to appear after both sets are drawn.
        Minigame.WinPopup();
        // Objects built inside Prefabs.Building are registered under a Resources path. The buy
        // popup gets both a FormBuy and a FormReward child so the tests can check which form is
        // active.
        using (Prefabs.Building())
        {
            GameObject buy = new GameObject("PopupBuyFullVersion");
            buy.AddComponent<PopupBuyFullVersion>().Set("_formBuy", buy.Child("FormBuy")).Set("_formReward", buy.Child("FormReward"));
            Resources.Register("Popups/PopupBuyFullVersion", buy);
        }
        // The win popup's back key leads to MinigameTransition, so that level needs a registered
        // scene in order to load.
        Minigame.EmptyScene(LevelId.MinigameTransition);
        // This callback only runs when LoadLevel builds the scene, so the fields it assigns stay
        // null until then.
        SceneManager.RegisterScene(LevelId.SnowFigures.ToString(), () =>
        {
            GameHost.SceneContext();
            _camera = Minigame.UiCamera();
            GameObject gui = new GameObject("GuiCamera");
            gui.transform.position = new Vector3(100, 0, -500);
            _guiCamera = gui.AddComponent<Camera>();
            _guiCamera.depth = 1;
            GameObject root = new GameObject("SnowFigures");
            FigureGameController game = root.AddComponent<FigureGameController>();
            // The back button stands at (94, 4) near the GUI camera at x 100. Its Back and Home
            // sprites are swapped by the controller; the ads test expects Home to show after the
            // first back tap.
            _back = root.At("Back", 94, 4);
            ButtonBackToFigureChoose back = _back.gameObject.AddComponent<ButtonBackToFigureChoose>().Set("_figureGame", game)
                .Set("_backSprite", _back.gameObject.Child("Back").AddComponent<tk2dSprite>()).Set("_homeSprite", _back.gameObject.Child("Home").AddComponent<tk2dSprite>());
            // The board is centred at x 30, where the game camera moves once a figure opens. Its
            // 20 by 12 collider spans x 20 to 40, which covers both sets at x 26 and 34 with a
            // spread of ±2.
            Transform board = root.At("Board", 30, 0, 10);
            board.gameObject.AddComponent<BoxCollider>().size = new Vector3(20, 12, 1);
            tk2dUIItem boardItem = board.gameObject.AddComponent<tk2dUIItem>();
            // The order Ads, Free, InApp fixes the figure indexes 0, 1 and 2 that the tests tap.
            FigureStatus[] statuses = { FigureStatus.Ads, FigureStatus.Free, FigureStatus.InApp };
            _figures = statuses.Select((status, i) =>
            {
                // The figures stand at x -4, 0 and 4 around the camera's start at x 0.
                GameObject go = root.At("Figure" + i, -4 + 4 * i, 0).gameObject;
                GameObject group = root.Child("Figure" + i + "Sets");
                // Every set of every figure uses the same boardItem, so only the active set reacts
                // to touches.
                List<PointsConnectionSet> sets = Enumerable.Range(0, 2).Select(s => Points(group, boardItem, s)).ToList();
                _sets.Add(sets);
                // Both bubbles are given to every figure. The tests treat a bubble that can no
                // longer be found as a sign that the figure has been unlocked.
                return go.AddComponent<Figure>().Set("_nodeGraph", sets).Set("_result", new List<tk2dSprite> { go.Child("Result").AddComponent<tk2dSprite>() })
                    .Set("_statusBubble", new List<GameObject> { go.Child("AdsBubble"), go.Child("InAppBubble") })
                    .Set("_iApStatus", status).Set("_figureController", game);
            }).ToList();
            game.Set("_nodeGraphs", _figures).Set("_camera", _camera.transform).Set("_btnBack", back)
                .Set("_uiCamera", gui.AddComponent<tk2dUICamera>()).Set("_spawner", Minigame.Spawner(root, root.At("SpawnPoint", -6, -3)));
        });
        GameHost.Launch();
        Minigame.FinishedRound(2);
        LoadLevel(LevelId.SnowFigures);
        // Half a second of frames lets the scene finish starting before each test begins.
        EngineLoop.Run(0.5f);
    }

    /// <summary>
    /// These are the triangle's vertices relative to the centre of a set; Points shifts them per
    /// set.
    /// </summary>
    private static readonly Vector3[] Triangle = { new Vector3(0, 2), new Vector3(2, -1.5f), new Vector3(-2, -1.5f) };

    /// <summary>Set s: a triangle of points left or right of x = 30, its input on the board.</summary>
    private PointsConnectionSet Points(GameObject figure, tk2dUIItem board, int s)
    {
        GameObject go = figure.Child("Set" + s);
        GameObject points = go.Child("Points");
        List<PointsConnectionSegment> segments = Triangle.Select((p, k) =>
        {
            // Set 0 is centred at x 26 and set 1 at x 34. For example, set 0, point 1 lands at 30
            // - 4 + 2 = 28 with y -1.5, and set 1, point 0 lands at (34, 2).
            Transform t = points.At("Point" + k, 30 + (s == 0 ? -4 : 4) + p.x, p.y);
            Transform sprite = t.gameObject.Child("Sprite").transform;
            GameObject line = t.gameObject.Child("Line");
            return t.gameObject.AddComponent<PointsConnectionSegment>().Set("_parentSprite", sprite).Set("_connectingLineTransform", line.transform)
                .Set("_connectingLineSprite", line.AddComponent<tk2dSlicedSprite>()).Set("_inner", sprite.gameObject.Child("Inner").AddComponent<tk2dSprite>())
                .Set("_outline", sprite.gameObject.Child("Outline").AddComponent<tk2dSprite>());
        }).ToList();
        PointsConnectionSet set = go.AddComponent<PointsConnectionSet>().Set("_segments", segments).Set("_segmentsParent", points);
        // A layer mask of -1 lets the input hit every layer. It uses the game camera's tk2dCamera,
        // the same camera Draw uses to turn points into screen positions.
        go.AddComponent<PointsConnectionInput>().Set("_camera", _camera.GetComponent<tk2dCamera>()).Set("_layerMask", (LayerMask)(-1))
            .Set("_uiItem", board).Set("_strokeSet", set);
        return set;
    }

    /// <summary>
    /// This only works because _figures and _sets were built in the same order.
    /// </summary>
    private List<PointsConnectionSet> Sets(Figure figure) => _sets[_figures.IndexOf(figure)];

    /// <summary>A finger on the first point, over the others and back to the first, lifted.</summary>
    private void Draw(PointsConnectionSet set)
    {
        // Passing true includes inactive children, and the segments come back in child order,
        // Point0 to Point2.
        Vector3[] points = set.GetComponentsInChildren<PointsConnectionSegment>(true).Select(p => p.transform.position).ToArray();
        // The stroke begins on the first point, and each touch phase runs two frames so the input
        // can take it in.
        Input.SetTouches(new Touch { position = _camera.WorldToScreenPoint(points[0]), phase = TouchPhase.Began });
        EngineLoop.RunFrames(2);
        // The finger moves over the remaining points and then back to the first point, which
        // closes the triangle.
        foreach (Vector3 p in points.Skip(1).Append(points[0]))
        {
            Input.SetTouches(new Touch { position = _camera.WorldToScreenPoint(p), phase = TouchPhase.Moved });
            EngineLoop.RunFrames(2);
        }
        Input.SetTouches(new Touch { position = _camera.WorldToScreenPoint(points[0]), phase = TouchPhase.Ended });
        EngineLoop.RunFrames(2);
        // Clearing the touches leaves later frames with no finger down.
        Input.SetTouches();
    }

    private static LevelId Level => Resolve<LevelChanger>().CurrentLevel;

    [Fact]
    public void AFreeFigureOpensItsSetsAreConnectedInTurnAndTheWinPopupLeadsToTheTransition()
    {
        // Before any figure is opened, all six sets start inactive.
        Assert.All(_sets.SelectMany(s => s), s => Assert.False(s.gameObject.activeSelf));
        // The Free figure opens without a popup, and the camera moves over to the board at x 30.
        Tap(_camera, _figures[1].transform.position);
        EngineLoop.Run(1.2f);
        Assert.Equal(30f, _camera.transform.position.x);
        List<PointsConnectionSet> sets = Sets(_figures[1]);
        Assert.True(sets[0].IsStrokingActive);
        // The second set stays hidden until the first set is complete.
        Assert.False(sets[1].gameObject.activeSelf);

        Draw(sets[0]);
        Assert.True(sets[0].IsComplete);
        Assert.True(sets[1].IsStrokingActive);
        Assert.False(Resolve<PopupManager>().IsAnyPopupsOpened);
        Draw(sets[1]);
        Assert.True(sets[1].IsComplete);
        Assert.True(_figures[1].transform.Find("Result").gameObject.activeSelf);

        // After 2.5 seconds the win popup is showing, and the prefs record figure index 1 and
        // transition stage 2 for the next scene.
        EngineLoop.Run(2.5f);
        Assert.NotNull(Object.FindObjectOfType<PopupWin>());
        Assert.Equal(1, PlayerPrefs.GetInt("CreatedFigureIndex"));
        Assert.Equal(2, PlayerPrefs.GetInt("TransitionLevel"));
        // The back key on the win popup leads to MinigameTransition.
        Minigame.BackKey();
        Assert.True(EngineLoop.RunUntil(() => Level == LevelId.MinigameTransition, 3f));
    }

    [Fact]
    public void AnAdsFigureOpensOnlyAfterAWatchedRewardedAdThenBackAndHomeGoToTheMainMenu()
    {
        // MainMenu is registered here so that the Home tap can load it.
        Minigame.EmptyScene(LevelId.MainMenu);
        Tap(_camera, _figures[0].transform.position);
        EngineLoop.Run(0.5f);
        // An Ads figure opens the buy popup on its reward form instead of opening the figure.
        Assert.True(Object.FindObjectOfType<PopupBuyFullVersion>().transform.Find("FormReward").gameObject.activeSelf);
        Assert.True(Resolve<AdvertismentController>().Show(AdType.Rewarded, "Common.UnlockCharacter"));
        // When the first ad finishes with false, the figure stays locked: the popup closes, the
        // bubble stays and the camera stays at x 0.
        Assert.True(Appodeal.FinishShownAd(false));
        EngineLoop.Run(1.2f);
        Assert.False(Resolve<PopupManager>().IsAnyPopupsOpened);
        Assert.NotNull(_figures[0].transform.Find("AdsBubble"));
        Assert.Equal(0f, _camera.transform.position.x);

        Tap(_camera, _figures[0].transform.position);
        EngineLoop.Run(0.5f);
        Assert.True(Resolve<AdvertismentController>().Show(AdType.Rewarded, "Common.UnlockCharacter"));
        // When the second ad finishes with the default argument, the bubble is removed and the
        // figure opens.
        Assert.True(Appodeal.FinishShownAd());
        EngineLoop.Run(1.2f);
        Assert.False(Resolve<PopupManager>().IsAnyPopupsOpened);
        Assert.Null(_figures[0].transform.Find("AdsBubble"));
        Assert.Equal(30f, _camera.transform.position.x);
        Assert.True(Sets(_figures[0])[0].IsStrokingActive);

        // The first back tap returns the camera to x 0, hides the open set and switches the button
        // to Home.
        Tap(_guiCamera, _back.position);
        EngineLoop.Run(1.2f);
        Assert.Equal(0f, _camera.transform.position.x);
        Assert.False(Sets(_figures[0])[0].gameObject.activeSelf);
        Assert.True(_back.Find("Home").gameObject.activeSelf);

        // The second tap shows a fullscreen ad and loads MainMenu; the ad is finished afterwards
        // so that the run ends without an open ad.
        Tap(_guiCamera, _back.position);
        Assert.True(Appodeal.IsFullscreenAdShown);
        Assert.True(EngineLoop.RunUntil(() => Level == LevelId.MainMenu, 3f));
        Appodeal.FinishShownAd();
        EngineLoop.Run(0.5f);
    }

    [Fact]
    public void AnInAppFigureStaysClosedWhenDeclinedAndAPurchaseOpensItAndUnlocksEveryFigure()
    {
        // An InApp figure opens the buy popup on its buy form, and the back key declines it.
        Tap(_camera, _figures[2].transform.position);
        EngineLoop.Run(0.5f);
        Assert.True(Object.FindObjectOfType<PopupBuyFullVersion>().transform.Find("FormBuy").gameObject.activeSelf);
        Minigame.BackKey();
        EngineLoop.Run(0.5f);
        Assert.False(Resolve<PopupManager>().IsAnyPopupsOpened);
        Assert.NotNull(_figures[2].transform.Find("InAppBubble"));
        Assert.Equal(0f, _camera.transform.position.x);

        Tap(_camera, _figures[2].transform.position);
        EngineLoop.Run(0.5f);
        // Buying full_version closes the popup, removes the AdsBubble from all three figures and
        // opens the tapped figure.
        GooglePlayBilling.BillingClient.TestPurchase("full_version");
        EngineLoop.Run(1.2f);
        Assert.False(Resolve<PopupManager>().IsAnyPopupsOpened);
        Assert.All(_figures, f => Assert.Null(f.transform.Find("AdsBubble")));
        Assert.Equal(30f, _camera.transform.position.x);
        Assert.True(Sets(_figures[2])[0].IsStrokingActive);
    }
}
