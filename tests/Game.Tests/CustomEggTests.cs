/*
 * Builds the EasterEggCustom and ChooseCharacter scenes from code and runs one end-to-end test of
 * sticker customisation. Register must run after GameHost.Launch, because it resolves the config
 * holders, and before LoadLevel, because it registers the scene builders. The builders fill
 * _camera, _free, _paid, _paidLock and _shelfPivots each time their level loads, and the test
 * reads them afterwards. The test drags stickers on and off the egg, checks that a purchase
 * unlocks the paid sticker, saves the egg, and then checks the stickers on the shelf egg and on
 * every catch-game egg. The static Drag and Near helpers are shared with CustomTreeTests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The EasterEggCustom scene, CustomEggSceneController with a free and a paid sticker and the save button.</summary>
public class CustomEggTests : EngineTest
{
    /// <summary>
    /// Camera of the custom-egg scene, used to turn world points into screen positions when
    /// dragging; it stays unset until EasterEggCustom loads.
    /// </summary>
    private Camera _camera;
    private CustomEggSticker _free, _paid;
    private GameObject _paidLock;
    /// <summary>
    /// Pivots of the ChooseCharacter shelf, filled when that level loads; the test expects the
    /// saved egg under the first one.
    /// </summary>
    private List<Transform> _shelfPivots;

    /// <summary>A sticker 1x1 unit with a raycast point at each corner.</summary>
    private static CustomEggSticker Sticker(GameObject go, EasterEggStickerID id, bool paid)
    {
        tk2dSprite sprite = go.AddComponent<tk2dSprite>();
        // Crossing the two offset lists gives four corner points: (-0.3,-0.3), (-0.3,0.3),
        // (0.3,-0.3) and (0.3,0.3).
        List<Transform> points = new[] { -0.3f, 0.3f }.SelectMany(x => new[] { -0.3f, 0.3f }.Select(y =>
        {
            // Each point is a child of the sticker, so the points move with it wherever it is
            // dragged.
            Transform point = go.Child("Point").transform;
            point.localPosition = new Vector3(x, y, 0);
            return point;
        })).ToList();
        return go.AddComponent<CustomEggSticker>().Set("_stickerId", id).Set("_sprite", sprite).Set("_raycastPoints", points).Set("_paid", paid);
    }

    private void Register()
    {
        CustomEggEggController egg, other;
        ChooseCharacterEggController shelfEgg;
        Dictionary<EasterEggStickerID, CustomEggSticker> stickers = new Dictionary<EasterEggStickerID, CustomEggSticker>();
        // The egg, its copy, the shelf egg and the sticker prefabs are made inside the
        // Prefabs.Building scope, apart from the objects the scene builder creates later.
        using (Prefabs.Building())
        {
            GameObject go = new GameObject("CustomEgg");
            go.AddComponent<tk2dSprite>();
            // This collider is 3 by 4 units, so it spans x -1.5 to 1.5 and y -2 to 2; the drag
            // targets in the test are chosen against these bounds.
            go.AddComponent<BoxCollider>().size = new Vector3(3, 4, 1);
            egg = go.AddComponent<CustomEggEggController>().Set("_eggCenter", go.Child("Center").transform);
            // The copy is renamed and given to every egg id except Egg_03, so the later check for
            // the name "CustomEgg(Clone)" shows that the chosen id spawned its own prefab.
            other = Object.Instantiate(egg);
            other.name = "OtherEgg";
            shelfEgg = new GameObject("ShelfEgg").AddComponent<ChooseCharacterEggController>();
            stickers[EasterEggStickerID.Sticker_01] = Sticker(new GameObject("Sticker1"), EasterEggStickerID.Sticker_01, false);
            stickers[EasterEggStickerID.Sticker_02] = Sticker(new GameObject("Sticker2"), EasterEggStickerID.Sticker_02, true);
        }
        Resolve<EasterEggsConfigHolder>().EasterEggsConfig.ForEach(c => c.Set("_eggPrefabCustomizable", c.EggId == EasterEggID.Egg_03 ? egg : other).Set("_eggPrefabOnShelf", shelfEgg));
        // Only config entries whose id has a built sticker receive a prefab; the other entries are
        // left as they are.
        Resolve<EasterStickerConfigHolder>().EasterStickerConfigs.Where(c => stickers.ContainsKey(c.StickerId)).ToList().ForEach(c => c.StickerPrefab = stickers[c.StickerId]);

        // The callback runs on every load of the level, so the fields are rebuilt each time.
        SceneManager.RegisterScene(LevelId.EasterEggCustom.ToString(), () =>
        {
            GameHost.SceneContext();
            _camera = Minigame.UiCamera();
            GameObject root = new GameObject("CustomEgg");
            CustomEggSceneController controller = root.AddComponent<CustomEggSceneController>().Set("_eggPivot", Minigame.At(root, "EggPivot", 0, 0));
            GameObject panel = root.Child("Stickers");
            panel.transform.position = new Vector3(6, 0, -1);
            _free = Sticker(Minigame.At(panel, "Sticker1", 6, 2, -1).gameObject, EasterEggStickerID.Sticker_01, false);
            _paid = Sticker(Minigame.At(panel, "Sticker2", 6, -1, -1).gameObject, EasterEggStickerID.Sticker_02, true);
            // The lock sits at z -2, in front of the paid sticker at z -1. The test expects it to
            // be active until a purchase.
            _paidLock = Minigame.At(panel, "Lock", 6.5f, -1.5f, -2).gameObject;
            _paidLock.AddComponent<FreeVersionElement>();
            // The test taps this save button at (-7, -4), and it leads to ChooseCharacter.
            Minigame.At(root, "Save", -7, -4).gameObject.AddComponent<CustomEggSaveConfigButton>().Set("_levelId", LevelId.ChooseCharacter);
            CatchTheEggsTests.Bind(root, null, controller);
        });
        SceneManager.RegisterScene(LevelId.ChooseCharacter.ToString(), () =>
        {
            GameHost.SceneContext();
            GameObject shelf = new GameObject("EasterShelf");
            // Three pivots at x 0, 2 and 4.
            _shelfPivots = Enumerable.Range(0, 3).Select(i => Minigame.At(shelf, "Pivot" + i, i * 2, 0)).ToList();
            shelf.AddComponent<EasterShelf>().Set("_eggsPivots", _shelfPivots);
        });
    }

    /// <summary>Presses on a world point, moves the pointer to another and lets go (tk2d input).</summary>
    internal static void Drag(Camera camera, Vector3 from, Vector3 to)
    {
        // Press, move and release each get their own frame, so they are seen as separate input
        // states. The final half second lets any return or slide movement finish before the caller
        // asserts.
        Input.SetMousePosition(camera.WorldToScreenPoint(from));
        Input.SetMouseButton(0, true);
        EngineLoop.Frame();
        Input.SetMousePosition(camera.WorldToScreenPoint(to));
        EngineLoop.RunFrames(2);
        Input.SetMouseButton(0, false);
        EngineLoop.Frame();
        EngineLoop.Run(0.5f);
    }

    private void Drag(Vector3 from, Vector3 to) => Drag(_camera, from, to);

    /// <summary>
    /// Float positions are compared within 0.001 rather than exactly.
    /// </summary>
    internal static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.001f, "expected " + expected + " got " + actual);

    [Fact]
    public void StickersStickOrGoBackPaidOnesUnlockWithAPurchaseAndTheSavedEggShows()
    {
        GameHost.Launch();
        Register();
        // This must be set before the load; Register mapped Egg_03 to the named egg prefab.
        GameSettings.ChooseEggId = EasterEggID.Egg_03;
        LoadLevel(LevelId.EasterEggCustom);
        EngineLoop.Frame();
        CustomEggEggController egg = Object.FindObjectOfType<CustomEggEggController>();
        Assert.Equal("CustomEgg(Clone)", egg.name);
        Assert.Equal(Vector3.zero, egg.transform.position);
        // The home positions are recorded before any drag, so a returned sticker can be checked
        // against them.
        Vector3 freeHome = _free.transform.position, paidHome = _paid.transform.position;

        // Dropped on the egg it sticks; dragged off the egg it goes back to the panel.
        Drag(freeHome, new Vector3(-0.5f, 1, 0));
        Assert.Same(egg.transform, _free.transform.parent);
        // The stuck sticker is expected 0.01 in front of the egg, at z -0.01.
        Near(new Vector3(-0.5f, 1, -0.01f), _free.transform.localPosition);
        Assert.Equal(new[] { _free }, egg.Stickers);
        // The point (-4, -4) lies outside the egg collider's -1.5..1.5 by -2..2 area, so the
        // sticker is expected to return home.
        Drag(_free.transform.position, new Vector3(-4, -4, 0));
        Assert.NotSame(egg.transform, _free.transform.parent);
        Near(freeHome, _free.transform.position);
        Assert.Empty(egg.Stickers);
        // The free sticker is put back on the egg so that it is included in the save.
        Drag(freeHome, new Vector3(-0.5f, 1, 0));

        // The paid sticker is faded and can't be taken until something is bought.
        Assert.Equal(0.2f, _paid.GetComponent<tk2dSprite>().color.a, 3);
        Assert.True(_paidLock.activeSelf);
        Drag(paidHome, new Vector3(0, -1, 0));
        Near(paidHome, _paid.transform.position);
        // Buying "full_version" is expected to restore full alpha and hide the lock.
        GooglePlayBilling.BillingClient.TestPurchase("full_version");
        EngineLoop.Frame();
        Assert.Equal(1f, _paid.GetComponent<tk2dSprite>().color.a, 3);
        Assert.False(_paidLock.activeSelf);
        // Dropped over the egg's edge it slides onto the egg.
        Drag(paidHome, new Vector3(1.35f, -1, 0));
        Assert.Same(egg.transform, _paid.transform.parent);
        Assert.InRange(_paid.transform.localPosition.x, 1.1f, 1.2f);

        Tap(_camera, new Vector3(-7, -4, 0));
        Assert.False(GameSettings.CanShowNewEgg);
        EasterEggData saved = Assert.Single(GameSettings.SavedEggsConfig);
        Assert.Equal(EasterEggID.Egg_03, saved.EggId);
        // Stickers are expected to be saved in the order they were stuck: free first, then paid.
        Assert.Equal(new[] { EasterEggStickerID.Sticker_01, EasterEggStickerID.Sticker_02 }, saved.StickerData.Select(s => s.StickerID));
        // Waits up to 10 s of game time for the level change to finish.
        Assert.True(EngineLoop.RunUntil(() => Resolve<LevelChanger>().CurrentLevel == LevelId.ChooseCharacter && !Resolve<LevelChanger>().IsLoading, 10f));
        EngineLoop.Frame();

        // On the Easter shelf the egg stands on the first pivot with its stickers where they were put.
        ChooseCharacterEggController shelfEgg = Assert.Single(Object.FindObjectsOfType<ChooseCharacterEggController>());
        Assert.Same(_shelfPivots[0], shelfEgg.transform.parent);
        Assert.Equal(saved.StickerData.Select(s => s.Position), shelfEgg.GetComponentsInChildren<CustomEggSticker>().Select(s => s.transform.localPosition));

        // In the catch game (its eggs all of this id here) every egg carries them too.
        EasterEggsConfigHolder eggConfigs = Resolve<EasterEggsConfigHolder>();
        // Only the Egg_03 configs are kept, so every egg the catch game spawns is the customised
        // one.
        eggConfigs.Set("_easterEggsConfig", eggConfigs.EasterEggsConfig.Where(c => c.EggId == EasterEggID.Egg_03).ToList());
        CatchTheEggsTests.Register();
        LoadLevel(LevelId.EasterGame);
        EngineLoop.Frame();
        CatchTheEggsEggController[] eggs = Object.FindObjectsOfType<CatchTheEggsEggController>();
        // Ten eggs are expected, and each must carry the saved sticker positions.
        Assert.Equal(10, eggs.Length);
        Assert.All(eggs, e => Assert.Equal(saved.StickerData.Select(s => s.Position), e.GetComponentsInChildren<CustomEggSticker>().Select(s => s.transform.localPosition)));
    }
}
