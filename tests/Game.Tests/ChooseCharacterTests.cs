/*
 * Builds the ChooseCharacter hall in code and checks the round flow through it. StartHall
 * registers popup templates and scene builders, launches the host and fills the config assets with
 * built prefabs. It then applies a test's saved state and only after that loads the hall, because
 * the hall reads that state while loading. The scene builder stores the camera, scroll, shelves,
 * panel items, door waypoints and Easter shelf in fields. The lookup helpers (Cat, ShelfOf,
 * Button, On, Centred and TapShelfButton) read those fields. Each test then waits on the engine
 * loop for walks, popups and level changes, closing popups with Decline.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ChooseCharacter.Panel;
using ChooseCharacter.Shelf;
using Shopping.Categories;
using Shopping.Character;
using Shopping.Config;
using Shopping.Products;
using Shopping.ShoppingList;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValtaRix.Games.UnlockShelf;
using ValtaRix.Modules.Popup.Popups.StoreRepair;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;
using ShelfProduct = ChooseCharacter.Products.BaseProduct;

/// <summary>The ChooseCharacter hall, choosing a character, the panel, round rewards, eggs.</summary>
public class ChooseCharacterTests : EngineTest
{
    /// <summary>
    /// Each shelf gets this many ice sprites, and the unlock game takes this many taps on the ice.
    /// </summary>
    private const int IceParts = 3;
    /// <summary>
    /// There is one shelf per category except None, laid out in enum order.
    /// </summary>
    private static readonly CategoryIDs[] Categories = Enum.GetValues(typeof(CategoryIDs)).Cast<CategoryIDs>()
        .Where(c => c != CategoryIDs.None).ToArray();

    // The hall's objects, set when the scene is built.
    private ChooseCharacterController _controller;
    private tk2dUIScrollableArea _scroll;
    private readonly List<ChooseCharacterShelf> _shelves = new List<ChooseCharacterShelf>();
    private readonly List<ChooseCharacterPanelItem> _items = new List<ChooseCharacterPanelItem>();
    private Camera _camera;
    private Transform _wps;
    private EasterShelf _easterShelf;

    [Fact]
    public void HallIsSetUpFromTheCurrentCycle()
    {
        StartHall(FinishCycle);
        Assert.Equal(1, Cycle.CycleNumber);
        Assert.Equal(1, GameSettings.CompleteGameplayCycles);
        GameplayCharacterController[] cats = Cats();
        Assert.Equal(new[] { CharacterID.Lapa, CharacterID.Korzik, CharacterID.Sazhik }, cats.Select(c => c.Character).OrderBy(c => c));
        // Three distinct shelves, so no two cats share one.
        Assert.Equal(3, cats.Select(ShelfOf).Distinct().Count());
        Assert.All(cats, c => Assert.True(ShelfOf(c).Occupied && ShelfOf(c).Unlocked && Button(ShelfOf(c)).Collider.enabled));
        Assert.True(On(Cat(CharacterID.Korzik), "SignFree") && On(Cat(CharacterID.Lapa), "SignAds") && On(Cat(CharacterID.Sazhik), "SignInApp"));

        // The first character waits at the shelf of the product to unlock; the scroll centres it; the egg is there.
        GameplayCharacterController korzik = Cat(CharacterID.Korzik);
        // Korzik may not walk, and the scroll is centred on it to three decimals. The visible
        // length of 20 equals the gap between the _leftAnchor and _rightAnchor set in
        // RegisterHall.
        Assert.True(korzik.MovementRestriction);
        Assert.Equal(20f, _scroll.VisibleAreaLength);
        Assert.Equal(Centred(korzik.transform), _scroll.Value, 3);
        // The new egg waits on one of the egg pivots of Korzik's shelf.
        Assert.Contains(Find<ChooseCharacterEggController>().transform.parent, ShelfOf(korzik).EggsPivots);
        Assert.False(_controller.LockUi.activeSelf);

        // Panel: one item per cycle character, the first one current, badges by status.
        Assert.Equal(new[] { true, true, true, false, false }, _items.Select(i => i.gameObject.activeSelf));
        Assert.Equal("icon_Lapa", _items[1].transform.Find("Icon").GetComponent<tk2dSprite>().CurrentSprite.name);
        Assert.True(On(_items[0], "BgCurrent") && On(_items[1], "BgInactive") && On(_items[1], "IconAds") && On(_items[2], "IconPaid"));

        // Every 10 s one of the characters free to move walks to another free shelf.
        Dictionary<CharacterID, ChooseCharacterShelf> before = cats.ToDictionary(c => c.Character, ShelfOf);
        // At 9.5 s no cat has moved. By 10.5 s exactly one free cat has left its shelf, never the
        // restricted Korzik.
        EngineLoop.Run(9.5f);
        Assert.All(cats, c => Assert.Same(before[c.Character], ShelfOf(c)));
        EngineLoop.Run(1f);
        GameplayCharacterController moved = Assert.Single(cats, c => ShelfOf(c) != before[c.Character]);
        Assert.NotEqual(CharacterID.Korzik, moved.Character);
        // The old shelf's button stays off while its cat walks away.
        Assert.False(Button(before[moved.Character]).Collider.enabled);
        Assert.True(EngineLoop.RunUntil(() => !moved.InMoveBetweenShelves, 20f));
        // Once the cat arrives, the button of its new shelf is on.
        Assert.True(Button(ShelfOf(moved)).Collider.enabled);
    }

    [Fact]
    public void ChoosingACharacterOpensTheShopOrAsksToBuyAndDecliningSendsTheCatAway()
    {
        StartHall(FinishCycle);
        // Ads cat: BuyFullVersion with its shelf, character and the buy-and-reward purpose; declining moves it.
        GameplayCharacterController lapa = Cat(CharacterID.Lapa);
        // TapShelfButton returns the shelf the cat stood on, so the test can compare against it
        // after the decline.
        ChooseCharacterShelf lapaShelf = TapShelfButton(lapa);
        PopupBuyFullVersion popup = Find<PopupBuyFullVersion>();
        Assert.True(On(popup, "FormReward"));
        // Declining the reward offer makes the Ads cat walk to another shelf within 2 s.
        Decline();
        Assert.True(EngineLoop.RunUntil(() => ShelfOf(lapa) != lapaShelf, 2f), "the Ads cat stays on its shelf after declining");
        Assert.True(EngineLoop.RunUntil(() => !lapa.InMoveBetweenShelves, 20f));

        // InApp cat: BuyFullVersion to buy; declining walks it out through the door.
        GameplayCharacterController sazhik = Cat(CharacterID.Sazhik);
        ChooseCharacterShelf sazhikShelf = TapShelfButton(sazhik);
        popup = Find<PopupBuyFullVersion>();
        Assert.True(On(popup, "FormBuy"));
        Decline();
        // Declining the purchase marks the InApp cat, index 2 in the cycle, as moving out. LockUi
        // stays on and the other buttons stay off until the cat has walked out through the door
        // waypoints, which may take up to 30 s.
        Assert.Equal(CycleCharacterConfigState.PaidMoveOutFromStore, Cycle.CycleCharactersConfig[2].State);
        Assert.True(_controller.LockUi.activeSelf);
        Assert.False(Button(ShelfOf(Cat(CharacterID.Korzik))).Collider.enabled);
        Assert.True(EngineLoop.RunUntil(() => !_controller.LockUi.activeSelf, 30f));
        // A cat that has walked out ends up parented under the door's Wps object.
        Assert.Same(_wps, sazhik.transform.parent);
        Assert.False(Button(sazhikShelf).Collider.enabled);
        // Its panel item shows the fail background and can no longer be tapped, while the other
        // items still can.
        Assert.True(On(_items[2], "BgFail"));
        Assert.False(_items[2].Collider.enabled);
        Assert.True(_items[0].Collider.enabled);

        // Free cat: the shop opens with the character and its shelf's category.
        CategoryIDs category = TapShelfButton(Cat(CharacterID.Korzik)).Category;
        Assert.Equal(CharacterID.Korzik, GameSettings.Character);
        Assert.Equal(category, GameSettings.StartShelfCategory);
        Assert.True(Loaded(LevelId.Shop));
    }

    [Fact]
    public void PanelItemScrollsToItsCharacterAndBadgesGoAfterAPurchase()
    {
        StartHall(FinishCycle);
        GameplayCharacterController sazhik = Cat(CharacterID.Sazhik);
        Tap(_camera, _items[2].transform.position);
        // 0.6 s is enough for the scroll to reach the cat, checked to two decimals.
        EngineLoop.Run(0.6f);
        Assert.Equal(Centred(sazhik.transform), _scroll.Value, 2);

        // A test purchase of the full version removes the ads and paid badges, turns the InApp
        // cat's sign to Free and leaves no shelf showing Locked.
        GooglePlayBilling.BillingClient.TestPurchase("full_version");
        EngineLoop.Run(1f);
        Assert.False(On(_items[1], "IconAds") || On(_items[2], "IconPaid"));
        Assert.True(On(sazhik, "SignFree"));
        Assert.All(_shelves, s => Assert.False(On(s, "Locked")));
    }

    [Fact]
    public void FinishedSingleCharacterRoundUnlocksAProductThenPushAndWin()
    {
        StartHall(() =>
        {
            OnlyFruit5Locked();
            FirstJustCompleted();
            // Setting CompleteShoppingCycles to 2 makes the push request due in this test.
            GameSettings.CompleteShoppingCycles = 2;
        });
        // Loading the hall unlocks Fruit 5 at once and marks the just-completed character
        // Completed, and no cats stand in the hall.
        Assert.True(Resolve<ProductsConfigHolder>().IsUnlocked(CategoryIDs.Fruit, 5));
        Assert.Equal(1, GameSettings.CompleteGameplayCycles);
        Assert.Equal(CycleCharacterConfigState.Completed, Cycle.CycleCharactersConfig[0].State);
        Assert.Empty(Cats());
        Assert.NotNull(Find<PopupUnlockProduct>());
        // The product is searched with inactive objects included, and this unlocked basket product
        // is the one that moves to the shelf.
        FruitBasketProduct product = Object.FindObjectsOfType<FruitBasketProduct>(true).Single(p => p.ProductIDValue == 5);
        ChooseCharacterShelf fruit = Shelf(CategoryIDs.Fruit);
        // The shelf copy of Fruit 5 stays hidden until the unlock popup closes.
        Assert.False(Product(fruit, 5).gameObject.activeSelf);

        Decline();
        Assert.True(_controller.LockUi.activeSelf);
        // LockUi is up while the product moves. Once it drops, the product sits at the shelf's
        // newProductPoint, the shelf copy shows and the scroll is centred there.
        Assert.True(EngineLoop.RunUntil(() => !_controller.LockUi.activeSelf, 10f));
        Assert.Same(fruit.newProductPoint, product.transform.parent);
        Assert.True(Product(fruit, 5).gameObject.activeSelf);
        Assert.Equal(Centred(fruit.newProductPoint), _scroll.Value, 2);
        Assert.Null(Find<PopupUnlockProduct>());

        // The push request was due: it comes first, Win after it.
        Assert.NotNull(Find<PopupPushRequest>());
        // The push popup records the shopping cycle in which it was shown.
        Assert.Equal(2, GameSettings.LastPushShowShoppingCycle);
        Assert.Null(Find<PopupWin>());
        Decline();
        Assert.True(EngineLoop.RunUntil(() => Find<PopupWin>() != null, 2f));
    }

    [Fact]
    public void LastCatWalkingOutFinishesTheRoundWithTheShelfUnlockAndItsIceGameThenWin()
    {
        StartHall(() =>
        {
            // Cycle 1 with its first two characters completed leaves the InApp cat as the only one
            // to choose.
            NextCycle();
            Cycle.CycleCharactersConfig.Take(2).ToList().ForEach(c => c.State = CycleCharacterConfigState.Completed);
            Save();
        });
        GameplayCharacterController sazhik = Assert.Single(Cats());
        Assert.Equal(CharacterID.Sazhik, sazhik.Character);
        TapShelfButton(sazhik);
        // Declining its purchase sends the last cat out, which ends the round and calls for an
        // unlock.
        Decline();
        Assert.True(Cycle.ShouldUnlockSomething);
        // The walk out takes a while, so the shelf popup may take up to 40 s.
        Assert.True(EngineLoop.RunUntil(() => Find<PopupUnlockShelf>() != null, 40f));
        ChooseCharacterShelf fish = Shelf(CategoryIDs.Fish);
        // Fish is already marked unlocked, but its Locked cover stays until the ice is broken.
        Assert.True(fish.Unlocked && On(fish, "Locked"));
        Assert.Equal(2, GameSettings.CompleteGameplayCycles);
        Assert.False(Cycle.ShouldUnlockSomething);

        Decline();
        UnlockShelfController game = Find<UnlockShelfController>();
        Assert.True(EngineLoop.RunUntil(() => game.State == UnlockShelfGameState.AwaitAction, 15f));
        Assert.Null(Find<PopupUnlockShelf>());
        // During the ice game both the scroll and the panel are disabled.
        Assert.False(_scroll.enabled || _items[0].Collider.enabled);
        // Each of the three taps must come while the game awaits an action, and must move it out
        // of that state.
        for (int i = 0; i < IceParts; i++)
        {
            Assert.True(EngineLoop.RunUntil(() => game.State == UnlockShelfGameState.AwaitAction, 5f));
            Tap(_camera, fish.GetComponentInChildren<Ice>().transform.position);
            Assert.NotEqual(UnlockShelfGameState.AwaitAction, game.State);
        }
        Assert.True(EngineLoop.RunUntil(() => game.State == UnlockShelfGameState.Idle, 5f));
        Assert.False(On(fish, "Locked"));
        // All ice parts end fully transparent, then the scroll works again and the Win popup
        // follows.
        Assert.All(fish.transform.Find("IceParts").GetComponentsInChildren<tk2dSprite>(), s => Assert.Equal(0f, s.color.a));
        Assert.True(_scroll.enabled);
        Assert.NotNull(Find<PopupWin>());
    }

    [Fact]
    public void SavedEggsStandOnTheEasterShelfAndTheNewEggOpensEasterEggCustom()
    {
        StartHall(() =>
        {
            // Two saved eggs, the second carrying sticker 2 at (0.25, 0.5).
            GameSettings.SavedEggsConfig = new[] { EasterEggID.Egg_01, EasterEggID.Egg_02 }
                .Select(id => new EasterEggData { EggId = id, StickerData = new List<EasterEggStickerData>() }).ToList();
            List<EasterEggData> eggs = GameSettings.SavedEggsConfig;
            eggs[1].StickerData.Add(new EasterEggStickerData { StickerID = (EasterEggStickerID)2, Position = new Vector3(0.25f, 0.5f, 0) });
            // The list is assigned back after the edit, so the stored setting holds the sticker
            // whether or not the getter handed out a copy.
            GameSettings.SavedEggsConfig = eggs;
            // An egg last shown two days ago makes a new egg due.
            GameSettings.LastEggShowTime = DateTime.UtcNow.AddDays(-2);
        });
        ChooseCharacterEggController[] eggs = Object.FindObjectsOfType<ChooseCharacterEggController>();
        List<Transform> pivots = Enumerable.Range(0, 10).Select(i => _easterShelf.transform.Find("Pivot" + i)).ToList();
        // Saved eggs are the ones on Easter shelf pivots, ordered by pivot index. Their names come
        // from the prefab name, "Egg" plus the egg id as an int.
        ChooseCharacterEggController[] saved = eggs.Where(e => pivots.Contains(e.transform.parent)).OrderBy(e => pivots.IndexOf(e.transform.parent)).ToArray();
        Assert.Equal(new[] { "Egg1", "Egg2" }, saved.Select(e => e.name.Replace("(Clone)", "")));
        // Saved eggs cannot be tapped; only the new one can.
        Assert.All(saved, e => Assert.False(e.Collider.enabled));
        CustomEggSticker sticker = Assert.Single(Object.FindObjectsOfType<CustomEggSticker>());
        Assert.Same(saved[1].transform, sticker.transform.parent);
        Assert.Equal((EasterEggStickerID)2, sticker.StickerId);
        Assert.Equal(new Vector3(0.25f, 0.5f, 0), sticker.transform.localPosition);

        // The new egg is the one not on the Easter shelf, and it waits on a cat's shelf.
        ChooseCharacterEggController newEgg = Assert.Single(eggs, e => !pivots.Contains(e.transform.parent));
        Assert.Contains(newEgg.transform.parent, ShelfOf(Cats()[0]).EggsPivots);
        Tap(_camera, newEgg.transform.position);
        // Tapping the new egg selects Egg_03 and loads EasterEggCustom.
        Assert.Equal(EasterEggID.Egg_03, GameSettings.ChooseEggId);
        Assert.True(Loaded(LevelId.EasterEggCustom));
    }

    private static GameplayCycle Cycle => Resolve<CycleCharacterConfigHolder>().CurrentGameplayCycle;

    /// <summary>Only Fruit_5 is left locked, so the round's product is known.</summary>
    private static void OnlyFruit5Locked() => Resolve<ProductsConfigHolder>().LockedProducts
        .Where(p => !(p.Category == CategoryIDs.Fruit && p.ProductID == 5)).ToList().ForEach(p => p.IsUnlocked = true);

    private static void Save() => Resolve<CycleCharacterConfigHolder>().SaveCycle();

    private static void FinishCycle()
    {
        // Every character is marked Completed and saved, so the hall load moves on to the next
        // cycle, as the first test asserts.
        Cycle.CycleCharactersConfig.ForEach(c => c.State = CycleCharacterConfigState.Completed);
        Save();
    }

    /// <summary>Cycle 0 counted as done, cycle 1 current.</summary>
    private static void NextCycle()
    {
        GameSettings.CompleteGameplayCycles = 1;
        // This guards that the current cycle is still 0 before RefreshCycle rebuilds it from the
        // raised count.
        Assert.Equal(0, Cycle.CycleNumber);
        Resolve<CycleCharacterConfigHolder>().RefreshCycle();
    }

    /// <summary>What a finished shopping round leaves: the first character just completed, its basket bought.</summary>
    private static void FirstJustCompleted()
    {
        CycleCharacterConfig first = Cycle.CycleCharactersConfig[0];
        // One bread product is bought, and the JustCompleted state is what the hall processes on
        // load.
        first.BoughtProducts = new List<ShoppingListProduct> { new ShoppingListProduct(CategoryIDs.Bread, 1) { Status = ProductStatus.Bought } };
        first.State = CycleCharacterConfigState.JustCompleted;
        Save();
    }

    private void StartHall(Action savedState)
    {
        // Popups and scenes are registered before Launch. FillConfigAssets needs the launched
        // host's config holders. savedState runs after both and before the load, so the hall sees
        // it.
        RegisterPopups();
        RegisterHall();
        // The shop and EasterEggCustom scenes are empty contexts, because the tests only check
        // that they load.
        SceneManager.RegisterScene(LevelId.Shop.ToString(), () => GameHost.SceneContext());
        SceneManager.RegisterScene(LevelId.EasterEggCustom.ToString(), () => GameHost.SceneContext());
        GameHost.Launch();
        FillConfigAssets();
        savedState();
        LoadLevel(LevelId.ChooseCharacter);
        // Two frames let the hall's components start.
        EngineLoop.RunFrames(2);
    }

    /// <summary>
    /// Returns true once the level is current and no load is running, within 10 s.
    /// </summary>
    private static bool Loaded(LevelId level) => EngineLoop.RunUntil(() => Resolve<LevelChanger>().CurrentLevel == level && !Resolve<LevelChanger>().IsLoading, 10f);

    /// <summary>Closes the top popup after it has been shown a while (its close button would).</summary>
    private static void Decline()
    {
        // The first second lets the popup finish showing, and the second lets its close finish.
        EngineLoop.Run(1f);
        Resolve<PopupManager>().ClosePopup();
        EngineLoop.Run(1f);
    }

    private static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    private static GameplayCharacterController[] Cats() => Object.FindObjectsOfType<GameplayCharacterController>();
    private static GameplayCharacterController Cat(CharacterID id) => Cats().Single(c => c.Character == id);
    /// <summary>
    /// A cat's shelf is the ChooseCharacterShelf above it in the hierarchy, so a walking cat
    /// reports whichever shelf it is parented under.
    /// </summary>
    private static ChooseCharacterShelf ShelfOf(GameplayCharacterController cat) => cat.GetComponentInParent<ChooseCharacterShelf>();
    private ChooseCharacterShelf Shelf(CategoryIDs category) => _shelves.Single(s => s.Category == category);
    private static ChooseCharacterShelfChooseCharacterButton Button(ChooseCharacterShelf shelf) => shelf.GetComponentInChildren<ChooseCharacterShelfChooseCharacterButton>();
    /// <summary>
    /// Reads a named child's active flag; a missing child makes this throw.
    /// </summary>
    private static bool On(Component root, string child) => root.transform.Find(child).gameObject.activeSelf;
    /// <summary>
    /// Inactive products are included, because hidden shelf products are checked too.
    /// </summary>
    private static ShelfProduct Product(ChooseCharacterShelf shelf, int id) => shelf.GetComponentsInChildren<ShelfProduct>(true).Single(p => p.ProductID == id);

    /// <summary>The scroll value that puts a point of the content in the middle of the view.</summary>
    private float Centred(Transform target)
    {
        // For example, with ContentLength 60 and VisibleAreaLength 20, a target at content x 30
        // gives (30 - 10) / 40 = 0.5. Targets near either end clamp to 0 or 1.
        float x = _scroll.contentContainer.transform.InverseTransformPoint(target.position).x;
        return Mathf.Clamp01((x - _scroll.VisibleAreaLength / 2) / (_scroll.ContentLength - _scroll.VisibleAreaLength));
    }

    /// <summary>
    /// Waits for no cat walking (a walking cat's button is off; the hall sends one every 10 s), swipes
    /// the cat's shelf into view, taps its button and returns that shelf.
    /// </summary>
    private ChooseCharacterShelf TapShelfButton(GameplayCharacterController cat)
    {
        // The wait allows up to 60 s, because a cat sent off every 10 s may take long to arrive.
        Assert.True(EngineLoop.RunUntil(() => Cats().All(c => !c.InMoveBetweenShelves) && Button(ShelfOf(cat)).Collider.enabled, 60f));
        ChooseCharacterShelf shelf = ShelfOf(cat);
        // Setting the scroll value brings the shelf into the camera's view before the tap.
        _scroll.Value = Centred(shelf.transform);
        Tap(_camera, Button(shelf).transform.position);
        // Three frames let the tap's response begin.
        EngineLoop.RunFrames(3);
        return shelf;
    }

    private static GameObject Sprite(GameObject parent, string name)
    {
        GameObject child = parent.Child(name);
        child.AddComponent<tk2dSprite>();
        return child;
    }

    private static tk2dSprite SpriteOf(GameObject parent, string name) => Sprite(parent, name).GetComponent<tk2dSprite>();

    /// <summary>
    /// Places a new named child at a local position, with z 0 unless given.
    /// </summary>
    private static Transform At(GameObject parent, string name, float x, float y, float z = 0)
    {
        GameObject child = parent.Child(name);
        child.transform.localPosition = new Vector3(x, y, z);
        return child.transform;
    }

    private static T Touchable<T>(GameObject go, float size) where T : Component
    {
        // The object gets a tk2d UI item and a square collider (size by size, depth 1) before
        // component T is added.
        go.AddComponent<tk2dUIItem>();
        go.AddComponent<BoxCollider>().size = new Vector3(size, size, 1);
        return go.AddComponent<T>();
    }

    private static T Bind<T>(T component, string id = null) where T : Component
    {
        // The binding sits on the component's own object and registers only that component,
        // optionally under an id.
        ZenjectBinding binding = component.gameObject.AddComponent<ZenjectBinding>();
        binding.Components = new Component[] { component };
        if (id != null) binding.Identifier = id;
        return component;
    }

    /// <summary>The scene: camera, main scroll with shelves, Easter shelf, door and tree; panel; controllers.</summary>
    private void RegisterHall()
    {
        SceneManager.RegisterScene(LevelId.ChooseCharacter.ToString(), () =>
        {
            // The builder runs on every load of the level, so the lists are emptied first.
            _shelves.Clear();
            _items.Clear();
            // The hall's installer goes into the scene context ahead of the bindings below.
            GameHost.SceneContext(new GameObject("Installers").AddComponent<Installers.ChooseCharacterInstaller>());
            GameObject cameraObject = new GameObject("Camera");
            // The camera sits at x 10, orthographic with half-height 10, with a tk2d UI camera
            // added so that taps are handled.
            cameraObject.transform.position = new Vector3(10, 0, -20);
            _camera = cameraObject.AddComponent<Camera>();
            _camera.orthographic = true;
            _camera.orthographicSize = 10;
            cameraObject.AddComponent<tk2dUICamera>();

            GameObject scroll = new GameObject("MainScroll");
            _scroll = Bind(scroll.AddComponent<tk2dUIScrollableArea>(), "MainScroll");
            _scroll.contentContainer = scroll.Child("Content");
            // A background 40 units square at z 10 sits behind everything and takes the swipe
            // input.
            _scroll.backgroundUIItem = Touchable<tk2dUIItem>(At(scroll, "Background", 10, 0, 10).gameObject, 40);
            // Shelves are 8 units apart, starting at x 4. With five categories, for example, they
            // sit at 4, 12, 20, 28 and 36, the Easter shelf at 44 and the door at 52, and the
            // content is 30 units longer than end.
            float end = 8 * Categories.Length;
            _scroll.Set("contentLength", end + 30);
            GameObject content = _scroll.contentContainer;
            Bind(content.Child("TreeButton").AddComponent<BoxCollider>(), "TreeButtonCollider");
            for (int i = 0; i < Categories.Length; i++) _shelves.Add(BuildShelf(content, Categories[i], 4 + 8 * i));
            GameObject easter = At(content, "EasterShelf", end + 4, 0).gameObject;
            // Ten egg pivots on a 5 by 2 grid use i % 5 for x and i / 5 for y, so pivot 7 is at
            // (2, 1).
            _easterShelf = easter.AddComponent<EasterShelf>().Set("_eggsPivots", Enumerable.Range(0, 10).Select(i => At(easter, "Pivot" + i, i % 5, i / 5)).ToList());

            GameObject panel = new GameObject("Panel");
            // Five items 3 units apart sit on a panel below the view.
            panel.transform.position = new Vector3(4, -8, -5);
            for (int i = 0; i < 5; i++) _items.Add(BuildPanelItem(panel, i));
            Bind(panel.AddComponent<ChooseCharacterPanel>().Set("_items", _items.ToList()));

            GameObject hall = new GameObject("ChooseCharacterController");
            GameObject door = At(content, "Door", end + 12, 0).gameObject;
            GameObject wps = door.Child("Wps");
            _wps = wps.transform;
            // The door has a start point and two routes of two waypoints each, all under wps,
            // where a leaving cat ends up.
            _controller = Bind(hall.AddComponent<ChooseCharacterController>()
                .Set("_leftAnchor", hall.transform).Set("_rightAnchor", At(hall, "Right", 20, 0))
                .Set("_doorPivot", door.transform).Set("wpsParent", wps.transform).Set("startPoint", At(wps, "Start", -6, 0))
                .Set("way1", new List<Transform> { At(wps, "W1a", -4, 1), At(wps, "W1b", -1, 2) })
                .Set("way2", new List<Transform> { At(wps, "W2a", 0, 3), At(wps, "W2b", 0, 6) })
                .Set("doors", new List<Transform> { door.Child("DoorL").transform, door.Child("DoorR").transform }));
            // LockUi is assigned directly, and the tests read it to know when input is locked.
            _controller.LockUi = hall.Child("LockUi");
            Bind(new GameObject("UnlockShelfController").AddComponent<UnlockShelfController>());
        });
    }

    private ChooseCharacterShelf BuildShelf(GameObject content, CategoryIDs category, float x)
    {
        GameObject shelf = At(content, category + "Shelf", x, 0).gameObject;
        GameObject locked = shelf.Child("Locked");
        tk2dSprite lockButton = SpriteOf(locked, "LockButton");
        Ice ice = Touchable<Ice>(At(shelf, "Ice", 0, 0, -2).gameObject, 4);
        // The ice collider starts off, and the unlock game enables it.
        ice.Collider.enabled = false;
        GameObject iceParts = shelf.Child("IceParts");
        GameObject tool = Sprite(shelf, "Tool");
        tool.SetActive(false);
        GameObject effect;
        using (Prefabs.Building()) effect = new GameObject("IceEffect");
        List<ShelfProduct> products = new List<ShelfProduct>();
        // Products 1 to 6 sit at x -2 to 3 on y 2, each of the category-specific product type
        // found by its name.
        for (int id = 1; id <= 6; id++)
            products.Add(WithId((ShelfProduct)At(shelf, category + "_" + id, id - 3, 2).gameObject.AddComponent(GameType("ChooseCharacter.Products." + category + "Product")), id));

        // Every private field is filled by name through Set.
        ChooseCharacterShelf component = shelf.AddComponent<ChooseCharacterShelf>().Set("_category", category)
            .Set("_lockedObj", locked.transform).Set("_lockedButtonCollider", lockButton.gameObject.AddComponent<BoxCollider>())
            .Set("_iceCollider", ice.Collider).Set("unlockerTool", tool.transform).Set("unlockerToolActionEffectPrefab", effect)
            .Set("iceParts", Enumerable.Range(0, IceParts).Select(i => SpriteOf(iceParts, "Ice" + i)).ToList())
            .Set("SpritesToHide", new List<tk2dBaseSprite> { lockButton }).Set("_productsOnShelf", products)
            .Set("_chooseCharacterButton", Touchable<ChooseCharacterShelfChooseCharacterButton>(At(shelf, "ChooseButton", 0, 0, -1).gameObject, 3))
            .Set("_charSetupPivot", shelf.Child("CharPivot").transform)
            .Set("_eggsPivots", new List<Transform> { At(shelf, "Egg0", -2, 3, -1), At(shelf, "Egg1", 2, 3, -1) });
        // newProductPoint is where a newly unlocked product settles, as the single-round test
        // asserts.
        component.newProductPoint = At(shelf, "NewProductPoint", 0, 2);
        return Bind(component);
    }

    private static ChooseCharacterPanelItem BuildPanelItem(GameObject panel, int index)
    {
        GameObject item = At(panel, "Item" + index, index * 3, 0).gameObject;
        GameObject icon = Sprite(item, "Icon");
        ChooseCharacterPanelItem component = Touchable<ChooseCharacterPanelItem>(item, 2).Set("_charIconSprite", icon.GetComponent<tk2dSprite>())
            .Set("_idleItem", item.Child("Idle").AddComponent<ChooseCharacterPanelItemIdleAnimation>().Set("_tweenerObj", icon.transform));
        // Each sprite child's name maps to a field with a lower-cased first letter, so BgInactive
        // fills _bgInactive.
        foreach (string name in new[] { "BgInactive", "BgCurrent", "BgDone", "BgFail", "IconPaid", "IconAds" })
            component.Set("_" + char.ToLower(name[0]) + name.Substring(1), Sprite(item, name).transform);
        // Items start inactive, and the panel shows the ones it uses.
        item.SetActive(false);
        return component;
    }

    /// <summary>The prefab references the config assets hold (characters, shelf eggs, basket products).</summary>
    private static void FillConfigAssets()
    {
        using (Prefabs.Building())
        {
            // Each character config gets a character prefab built for it.
            foreach (CharacterConfig config in Resolve<CharacterConfigHolder>().CharactersConfigs)
                config.Set("_prefab", BuildCharacter(config.Character));
            // Egg prefabs are named "Egg" plus the numeric id, which the egg test matches, and
            // each is set to load EasterEggCustom.
            foreach (EasterEggsConfig config in Resolve<EasterEggsConfigHolder>().EasterEggsConfig)
                config.Set("_eggPrefabOnShelf", Touchable<ChooseCharacterEggController>(new GameObject("Egg" + (int)config.EggId), 1).Set("_levelId", LevelId.EasterEggCustom));
            foreach (EasterStickerConfig config in Resolve<EasterStickerConfigHolder>().EasterStickerConfigs)
            {
                GameObject sticker = new GameObject("Sticker" + (int)config.StickerId);
                sticker.AddComponent<tk2dUIDragItem>();
                config.StickerPrefab = Touchable<CustomEggSticker>(sticker, 1).Set("_stickerId", config.StickerId).Set("_sprite", sticker.AddComponent<tk2dSprite>());
            }
            // Six basket products per category, ids 1 to 6, each of a type found by its category
            // name.
            Resolve<GameplayConfig>().Set("_basketProducts", Categories.SelectMany(c => Enumerable.Range(1, 6).Select(id =>
                WithId((BaseBasketProduct)new GameObject(c + "Basket_" + id).AddComponent(GameType("Shopping.Products." + c + "BasketProduct")), id))).ToList());
        }
    }

    private static GameplayCharacterController BuildCharacter(CharacterID id)
    {
        GameObject cat = new GameObject(id.ToString());
        GameObject body = cat.Child("Body");
        // The animation type is looked up by name in the assembly of BaseCharacterController, so
        // Korzik gives KorzikCharacterController.
        Type type = typeof(BaseCharacterController).Assembly.GetType(id + "CharacterController");
        BaseCharacterController animation = (BaseCharacterController)body.AddComponent(type);
        animation.Set("charAnimator", body.AddComponent<Animator>()).Set("head", body.Child("Head").transform).Set("tail", body.Child("Tail").transform);
        foreach (string part in new[] { "eyesBase", "eyesHappy", "eyesSad", "eyesClosed", "mouthBase", "mouthHappy", "mouthSad", "waveHand" })
            animation.Set(part, SpriteOf(body, part));
        // unnecessaryHand is filled only when that type itself declares such a private instance
        // field.
        if (type.GetField("unnecessaryHand", BindingFlags.Instance | BindingFlags.NonPublic) != null)
            animation.Set("unnecessaryHand", SpriteOf(body, "UnnecessaryHand"));
        GameObject bubble = cat.Child("Bubble");
        GameObject cart = cat.Child("Cart");
        // The sign sprites are named children, so On(cat, "SignFree") can read them.
        return cat.AddComponent<GameplayCharacterController>().Set("_characterAnimationController", animation)
            .Set("_productPreviewBubble", bubble.transform).Set("_productPreviewWP", bubble.Child("WP").transform)
            .Set("_freeBubbleSign", Sprite(cat, "SignFree").transform).Set("_adsBubbleSigh", Sprite(cat, "SignAds").transform)
            .Set("_inappBubbleSign", Sprite(cat, "SignInApp").transform).Set("_pivotsParent", cart.transform)
            .Set("_cartProductPivots", Enumerable.Range(0, 6).Select(i => cart.Child("Pivot" + i).transform).ToList());
    }

    /// <summary>The popup prefabs at their PopupsConfig paths.</summary>
    private static void RegisterPopups()
    {
        using (Prefabs.Building())
        {
            GameObject buy = new GameObject("PopupBuyFullVersion");
            buy.AddComponent<PopupBuyFullVersion>().Set("_formBuy", buy.Child("FormBuy")).Set("_formReward", buy.Child("FormReward"));
            // Each popup is registered under "Popups/" plus its object name.
            Resources.Register("Popups/" + buy.name, buy);
            GameObject product = new GameObject("PopupUnlockProduct");
            RewardWindow(product.AddComponent<PopupUnlockProduct>()).Set("_newProductWP", product.Child("ProductWP").transform);
            Resources.Register("Popups/" + product.name, product);
            GameObject shelf = new GameObject("PopupUnlockShelf");
            RewardWindow(shelf.AddComponent<PopupUnlockShelf>()).Set("unlockerTool", Sprite(shelf, "Tool").transform);
            Resources.Register("Popups/" + shelf.name, shelf);
            GameObject win = new GameObject("PopupWin");
            win.AddComponent<PopupWin>().Set("miuAnimation", win.Child("Miu").AddComponent<tk2dSpriteAnimator>())
                .Set("faces", new List<tk2dSprite> { SpriteOf(win, "Face") });
            Resources.Register("Popups/" + win.name, win);
            GameObject push = new GameObject("PopupPushRequest");
            push.AddComponent<PopupPushRequest>();
            Resources.Register("Popups/" + push.name, push);
        }
    }

    private static T RewardWindow<T>(T popup) where T : PopupScreenWindow
    {
        GameObject root = popup.gameObject;
        tk2dSprite star = SpriteOf(root, "Star");
        // Fills the fields that both unlock popups share: the close button, star, box, character
        // sprite and dark background.
        return popup.Set("_customCloseButton", root.Child("Close").transform).Set("stars", new List<tk2dSprite> { star })
            .Set("starsTransforms", new List<Transform> { star.transform }).Set("box", SpriteOf(root, "Box"))
            .Set("popupCharacterSprite", SpriteOf(root, "Character")).Set("darkBg", SpriteOf(root, "DarkBg"));
    }
}
