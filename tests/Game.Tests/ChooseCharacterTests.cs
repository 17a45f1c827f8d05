using System;
using System.Collections.Generic;
using System.Linq;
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
using ShelfBreadProduct = ChooseCharacter.Products.BreadProduct;

/// <summary>JOBS 17-21: the ChooseCharacter hall, choosing a character, the panel, round rewards, eggs.</summary>
public class ChooseCharacterTests : EngineTest
{
    private const float ShelfStep = 8f;
    private const int IceParts = 3;

    // The hall's objects, set when the scene is built.
    private ChooseCharacterController _controller;
    private tk2dUIScrollableArea _scroll;
    private readonly List<ChooseCharacterShelf> _shelves = new List<ChooseCharacterShelf>();
    private readonly List<ChooseCharacterPanelItem> _items = new List<ChooseCharacterPanelItem>();
    private Camera _camera;
    private Transform _wps;
    private EasterShelf _easterShelf;
    private readonly Dictionary<CharacterID, GameObject> _characterPrefabs = new Dictionary<CharacterID, GameObject>();

    private static readonly CategoryIDs[] ShelfCategories = Enum.GetValues(typeof(CategoryIDs)).Cast<CategoryIDs>()
        .Where(c => c != CategoryIDs.None && c != CategoryIDs.Cats).ToArray();

    // ---------------------------------------------------------------- jobs

    [Fact]
    public void HallIsSetUpFromTheCurrentCycle()
    {
        StartHall(FinishCycle);
        CycleCharacterConfigHolder cycles = Resolve<CycleCharacterConfigHolder>();
        Assert.Equal(1, cycles.CurrentGameplayCycle.CycleNumber);
        Assert.Equal(1, GameSettings.CompleteGameplayCycles);

        GameplayCharacterController[] cats = Cats();
        Assert.Equal(new[] { CharacterID.Korzik, CharacterID.Lapa, CharacterID.Sazhik }, cats.Select(c => c.Character).OrderBy(c => c == CharacterID.Korzik ? 0 : c == CharacterID.Lapa ? 1 : 2));
        Assert.Equal(3, cats.Select(ShelfOf).Distinct().Count());
        Assert.All(cats, c => Assert.True(ShelfOf(c).Occupied && ShelfOf(c).Unlocked));
        Assert.All(cats, c => Assert.True(Button(ShelfOf(c)).Collider.enabled));
        Assert.True(Sign(Cat(CharacterID.Korzik), "Free").activeSelf);
        Assert.True(Sign(Cat(CharacterID.Lapa), "Ads").activeSelf);
        Assert.True(Sign(Cat(CharacterID.Sazhik), "InApp").activeSelf);
        Assert.False(Sign(Cat(CharacterID.Sazhik), "Free").activeSelf);

        // The first character waits at the shelf of the product to unlock, the scroll centres it.
        Assert.True(Cat(CharacterID.Korzik).MovementRestriction);
        Assert.Equal(20f, _scroll.VisibleAreaLength);
        Assert.Equal(Centred(Cat(CharacterID.Korzik).transform), _scroll.Value, 3);
        ChooseCharacterEggController egg = Object.FindObjectOfType<ChooseCharacterEggController>();
        Assert.Contains(egg.transform.parent, ShelfOf(Cat(CharacterID.Korzik)).EggsPivots);
        Assert.False(_controller.LockUi.activeSelf);

        // Panel: one item per cycle character, the first one current, badges by status.
        Assert.Equal(new[] { true, true, true, false, false }, _items.Select(i => i.gameObject.activeSelf));
        Assert.Equal("icon_Lapa", _items[1].transform.Find("Icon").GetComponent<tk2dSprite>().CurrentSprite.name);
        Assert.True(_items[0].transform.Find("BgCurrent").gameObject.activeSelf);
        Assert.True(_items[1].transform.Find("IconAds").gameObject.activeSelf);
        Assert.True(_items[2].transform.Find("IconPaid").gameObject.activeSelf);
        Assert.True(_items[1].transform.Find("BgInactive").gameObject.activeSelf);

        // Every 10 s one of the free-to-move characters walks to another free shelf.
        Dictionary<CharacterID, ChooseCharacterShelf> before = cats.ToDictionary(c => c.Character, ShelfOf);
        EngineLoop.Run(9.5f);
        Assert.All(cats, c => Assert.Same(before[c.Character], ShelfOf(c)));
        EngineLoop.Run(1f);
        GameplayCharacterController moved = Assert.Single(cats, c => ShelfOf(c) != before[c.Character]);
        Assert.NotEqual(CharacterID.Korzik, moved.Character);
        Assert.True(EngineLoop.RunUntil(() => !moved.InMoveBetweenShelves, 20f));
        Assert.Equal(0f, moved.transform.localPosition.x, 3);
        Assert.True(Button(ShelfOf(moved)).Collider.enabled);
        Assert.False(Button(before[moved.Character]).Collider.enabled);
    }

    [Fact]
    public void ChoosingACharacterOpensTheShopOrAsksToBuyAndDecliningSendsTheCatAway()
    {
        StartHall(FinishCycle);
        PopupManager popups = Resolve<PopupManager>();
        CycleCharacterConfigHolder cycles = Resolve<CycleCharacterConfigHolder>();

        // Ads cat: BuyFullVersion with its shelf, character and the buy-and-reward purpose.
        GameplayCharacterController lapa = Cat(CharacterID.Lapa);
        ChooseCharacterShelf lapaShelf = ShelfOf(lapa);
        TapShelfButton(lapaShelf);
        PopupBuyFullVersion popup = Object.FindObjectOfType<PopupBuyFullVersion>();
        Assert.NotNull(popup);
        Assert.Equal(CharacterID.Lapa, Field<CharacterID>(popup, "_character"));
        Assert.Equal(lapaShelf.Category, Field<CategoryIDs>(popup, "_category"));
        Assert.Same(lapa, Field<GameplayCharacterController>(popup, "_characterOnScene"));
        Assert.Equal(PopupPuppose.CharacterBuyAndReward, Field<PopupPuppose>(popup, "_purpose"));
        Assert.True(popup.transform.Find("FormReward").gameObject.activeSelf);
        EngineLoop.Run(1f);
        popups.ClosePopup();
        Assert.True(EngineLoop.RunUntil(() => ShelfOf(lapa) != lapaShelf, 2f), "the Ads cat stays on its shelf after declining");
        Assert.True(EngineLoop.RunUntil(() => !lapa.InMoveBetweenShelves, 20f));

        // InApp cat: BuyFullVersion to buy; declining walks it out through the door.
        GameplayCharacterController sazhik = Cat(CharacterID.Sazhik);
        ChooseCharacterShelf sazhikShelf = ShelfOf(sazhik);
        TapShelfButton(sazhikShelf);
        popup = Object.FindObjectOfType<PopupBuyFullVersion>();
        Assert.Equal(PopupPuppose.CharacterBuy, Field<PopupPuppose>(popup, "_purpose"));
        Assert.True(popup.transform.Find("FormBuy").gameObject.activeSelf);
        EngineLoop.Run(1f);
        popups.ClosePopup();
        EngineLoop.Run(1f);
        Assert.Equal(CycleCharacterConfigState.PaidMoveOutFromStore, cycles.CurrentGameplayCycle.CycleCharactersConfig.Find(c => c.Character == CharacterID.Sazhik).State);
        Assert.True(_controller.LockUi.activeSelf);
        Assert.False(Button(ShelfOf(Cat(CharacterID.Korzik))).Collider.enabled);
        Assert.True(EngineLoop.RunUntil(() => !_controller.LockUi.activeSelf, 30f));
        Assert.Same(_wps, sazhik.transform.parent);
        Assert.False(Button(sazhikShelf).Collider.enabled);
        Assert.True(_items[2].transform.Find("BgFail").gameObject.activeSelf);
        Assert.False(_items[2].Collider.enabled);
        Assert.True(_items[0].Collider.enabled);

        // Free cat: the shop opens with the character and its shelf's category.
        ChooseCharacterShelf korzikShelf = ShelfOf(Cat(CharacterID.Korzik));
        CategoryIDs category = korzikShelf.Category;
        TapShelfButton(korzikShelf);
        Assert.Equal(CharacterID.Korzik, GameSettings.Character);
        Assert.Equal(category, GameSettings.StartShelfCategory);
        Assert.True(EngineLoop.RunUntil(() => Resolve<LevelChanger>().CurrentLevel == LevelId.Shop && !Resolve<LevelChanger>().IsLoading, 10f));
    }

    [Fact]
    public void PanelItemScrollsToItsCharacterAndBadgesGoAfterAPurchase()
    {
        StartHall(FinishCycle);
        GameplayCharacterController sazhik = Cat(CharacterID.Sazhik);
        Tap(_camera, _items[2].transform.position);
        EngineLoop.Run(0.6f);
        Assert.Equal(Centred(sazhik.transform), _scroll.Value, 2);

        GooglePlayBilling.BillingClient.TestPurchase("full_version");
        EngineLoop.Run(1f);
        Assert.False(_items[1].transform.Find("IconAds").gameObject.activeSelf);
        Assert.False(_items[2].transform.Find("IconPaid").gameObject.activeSelf);
        Assert.True(Sign(sazhik, "Free").activeSelf);
        Assert.All(_shelves, s => Assert.False(s.transform.Find("Locked").gameObject.activeSelf));
    }

    [Fact]
    public void FinishedSingleCharacterRoundUnlocksAProductThenPushAndWin()
    {
        StartHall(() =>
        {
            // Only Bread_5 is left locked, so the round's product is known.
            ProductsConfigHolder products = Resolve<ProductsConfigHolder>();
            products.LockedProducts.Where(p => !(p.Category == CategoryIDs.Bread && p.ProductID == 5)).ToList().ForEach(p => p.IsUnlocked = true);
            FinishRound(0, 0);
            GameSettings.CompleteShoppingCycles = 2;
        });
        PopupManager popups = Resolve<PopupManager>();
        Assert.True(Resolve<ProductsConfigHolder>().IsUnlocked(CategoryIDs.Bread, 5));
        Assert.Equal(1, GameSettings.CompleteGameplayCycles);
        Assert.Equal(CycleCharacterConfigState.Completed, Resolve<CycleCharacterConfigHolder>().CurrentGameplayCycle.CycleCharactersConfig[0].State);
        Assert.Empty(Cats());

        PopupUnlockProduct popup = Object.FindObjectOfType<PopupUnlockProduct>();
        Assert.NotNull(popup);
        BreadBasketProduct product = Object.FindObjectsOfType<BreadBasketProduct>(true).Single(p => p.ProductIDValue == 5);
        ChooseCharacterShelf bread = _shelves.Single(s => s.Category == CategoryIDs.Bread);
        Assert.False(Product(bread, 5).gameObject.activeSelf);

        EngineLoop.Run(2f);
        popups.ClosePopup();
        EngineLoop.Run(1f);
        Assert.True(_controller.LockUi.activeSelf);
        Assert.True(EngineLoop.RunUntil(() => !_controller.LockUi.activeSelf, 10f));
        Assert.Same(bread.newProductPoint, product.transform.parent);
        Assert.True(Product(bread, 5).gameObject.activeSelf);
        Assert.Equal(Centred(bread.newProductPoint), _scroll.Value, 2);
        Assert.Null(Object.FindObjectOfType<PopupUnlockProduct>());

        // The push request was due: it comes first, Win after it.
        PopupPushRequest push = Object.FindObjectOfType<PopupPushRequest>();
        Assert.NotNull(push);
        Assert.Equal(2, GameSettings.LastPushShowShoppingCycle);
        Assert.Null(Object.FindObjectOfType<PopupWin>());
        EngineLoop.Run(1f);
        popups.ClosePopup();
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<PopupWin>() != null, 2f));
    }

    [Fact]
    public void FinishedRoundUnlocksAShelfThroughTheIceGameThenWin()
    {
        StartHall(() =>
        {
            GameSettings.CompleteGameplayCycles = 1;
            Assert.Equal(0, Resolve<CycleCharacterConfigHolder>().CurrentGameplayCycle.CycleNumber);
            Resolve<CycleCharacterConfigHolder>().RefreshCycle();
            FinishRound(0, 1, 2);
        });
        PopupManager popups = Resolve<PopupManager>();
        ChooseCharacterShelf fish = _shelves.Single(s => s.Category == CategoryIDs.Fish);
        Assert.True(fish.Unlocked);
        Assert.Equal(2, GameSettings.CompleteGameplayCycles);
        Assert.True(fish.transform.Find("Locked").gameObject.activeSelf);
        PopupUnlockShelf popup = Object.FindObjectOfType<PopupUnlockShelf>();
        Assert.NotNull(popup);
        Assert.Same(fish, Field<ChooseCharacterShelf>(popup, "_openingShelf"));

        EngineLoop.Run(2f);
        popups.ClosePopup();
        UnlockShelfController game = Object.FindObjectOfType<UnlockShelfController>();
        Assert.True(EngineLoop.RunUntil(() => game.State == UnlockShelfGameState.AwaitAction, 15f));
        Assert.Null(Object.FindObjectOfType<PopupUnlockShelf>());
        Assert.False(_scroll.enabled);
        Assert.False(_items[0].Collider.enabled);

        Ice ice = fish.GetComponentInChildren<Ice>();
        for (int i = 0; i < IceParts; i++)
        {
            Assert.True(EngineLoop.RunUntil(() => game.State == UnlockShelfGameState.AwaitAction, 5f));
            Tap(_camera, ice.transform.position);
            Assert.NotEqual(UnlockShelfGameState.AwaitAction, game.State);
        }
        Assert.True(EngineLoop.RunUntil(() => game.State == UnlockShelfGameState.Idle, 5f));
        Assert.False(fish.transform.Find("Locked").gameObject.activeSelf);
        Assert.All(fish.transform.Find("IceParts").GetComponentsInChildren<tk2dSprite>(), s => Assert.Equal(0f, s.color.a));
        Assert.True(_scroll.enabled);
        Assert.NotNull(Object.FindObjectOfType<PopupWin>());
    }

    [Fact]
    public void SavedEggsStandOnTheEasterShelfAndTheNewEggOpensEasterEggCustom()
    {
        StartHall(() =>
        {
            GameSettings.SavedEggsConfig = new List<EasterEggData>
            {
                new EasterEggData { EggId = EasterEggID.Egg_01, StickerData = new List<EasterEggStickerData>() },
                new EasterEggData { EggId = EasterEggID.Egg_02, StickerData = new List<EasterEggStickerData>() }
            };
            GameSettings.LastEggShowTime = DateTime.UtcNow.AddDays(-2);
        });
        ChooseCharacterEggController[] eggs = Object.FindObjectsOfType<ChooseCharacterEggController>();
        List<Transform> pivots = Field<List<Transform>>(_easterShelf, "_eggsPivots");
        ChooseCharacterEggController[] onEasterShelf = eggs.Where(e => pivots.Contains(e.transform.parent)).OrderBy(e => pivots.IndexOf(e.transform.parent)).ToArray();
        Assert.Equal(new[] { EasterEggID.Egg_01, EasterEggID.Egg_02 }, onEasterShelf.Select(e => Field<EasterEggID>(e, "_eggId")));
        Assert.All(onEasterShelf, e => Assert.False(e.Collider.enabled));

        ChooseCharacterEggController newEgg = Assert.Single(eggs, e => !pivots.Contains(e.transform.parent));
        Assert.Contains(newEgg.transform.parent, ShelfOf(Cats()[0]).EggsPivots);
        Tap(_camera, newEgg.transform.position);
        Assert.Equal(EasterEggID.Egg_03, GameSettings.ChooseEggId);
        Assert.True(EngineLoop.RunUntil(() => Resolve<LevelChanger>().CurrentLevel == LevelId.EasterEggCustom && !Resolve<LevelChanger>().IsLoading, 10f));
    }

    // ---------------------------------------------------------------- saved state

    private static void FinishCycle()
    {
        CycleCharacterConfigHolder cycles = Resolve<CycleCharacterConfigHolder>();
        cycles.CurrentGameplayCycle.CycleCharactersConfig.ForEach(c => c.State = CycleCharacterConfigState.Completed);
        cycles.SaveCycle();
    }

    /// <summary>The state a finished shopping round leaves: these characters done, the last one just now.</summary>
    private static void FinishRound(params int[] done)
    {
        CycleCharacterConfigHolder cycles = Resolve<CycleCharacterConfigHolder>();
        foreach (int i in done)
        {
            CycleCharacterConfig character = cycles.CurrentGameplayCycle.CycleCharactersConfig[i];
            character.BoughtProducts = new List<ShoppingListProduct> { new ShoppingListProduct(CategoryIDs.Bread, 1) { Status = ProductStatus.Bought } };
            character.State = i == done.Last() ? CycleCharacterConfigState.JustCompleted : CycleCharacterConfigState.Completed;
        }
        cycles.SaveCycle();
    }

    // ---------------------------------------------------------------- the hall

    private void StartHall(Action savedState = null)
    {
        RegisterPopups();
        RegisterHall();
        SceneManager.RegisterScene(LevelId.Shop.ToString(), () => GameHost.SceneContext());
        SceneManager.RegisterScene(LevelId.EasterEggCustom.ToString(), () => GameHost.SceneContext());
        GameHost.Launch();
        FillConfigAssets();
        savedState?.Invoke();
        LoadLevel(LevelId.ChooseCharacter);
        EngineLoop.RunFrames(2);
    }

    private GameplayCharacterController[] Cats() => Object.FindObjectsOfType<GameplayCharacterController>();

    private GameplayCharacterController Cat(CharacterID id) => Cats().Single(c => c.Character == id);

    private ChooseCharacterShelf ShelfOf(GameplayCharacterController cat) => cat.GetComponentInParent<ChooseCharacterShelf>();

    private static ChooseCharacterShelfChooseCharacterButton Button(ChooseCharacterShelf shelf) => shelf.GetComponentInChildren<ChooseCharacterShelfChooseCharacterButton>();

    private static GameObject Sign(GameplayCharacterController cat, string name) => cat.transform.Find("Sign" + name).gameObject;

    private static ShelfProduct Product(ChooseCharacterShelf shelf, int id) => shelf.GetComponentsInChildren<ShelfProduct>(true).Single(p => p.ProductID == id);

    private static T Field<T>(object target, string name)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
            if (info != null) return (T)info.GetValue(target);
        }
        throw new MissingFieldException(name);
    }

    /// <summary>The scroll value that puts a point of the content in the middle of the view.</summary>
    private float Centred(Transform target)
    {
        float x = _scroll.contentContainer.transform.InverseTransformPoint(target.position).x;
        return Mathf.Clamp01((x - _scroll.VisibleAreaLength / 2) / (_scroll.ContentLength - _scroll.VisibleAreaLength));
    }

    private void TapShelfButton(ChooseCharacterShelf shelf)
    {
        _scroll.Value = Centred(shelf.transform);
        Tap(_camera, Button(shelf).transform.position);
        EngineLoop.RunFrames(3);
    }

    private static GameObject Sprite(GameObject parent, string name)
    {
        GameObject child = parent.Child(name);
        child.AddComponent<tk2dSprite>();
        return child;
    }

    private static T Touchable<T>(GameObject go, Vector3 size) where T : Component
    {
        go.AddComponent<tk2dUIItem>();
        go.AddComponent<BoxCollider>().size = size;
        return go.AddComponent<T>();
    }

    private static void Bind(Component component, string id = null)
    {
        ZenjectBinding binding = component.gameObject.AddComponent<ZenjectBinding>();
        binding.Components = new Component[] { component };
        if (id != null) binding.Identifier = id;
    }

    private void RegisterHall()
    {
        SceneManager.RegisterScene(LevelId.ChooseCharacter.ToString(), () =>
        {
            _shelves.Clear();
            _items.Clear();
            GameHost.SceneContext(new GameObject("Installers").AddComponent<Installers.ChooseCharacterInstaller>());

            GameObject cameraObject = new GameObject("Camera");
            cameraObject.transform.position = new Vector3(10, 0, -20);
            _camera = cameraObject.AddComponent<Camera>();
            _camera.orthographic = true;
            _camera.orthographicSize = 10;
            cameraObject.tag = "MainCamera";
            cameraObject.AddComponent<tk2dUICamera>();

            GameObject scrollObject = new GameObject("MainScroll");
            _scroll = scrollObject.AddComponent<tk2dUIScrollableArea>();
            _scroll.contentContainer = scrollObject.Child("Content");
            GameObject background = scrollObject.Child("Background");
            background.transform.localPosition = new Vector3(10, 0, 10);
            _scroll.backgroundUIItem = Touchable<tk2dUIItem>(background, new Vector3(40, 30, 1));
            _scroll.Set("contentLength", ShelfStep * ShelfCategories.Length + 30);
            Bind(_scroll, "MainScroll");
            Transform content = _scroll.contentContainer.transform;

            GameObject tree = content.gameObject.Child("TreeButton");
            Bind(tree.AddComponent<BoxCollider>(), "TreeButtonCollider");

            for (int i = 0; i < ShelfCategories.Length; i++) _shelves.Add(BuildShelf(content, ShelfCategories[i], 4 + ShelfStep * i));

            GameObject easter = content.gameObject.Child("EasterShelf");
            easter.transform.localPosition = new Vector3(ShelfStep * ShelfCategories.Length + 4, 0, 0);
            _easterShelf = easter.AddComponent<EasterShelf>().Set("_eggsPivots", Enumerable.Range(0, 10).Select(i =>
            {
                Transform pivot = easter.Child("Pivot" + i).transform;
                pivot.localPosition = new Vector3(i % 5, i / 5, 0);
                return pivot;
            }).ToList());

            GameObject panel = new GameObject("Panel");
            panel.transform.position = new Vector3(4, -8, -5);
            for (int i = 0; i < 5; i++) _items.Add(BuildPanelItem(panel, i));
            Bind(panel.AddComponent<ChooseCharacterPanel>().Set("_items", _items.ToList()));

            GameObject hall = new GameObject("ChooseCharacterController");
            Transform door = content.gameObject.Child("Door").transform;
            door.localPosition = new Vector3(ShelfStep * ShelfCategories.Length + 12, 0, 0);
            GameObject wps = door.gameObject.Child("Wps");
            _wps = wps.transform;
            GameObject lockUi = hall.Child("LockUi");
            _controller = hall.AddComponent<ChooseCharacterController>()
                .Set("_leftAnchor", hall.Child("Left").transform)
                .Set("_rightAnchor", Moved(hall.Child("Right"), new Vector3(20, 0, 0)))
                .Set("_doorPivot", door).Set("wpsParent", wps.transform)
                .Set("startPoint", Moved(wps.Child("Start"), new Vector3(-6, 0, 0)))
                .Set("way1", new List<Transform> { Moved(wps.Child("W1a"), new Vector3(-4, 1, 0)), Moved(wps.Child("W1b"), new Vector3(-1, 2, 0)) })
                .Set("way2", new List<Transform> { Moved(wps.Child("W2a"), new Vector3(0, 3, 0)), Moved(wps.Child("W2b"), new Vector3(0, 6, 0)) })
                .Set("doors", new List<Transform> { door.gameObject.Child("DoorL").transform, door.gameObject.Child("DoorR").transform });
            _controller.LockUi = lockUi;
            Bind(_controller);
            Bind(new GameObject("UnlockShelfController").AddComponent<UnlockShelfController>());
        });
    }

    private static Transform Moved(GameObject go, Vector3 localPosition)
    {
        go.transform.localPosition = localPosition;
        return go.transform;
    }

    private ChooseCharacterShelf BuildShelf(Transform content, CategoryIDs category, float x)
    {
        GameObject shelf = content.gameObject.Child(category + "Shelf");
        shelf.transform.localPosition = new Vector3(x, 0, 0);
        GameObject locked = shelf.Child("Locked");
        GameObject lockButton = Sprite(locked, "LockButton");
        BoxCollider lockCollider = lockButton.AddComponent<BoxCollider>();
        GameObject iceObject = shelf.Child("Ice");
        iceObject.transform.localPosition = new Vector3(0, 0, -2);
        Ice ice = Touchable<Ice>(iceObject, new Vector3(4, 4, 1));
        ice.Collider.enabled = false;
        GameObject iceParts = shelf.Child("IceParts");
        GameObject tool = Sprite(shelf, "Tool");
        tool.SetActive(false);
        GameObject buttonObject = shelf.Child("ChooseButton");
        buttonObject.transform.localPosition = new Vector3(0, 0, -1);
        GameObject products = shelf.Child("Products");
        List<ShelfProduct> onShelf = new List<ShelfProduct>();
        if (category == CategoryIDs.Bread)
            for (int id = 1; id <= 6; id++)
                onShelf.Add(Moved(products.Child("Bread_" + id), new Vector3(id - 3, 2, 0)).gameObject.AddComponent<ShelfBreadProduct>().Set("_productID", (BreadProductsIDs)id));
        GameObject effect;
        using (Prefabs.Building()) effect = new GameObject("IceEffect");

        ChooseCharacterShelf component = shelf.AddComponent<ChooseCharacterShelf>()
            .Set("_category", category)
            .Set("_lockedObj", locked.transform).Set("_lockedButtonCollider", lockCollider).Set("_iceCollider", ice.Collider)
            .Set("unlockerTool", tool.transform).Set("unlockerToolActionEffectPrefab", effect)
            .Set("iceParts", Enumerable.Range(0, IceParts).Select(i => Sprite(iceParts, "Ice" + i).GetComponent<tk2dSprite>()).ToList())
            .Set("SpritesToHide", new List<tk2dBaseSprite> { lockButton.GetComponent<tk2dSprite>() })
            .Set("_productsOnShelf", onShelf)
            .Set("_chooseCharacterButton", Touchable<ChooseCharacterShelfChooseCharacterButton>(buttonObject, new Vector3(3, 3, 1)))
            .Set("_charSetupPivot", shelf.Child("CharPivot").transform)
            .Set("_eggsPivots", new List<Transform> { Moved(shelf.Child("Egg0"), new Vector3(-2, 3, -1)), Moved(shelf.Child("Egg1"), new Vector3(2, 3, -1)) });
        component.newProductPoint = Moved(shelf.Child("NewProductPoint"), new Vector3(0, 2, 0));
        Bind(component);
        return component;
    }

    private static ChooseCharacterPanelItem BuildPanelItem(GameObject panel, int index)
    {
        GameObject item = panel.Child("Item" + index);
        item.transform.localPosition = new Vector3(index * 3, 0, 0);
        GameObject icon = Sprite(item, "Icon");
        ChooseCharacterPanelItemIdleAnimation idle = item.Child("Idle").AddComponent<ChooseCharacterPanelItemIdleAnimation>().Set("_tweenerObj", icon.transform);
        ChooseCharacterPanelItem component = Touchable<ChooseCharacterPanelItem>(item, new Vector3(2, 2, 1))
            .Set("_charIconSprite", icon.GetComponent<tk2dSprite>()).Set("_idleItem", idle);
        foreach (string name in new[] { "BgInactive", "BgCurrent", "BgDone", "BgFail", "IconPaid", "IconAds" })
            component.Set("_" + char.ToLower(name[0]) + name.Substring(1), Sprite(item, name).transform);
        item.SetActive(false);
        return component;
    }

    // ---------------------------------------------------------------- assets

    /// <summary>The references the config assets hold to prefabs (characters, eggs, basket products).</summary>
    private void FillConfigAssets()
    {
        using (Prefabs.Building())
        {
            foreach (CharacterConfig config in Resolve<CharacterConfigHolder>().CharactersConfigs)
                config.Set("_prefab", BuildCharacter(config.Character));
            foreach (EasterEggsConfig config in Resolve<EasterEggsConfigHolder>().EasterEggsConfig)
            {
                GameObject egg = new GameObject("Egg" + (int)config.EggId);
                Sprite(egg, "Shell");
                config.Set("_eggPrefabOnShelf", Touchable<ChooseCharacterEggController>(egg, new Vector3(1, 1.5f, 1)).Set("_levelId", LevelId.EasterEggCustom));
            }
            Resolve<GameplayConfig>().Set("_basketProducts", Enumerable.Range(1, 6).Select(id =>
            {
                GameObject product = new GameObject("BreadBasket_" + id);
                Sprite(product, "Sprite");
                return (BaseBasketProduct)product.AddComponent<BreadBasketProduct>().Set("_productID", (BreadProductsIDs)id);
            }).ToList());
        }
    }

    private static GameplayCharacterController BuildCharacter(CharacterID id)
    {
        GameObject cat = new GameObject(id.ToString());
        GameObject body = cat.Child("Body");
        Type type = typeof(BaseCharacterController).Assembly.GetType(id + "CharacterController");
        BaseCharacterController animation = (BaseCharacterController)body.AddComponent(type);
        animation.Set("charAnimator", body.AddComponent<Animator>());
        foreach (string part in new[] { "eyesBase", "eyesHappy", "eyesSad", "eyesClosed", "mouthBase", "mouthHappy", "mouthSad", "waveHand" })
            animation.Set(part, Sprite(body, part).GetComponent<tk2dSprite>());
        animation.Set("head", body.Child("Head").transform).Set("tail", body.Child("Tail").transform);
        if (type.GetField("unnecessaryHand", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic) != null)
            animation.Set("unnecessaryHand", Sprite(body, "UnnecessaryHand").GetComponent<tk2dSprite>());
        GameObject bubble = cat.Child("Bubble");
        GameObject cart = cat.Child("Cart");
        return cat.AddComponent<GameplayCharacterController>()
            .Set("_characterAnimationController", animation)
            .Set("_productPreviewBubble", bubble.transform).Set("_productPreviewWP", bubble.Child("WP").transform)
            .Set("_freeBubbleSign", Sprite(cat, "SignFree").transform)
            .Set("_adsBubbleSigh", Sprite(cat, "SignAds").transform)
            .Set("_inappBubbleSign", Sprite(cat, "SignInApp").transform)
            .Set("_pivotsParent", cart.transform)
            .Set("_cartProductPivots", Enumerable.Range(0, 6).Select(i => cart.Child("Pivot" + i).transform).ToList());
    }

    /// <summary>The popup prefabs at their PopupsConfig paths, holding what their serialized fields point at.</summary>
    private static void RegisterPopups()
    {
        using (Prefabs.Building())
        {
            GameObject buy = new GameObject("PopupBuyFullVersion");
            buy.AddComponent<PopupBuyFullVersion>().Set("_formBuy", buy.Child("FormBuy")).Set("_formReward", buy.Child("FormReward"));
            Resources.Register("Popups/PopupBuyFullVersion", buy);

            GameObject product = new GameObject("PopupUnlockProduct");
            RewardWindow(product.AddComponent<PopupUnlockProduct>(), product).Set("_newProductWP", product.Child("ProductWP").transform);
            Resources.Register("Popups/PopupUnlockProduct", product);

            GameObject shelf = new GameObject("PopupUnlockShelf");
            RewardWindow(shelf.AddComponent<PopupUnlockShelf>(), shelf).Set("unlockerTool", Sprite(shelf, "Tool").transform);
            Resources.Register("Popups/PopupUnlockShelf", shelf);

            GameObject win = new GameObject("PopupWin");
            win.AddComponent<PopupWin>().Set("miuAnimation", win.Child("Miu").AddComponent<tk2dSpriteAnimator>())
                .Set("faces", new List<tk2dSprite> { Sprite(win, "Face").GetComponent<tk2dSprite>() });
            Resources.Register("Popups/PopupWin", win);

            GameObject push = new GameObject("PopupPushRequest");
            push.AddComponent<PopupPushRequest>();
            Resources.Register("Popups/PopupPushRequest", push);
        }
    }

    private static T RewardWindow<T>(T popup, GameObject root) where T : PopupScreenWindow
    {
        GameObject star = Sprite(root, "Star");
        return popup.Set("_customCloseButton", root.Child("Close").transform)
            .Set("stars", new List<tk2dSprite> { star.GetComponent<tk2dSprite>() })
            .Set("starsTransforms", new List<Transform> { star.transform })
            .Set("box", Sprite(root, "Box").GetComponent<tk2dSprite>())
            .Set("popupCharacterSprite", Sprite(root, "Character").GetComponent<tk2dSprite>())
            .Set("darkBg", (tk2dBaseSprite)Sprite(root, "DarkBg").GetComponent<tk2dSprite>());
    }
}
