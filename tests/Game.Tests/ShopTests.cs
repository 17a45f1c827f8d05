/*
 * Rebuilds the Shop scene, the cat prefabs and the shelf assets in code, wires them through
 * ZenjectBinding and the configs the game resolves, and plays whole rounds with simulated taps.
 * StartShop builds the prefabs, registers the scenes, launches, fills the configs and only then
 * loads the shop; BuildShop is the Shop scene's builder and produces the camera anchors, list
 * panel, wallet, spawner, cash desk and controller. BuyActive and Touch drive play, and Part reads
 * face alphas to check moods. The last two tests use a bare cat and a simple spawner scene to
 * check animation and chunk recycling apart from the shop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppodealAds.Unity.Api;
using Shopping;
using Shopping.CashDesk;
using Shopping.Categories;
using Shopping.Character;
using Shopping.Config;
using Shopping.Preview;
using Shopping.Products;
using Shopping.Shelves;
using Shopping.ShoppingList;
using Shopping.Wallet;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

/// <summary>
/// The Shop scene, the cats and the endless row: built as the Shop scene and its
/// prefabs would hold them, run through the game's own classes.
/// </summary>
public class ShopTests : EngineTest
{
    // The shelves ShelfConfigHolder.json leaves unlocked (Free); Fish is locked for cycles.
    private static readonly string[] Free = { "Bread", "Fruit", "Grocery", "Milk", "Sweet", "Toy" };
    /// <summary>
    /// Each shelf is 6 units wide and holds six products at x 0.5 to 5.5, with its change point at
    /// x 5.
    /// </summary>
    private const float ShelfWidth = 6f;

    /// <summary>
    /// Creates a named child at the given local position and returns its transform.
    /// </summary>
    private static Transform At(GameObject parent, string name, float x, float y, float z = 0f)
    {
        Transform child = parent.Child(name).transform;
        child.localPosition = new Vector3(x, y, z);
        return child;
    }

    /// <summary>
    /// Adds a ZenjectBinding for component, an empty identifier when id is null, so the scene
    /// context binds it under that id and bind type.
    /// </summary>
    private static T Bind<T>(T component, string id = null, ZenjectBinding.BindTypes type = ZenjectBinding.BindTypes.Self) where T : Component
    {
        ZenjectBinding binding = component.gameObject.AddComponent<ZenjectBinding>();
        binding.Components = new Component[] { component };
        binding.Identifier = id ?? string.Empty;
        binding.BindType = type;
        return component;
    }

    /// <summary>
    /// Creates a face sprite whose alpha shows whether it is visible; Part reads the alpha back.
    /// </summary>
    private static tk2dSprite Sprite(GameObject parent, string name, float alpha)
    {
        tk2dSprite sprite = parent.Child(name).AddComponent<tk2dSprite>();
        sprite.color = new Color(1f, 1f, 1f, alpha);
        return sprite;
    }

    /// <summary>A cat's body as the character prefabs hold it: face sprites, pupil, head, tail, hand, animator.</summary>
    private static T Cat<T>(GameObject go) where T : BaseCharacterController
    {
        GameObject head = go.Child("Head");
        GameObject pupil = head.Child("Pupil");
        PupilController pupilController = pupil.AddComponent<PupilController>()
            .Set("pupilSprite", Sprite(pupil, "PupilSprite", 1f)).Set("lookSad", At(pupil, "Sad", 0f, -0.1f))
            .Set("lookHappy", At(pupil, "Happy", 0f, 0.1f)).Set("lookForward", At(pupil, "Forward", 0.1f, 0f));
        return go.AddComponent<T>().Set("charAnimator", go.AddComponent<Animator>())
            .Set("pupils", new List<PupilController> { pupilController })
            .Set("eyesBase", Sprite(head, "EyesBase", 1f)).Set("eyesHappy", Sprite(head, "EyesHappy", 0f))
            .Set("eyesSad", Sprite(head, "EyesSad", 0f)).Set("eyesClosed", Sprite(head, "EyesClosed", 0f))
            .Set("mouthBase", Sprite(head, "MouthBase", 1f)).Set("mouthHappy", Sprite(head, "MouthHappy", 0f))
            .Set("mouthSad", Sprite(head, "MouthSad", 0f)).Set("head", head.transform)
            .Set("tail", go.Child("Tail").transform).Set("waveHand", Sprite(go, "Hand", 1f));
    }

    /// <summary>
    /// Maps an euler angle in 0 to 360 onto -180 to 180, so 355 reads as -5.
    /// </summary>
    private static float Angle(float degrees) => degrees > 180f ? degrees - 360f : degrees;

    /// <summary>
    /// Searches inactive children too; Single throws unless exactly one sprite has that name.
    /// </summary>
    private static tk2dSprite Part(BaseCharacterController cat, string name) =>
        cat.GetComponentsInChildren<tk2dSprite>(true).Single(s => s.name == name);

    /// <summary>
    /// Builds one shelf prefab for category with six products, ids 1 to 6, typed
    /// Shopping.Products.{category}Product and given 0.8-unit colliders for taps.
    /// </summary>
    private static BaseShelf ShelfPrefab(string category)
    {
        GameObject go = new GameObject(category + "Shelf");
        List<BaseProduct> products = new List<BaseProduct>();
        for (int id = 1; id <= 6; id++)
        {
            GameObject product = go.Child(category + "_" + id);
            product.transform.localPosition = new Vector3(id - 0.5f, 0f, 0f);
            product.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.2f);
            products.Add(WithId((BaseProduct)product.AddComponent(GameType("Shopping.Products." + category + "Product")), id));
        }
        return go.AddComponent<BaseShelf>().Set("_wight", ShelfWidth).Set("_category", Enum.Parse<CategoryIDs>(category))
            .Set("_changeProductPoint", At(go, "ChangeProductPoint", ShelfWidth - 1f, 0f)).Set("_products", products);
    }

    /// <summary>
    /// One component per product for the six free categories and Fish, so 7 × 6 = 42 entries, each
    /// given its product id.
    /// </summary>
    private static List<T> PerProduct<T>(string typeFormat) where T : Component
    {
        List<T> result = new List<T>();
        foreach (string category in Free.Append("Fish"))
            for (int id = 1; id <= 6; id++)
                result.Add(WithId((T)new GameObject(category + id).AddComponent(GameType(string.Format(typeFormat, category))), id));
        return result;
    }

    /// <summary>Launches the game, fills the configs' prefab fields as the assets do and enters the shop with Kompot.</summary>
    private void StartShop()
    {
        PreciseLocale.SetRegion("US");
        GameObject character;
        List<BaseShelf> shelves;
        List<BaseProductPreview> previews;
        List<BaseBasketProduct> basketProducts;
        using (Prefabs.Building())
        {
            character = new GameObject("Kompot");
            BaseCharacterController body = Cat<KompotCharacterController>(character.Child("Body"));
            GameObject basket = character.Child("Products");
            // Eleven basket pivots, 0.2 units apart, from x 0 to 2.
            List<Transform> pivots = Enumerable.Range(0, 11).Select(i => At(basket, "Pivot" + i, i * 0.2f, 1f)).ToList();
            GameObject bubble = character.Child("Bubble");
            character.AddComponent<GameplayCharacterController>().Set("_characterAnimationController", body)
                .Set("_productPreviewBubble", bubble.transform).Set("_productPreviewWP", At(bubble, "WP", 0f, 0f))
                .Set("_freeBubbleSign", At(bubble, "Free", 0f, 0f)).Set("_adsBubbleSigh", At(bubble, "Ads", 0f, 0f))
                .Set("_inappBubbleSign", At(bubble, "InApp", 0f, 0f)).Set("_pivotsParent", basket.transform)
                .Set("_cartProductPivots", pivots);
            // Shelf prefabs exist for Fish too; the round test checks that the spawner still never
            // lays one out.
            shelves = Free.Append("Fish").Select(ShelfPrefab).ToList();
            previews = PerProduct<BaseProductPreview>("Shopping.Preview.{0}ProductPreview");
            basketProducts = PerProduct<BaseBasketProduct>("Shopping.Products.{0}BasketProduct");
        }
        // Both scenes must be registered before Launch; the shop's contents come from BuildShop.
        SceneManager.RegisterScene(LevelId.Shop.ToString(), BuildShop);
        SceneManager.RegisterScene(LevelId.MinigameTransition.ToString(), () => GameHost.SceneContext());
        GameHost.Launch();
        // The configs are resolved only after Launch, and their prefab fields must be filled
        // before the shop loads.
        Resolve<CharacterConfigHolder>().CharactersConfigs.First(c => c.Character == CharacterID.Kompot).Set("_prefab", character.GetComponent<GameplayCharacterController>());
        Resolve<GameplayConfig>().Set("_shelfes", shelves).Set("_productPreviews", previews).Set("_basketProducts", basketProducts);
        // Waits up to 8 s for MainMenu to be reached and finished loading, so LoadLevel is not
        // issued during a transition.
        Assert.True(EngineLoop.RunUntil(() => Resolve<LevelChanger>().CurrentLevel == LevelId.MainMenu && !Resolve<LevelChanger>().IsLoading, 8f));
        GameSettings.Character = CharacterID.Kompot;
        LoadLevel(LevelId.Shop);
    }

    /// <summary>The Shop scene: camera with its anchors, list panel, home button, wallet, shelves spawner, cash desk, controller.</summary>
    private static void BuildShop()
    {
        GameObject cameraObject = new GameObject("MainCamera") { tag = "MainCamera" };
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        Camera camera = cameraObject.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 5f;
        // Anchors at local z 10 in front of a camera at z -10 lie at world z 0, on the ±8.9 screen
        // edges.
        Bind(At(cameraObject, "MiddleLeft", -8.9f, 0f, 10f), "MiddleLeft");
        Bind(At(cameraObject, "MiddleRight", 8.9f, 0f, 10f), "MiddleRight");
        Transform characterPivot = At(cameraObject, "CharacterPivot", -5f, -2f, 10f);
        GameHost.SceneContext(new GameObject("Installers").AddComponent<ShoppingInstaller>().Set("_characterPivot", characterPivot));

        GameObject panel = At(cameraObject, "ShoppingList", 0f, 4f, 10f).gameObject;
        List<GameplayShoppingListPanelItem> items = new List<GameplayShoppingListPanelItem>();
        for (int i = 0; i < 11; i++)
        {
            GameObject item = At(panel, "Item" + i, i - 5f, 0f).gameObject;
            item.AddComponent<BoxCollider>().size = new Vector3(0.8f, 0.8f, 0.2f);
            items.Add(item.AddComponent<GameplayShoppingListPanelItem>().Set("_productPreviewWP", At(item, "WP", 0f, 0f))
                .Set("_productBGInactive", At(item, "Inactive", 0f, 0f)).Set("_productBGCurrent", At(item, "Current", 0f, 0f))
                .Set("_productBGDone", At(item, "Done", 0f, 0f)));
        }
        Bind(panel.AddComponent<GameplayShoppingListPanel>().Set("_previewPoints", items));

        GameObject home = At(cameraObject, "HomeButton", -8f, 4f, 9f).gameObject;
        home.AddComponent<BoxCollider>();
        home.AddComponent<ShoppingHomeButton>().Set("_levelId", LevelId.MainMenu);

        // The wallet sits 8 units below its anchor, at world y -10, below an orthographic view of
        // half-height 5.
        GameObject wallet = At(At(cameraObject, "WalletAnchor", 0f, -2f, 10f).gameObject, "Wallet", 0f, -8f).gameObject;
        wallet.AddComponent<BoxCollider>().size = new Vector3(4f, 2f, 0.2f);
        // Three bills at x -1, 0 and 1, one paid per tap at the cash desk.
        List<ShoppingWalletPaper> papers = Enumerable.Range(0, 3).Select(i =>
        {
            GameObject paper = At(wallet, "Paper" + i, i - 1f, 0f).gameObject;
            return paper.AddComponent<ShoppingWalletPaper>().Set("_paperSprite", paper.AddComponent<tk2dSprite>());
        }).ToList();
        Bind(wallet.AddComponent<ShoppingWallet>().Set("_papers", papers));

        GameObject spawner = new GameObject("ShelvesSpawner");
        Bind(spawner.AddComponent<ShelvesSpawner>().Set("startChunkGenerationPoint", At(spawner, "Start", -5f, -1f)), "ShelvesSpawner");

        GameObject desk = new GameObject("CashDesk");
        Bind(At(desk, "CashRegister", 5f, 0f), "CashRegisterWP");
        Bind(Cat<CashdeskMamaController>(desk.Child("Cashier")), "cashier", ZenjectBinding.BindTypes.BaseType);
        Bind(desk.AddComponent<CashDescController>().Set("_cameraSetupPivot", At(desk, "CameraPivot", 12f, 0f))
            .Set("_characterSetupPivot", At(desk, "CharacterPivot", 1f, -2f)).Set("_productsOnCashDeskStartPoint", At(desk, "BeltStart", 3f, -1f))
            .Set("_productsOnCashDeskEndPoint", At(desk, "BeltEnd", 6f, -1f)).Set("_characterCashDeskEndPoint", At(desk, "CharacterEnd", 8f, -2f)));
        // The cash desk is built inactive.
        desk.SetActive(false);

        Bind(new GameObject("Gameplay").AddComponent<ShoppingGameplayController>().Set("_mainCamera", cameraObject.transform)
            .Set("_moveSpeed", 4f).Set("_homeButton", home.transform));
    }

    private static Camera ShopCamera => Camera.main;
    private static ShoppingGameplayController Controller => Object.FindObjectOfType<ShoppingGameplayController>();

    /// <summary>A finger's tap (the game runs on Android) on a world point seen by the shop camera.</summary>
    private static void Touch(Vector3 world)
    {
        Vector3 screen = ShopCamera.WorldToScreenPoint(world);
        Input.SetTouches(new Touch { position = screen, phase = TouchPhase.Began });
        EngineLoop.Frame();
        Input.SetTouches(new Touch { position = screen, phase = TouchPhase.Ended });
        EngineLoop.Frame();
        Input.SetTouches();
    }

    /// <summary>
    /// Products within 8 units of the camera's x that match the filter.
    /// </summary>
    private static IEnumerable<BaseProduct> OnScreen(Func<BaseProduct, bool> which) => Object.FindObjectsOfType<BaseProduct>()
        .Where(p => Mathf.Abs(p.transform.position.x - ShopCamera.transform.position.x) < 8f && which(p));

    /// <summary>Waits for the active item's product to come on screen and taps it.</summary>
    private static ShoppingListProduct BuyActive()
    {
        ShoppingListProduct active = Controller.ShoppingList.Single(p => p.Status == ProductStatus.Active);
        Assert.True(EngineLoop.RunUntil(() => OnScreen(Controller.CompareProductWithActive).Any(), 10f));
        Touch(OnScreen(Controller.CompareProductWithActive).First().transform.position);
        Assert.Equal(ProductStatus.Bought, active.Status);
        return active;
    }

    [Fact]
    public void ARoundBuysTheListPaysBillByBillAndLoadsTheTransition()
    {
        StartShop();
        GameplayCharacterController cat = Object.FindObjectOfType<GameplayCharacterController>();
        Assert.Equal(CharacterID.Kompot, cat.Character);
        Assert.Equal(new Vector3(-5f, -2f, 0f), cat.transform.position);
        List<ShoppingListProduct> list = Controller.ShoppingList;
        // The list holds one item per free category, ids 1 to 4, with the first item active.
        Assert.Equal(Free.OrderBy(c => c), list.Select(p => p.Category.ToString()).OrderBy(c => c));
        Assert.All(list, p => Assert.InRange(p.ProductID, 1, 4));
        Assert.Equal(list[0], list.Single(p => p.Status == ProductStatus.Active));
        Assert.Equal(list.Select(p => p.Status == ProductStatus.Active), list.Select((p, i) => GameObject.Find("Item" + i).GetComponent<Collider>().enabled));
        EngineLoop.RunFrames(2);
        Assert.True(cat.CharacterAnimationController.GetComponent<Animator>().GetBool("walk"));
        BaseShelf[] shelves = Object.FindObjectsOfType<BaseShelf>();
        Assert.Equal(list[0].Category, shelves.OrderBy(s => s.transform.position.x).First().Category);
        Assert.DoesNotContain(shelves, s => s.Category == CategoryIDs.Fish);

        // Two wrong taps in a row: the bad sound plays and the speed steps down.
        for (int i = 0; i < 2; i++)
        {
            // A product of the active item's category with a different id, so each tap is wrong.
            Touch(OnScreen(p => p.Category == list[0].Category && p.ProductID != list[0].ProductID).First().transform.position);
            Assert.Equal(ProductStatus.Active, list[0].Status);
        }
        Assert.True(Resolve<SoundManager>().IsPlayed("s_badInteract1"));
        // Two wrong taps drop the modifier to -1, taking the speed from 4 to 3.
        Assert.Equal(-1f, Controller.CurrentMovementSpeedModifier);
        Assert.Equal(3f, Controller.MoveSpeed);

        // Two right taps: basket, next item, happy face, speed back up.
        ShoppingListProduct first = BuyActive();
        EngineLoop.Run(0.2f);
        Assert.Equal(1f, Part(cat.CharacterAnimationController, "MouthHappy").color.a, 2);
        Assert.Equal(ProductStatus.Active, list[1].Status);
        EngineLoop.Run(1f);
        Assert.True(first.BasketProduct.gameObject.activeSelf);
        // After a second the basket product sits on a pivot under AllProducts, at zero local
        // offset.
        Assert.Equal(cat.AllProducts, first.BasketProduct.transform.parent.parent);
        Assert.Equal(Vector3.zero, first.BasketProduct.transform.localPosition);
        BuyActive();
        // The second right tap in a row returns the modifier to 0.
        Assert.Equal(0f, Controller.CurrentMovementSpeedModifier);
        EngineLoop.Run(2.5f);
        Assert.Equal(1f, Part(cat.CharacterAnimationController, "MouthBase").color.a, 2);

        // A missed shelf moves the list on; the missed item comes back after the others.
        ShoppingListProduct missed = list.Single(p => p.Status == ProductStatus.Active);
        // Walking past the active item's shelf marks it Inactive within 15 s and moves the list
        // on.
        Assert.True(EngineLoop.RunUntil(() => missed.Status == ProductStatus.Inactive, 15f));
        ShoppingListProduct last = null;
        while (list.Any(p => p.Status != ProductStatus.Bought)) last = BuyActive();
        // The missed item is the last to come back as active.
        Assert.Equal(missed, last);

        // The walk to the cash desk, the conveyor, then the wallet pays bill by bill.
        ShoppingWallet wallet = Object.FindObjectOfType<ShoppingWallet>();
        // The wallet's collider comes on once the cat has walked to the desk and the products
        // reached the belt end.
        Assert.True(EngineLoop.RunUntil(() => wallet.Collider.enabled, 30f));
        CashDescController desk = Object.FindObjectOfType<CashDescController>();
        Assert.Equal(desk.CharacterSetupPivot.position.x, cat.transform.position.x, 2);
        Assert.False(cat.CharacterAnimationController.GetComponent<Animator>().GetBool("walk"));
        Transform beltEnd = desk.transform.Find("BeltEnd");
        // AllProducts is unparented from the cat and rests at the belt end.
        Assert.Null(cat.AllProducts.parent);
        Assert.Equal(beltEnd.position.x, cat.AllProducts.position.x, 2);
        ShoppingWalletPaper[] papers = wallet.GetComponentsInChildren<ShoppingWalletPaper>();
        for (int i = 0; i < 3; i++)
        {
            Touch(wallet.transform.position);
            EngineLoop.Run(0.6f);
            // Each tap plus 0.6 s shrinks one more bill to near zero scale, so the count rises 1,
            // 2, 3.
            Assert.Equal(i + 1, papers.Count(p => p.transform.localScale.x < 0.01f));
        }
        BaseCharacterController cashier = desk.GetComponentInChildren<CashdeskMamaController>();
        Assert.Equal(1f, Part(cashier, "MouthHappy").color.a, 2);
        // After payment the products go back under the cat and it walks on to CharacterEnd, still
        // in the Shop.
        Assert.True(EngineLoop.RunUntil(() => cat != null && cat.AllProducts.parent == cat.transform, 6f));
        Assert.Equal(desk.transform.Find("CharacterEnd").position.x, cat.transform.position.x, 2);
        Assert.Equal(LevelId.Shop, Resolve<LevelChanger>().CurrentLevel);

        Assert.True(EngineLoop.RunUntil(() => Resolve<LevelChanger>().CurrentLevel == LevelId.MinigameTransition, 15f));
        // JustCompleted appears in the saved cycle data as _state 2; the six bought products are
        // counted.
        Assert.Equal(CycleCharacterConfigState.JustCompleted, Resolve<CycleCharacterConfigHolder>().CurrentGameplayCycle.CycleCharactersConfig[0].State);
        Assert.Contains("\"_state\":2", PlayerPrefs.GetString("Common.GameplayCycleData".EncryptToBase64()));
        Assert.Equal(1, GameSettings.CompleteShoppingCycles);
        Assert.Equal(6, PlayerPrefs.GetInt("ProductsCount"));

        // A product with no preview art is left off a new list.
        GameplayConfig config = Resolve<GameplayConfig>().Set("_productPreviews", new List<BaseProductPreview>());
        // With no preview art for any product, a new list of 11 comes back empty.
        Assert.Empty(config.GetNewShoppingList(11));
    }

    [Fact]
    public void HomeLeavesAfterTheInterstitialMarksExitWithoutFinishAndTheListIsRestored()
    {
        StartShop();
        ShoppingListProduct bought = BuyActive();
        // The list saved as Category/id pairs so it can be compared with the restored one.
        string saved = string.Join(",", Controller.ShoppingList.Select(p => p.Category + "/" + p.ProductID));
        Assert.True(Resolve<AdvertismentController>().IsAvailable(Advertisment.AdType.Interstitial));

        Touch(Object.FindObjectOfType<ShoppingHomeButton>().transform.position);
        // With an interstitial available, tapping home shows it first and the shop stays loaded
        // until the ad finishes.
        Assert.True(Appodeal.IsFullscreenAdShown);
        EngineLoop.Run(2f);
        Assert.Equal(LevelId.Shop, Resolve<LevelChanger>().CurrentLevel);
        Appodeal.FinishShownAd();
        Assert.True(EngineLoop.RunUntil(() => Resolve<LevelChanger>().CurrentLevel == LevelId.MainMenu && !Resolve<LevelChanger>().IsLoading, 5f));
        CycleCharacterConfig kompot = Resolve<CycleCharacterConfigHolder>().CurrentGameplayCycle.CycleCharactersConfig[0];
        // Leaving early marks Kompot ExitWithoutFinish, saved as _state 4.
        Assert.Equal(CycleCharacterConfigState.ExitWithoutFinish, kompot.State);
        Assert.Contains("\"_state\":4", PlayerPrefs.GetString("Common.GameplayCycleData".EncryptToBase64()));

        // Back in the shop the same list comes back: the bought item in the basket, the next one active.
        // The row starts at the shelf the character was chosen at.
        CategoryIDs chosenAt = Enum.Parse<CategoryIDs>(saved.Split(',')[2].Split('/')[0]);
        GameSettings.StartShelfCategory = chosenAt;
        LoadLevel(LevelId.Shop);
        Assert.Equal(chosenAt, Object.FindObjectsOfType<BaseShelf>().OrderBy(s => s.transform.position.x).First().Category);
        List<ShoppingListProduct> list = Controller.ShoppingList;
        Assert.Equal(saved, string.Join(",", list.Select(p => p.Category + "/" + p.ProductID)));
        // The restored list keeps its order and statuses, and the bought item is back in the
        // basket.
        Assert.Equal(new[] { ProductStatus.Bought, ProductStatus.Active }, list.Take(2).Select(p => p.Status));
        Assert.All(list.Skip(2), p => Assert.Equal(ProductStatus.Inactive, p.Status));
        Assert.True(list[0].BasketProduct.gameObject.activeSelf);
        Assert.Equal(Object.FindObjectOfType<GameplayCharacterController>().AllProducts, list[0].BasketProduct.transform.parent.parent);
        BuyActive();

        // Once something is bought no ad is shown: home leaves at once.
        GooglePlayBilling.BillingClient.TestPurchase("full_version");
        EngineLoop.Frame();
        Touch(Object.FindObjectOfType<ShoppingHomeButton>().transform.position);
        Assert.False(Appodeal.IsFullscreenAdShown);
        Assert.True(EngineLoop.RunUntil(() => Resolve<LevelChanger>().CurrentLevel == LevelId.MainMenu, 3f));
    }

    [Fact]
    public void CatsBlinkChangeMoodWalkAndWave()
    {
        MMKorzikCharacterController korzik = Cat<MMKorzikCharacterController>(new GameObject("Korzik"));
        KaramelkaCharacterController karamelka = Cat<KaramelkaCharacterController>(new GameObject("Karamelka"));
        tk2dSprite closed = Part(korzik, "EyesClosed");
        // A blink shuts the eyes within 3.5 s and opens them again within 0.3 s.
        Assert.True(EngineLoop.RunUntil(() => closed.color.a == 1f && Part(korzik, "EyesBase").color.a == 0f, 3.5f));
        Assert.True(EngineLoop.RunUntil(() => closed.color.a == 0f && Part(korzik, "EyesBase").color.a == 1f, 0.3f));

        // Korzik greets 3-5 s after the start: the hand swings up and comes back; Karamelka never waves.
        Transform hand = Part(korzik, "Hand").transform;
        // Korzik's hand swings past 150 degrees within 6 s, then returns to within half a degree
        // of 0.
        Assert.True(EngineLoop.RunUntil(() => hand.localEulerAngles.z > 150f, 6f));
        Assert.True(EngineLoop.RunUntil(() => Mathf.Abs(Angle(hand.localEulerAngles.z)) < 0.5f, 3f));
        // Karamelka's hand stays at 0 even when WaveHand is called.
        karamelka.WaveHand();
        EngineLoop.Run(1f);
        Assert.Equal(0f, Part(karamelka, "Hand").transform.localEulerAngles.z);

        // Moods: sad face and tilted head, back to the base face after 2 s; happy the same way.
        Transform head = korzik.transform.Find("Head");
        korzik.StandSad();
        EngineLoop.Run(0.3f);
        Assert.Equal(new[] { 1f, 1f, 0f, 0f }, new[] { "EyesSad", "MouthSad", "EyesBase", "MouthBase" }.Select(f => Part(korzik, f).color.a));
        // Sad tilts the head to -5 degrees with sad eyes and mouth shown.
        Assert.Equal(-5f, Angle(head.localEulerAngles.z), 1);
        EngineLoop.Run(2f);
        // Two seconds later the base face returns and the head straightens.
        Assert.Equal(new[] { 0f, 0f, 1f }, new[] { "EyesSad", "MouthSad", "MouthBase" }.Select(f => Part(korzik, f).color.a));
        Assert.True(EngineLoop.RunUntil(() => Part(korzik, "EyesBase").color.a == 1f, 0.3f), "the base eyes stay shut past a blink");
        Assert.Equal(0f, Angle(head.localEulerAngles.z), 1);
        karamelka.StandHappy(false);
        EngineLoop.Run(2.5f);
        Assert.Equal(new[] { 1f, 1f, 0f }, new[] { "EyesHappy", "MouthHappy", "MouthBase" }.Select(f => Part(karamelka, f).color.a));
        // Straight from one mood to the other: only the new face shows.
        karamelka.StandSad(false);
        EngineLoop.Run(0.3f);
        Assert.Equal(new[] { 1f, 1f, 0f, 0f }, new[] { "EyesSad", "MouthSad", "EyesHappy", "MouthHappy" }.Select(f => Part(karamelka, f).color.a));
        karamelka.StandHappy(false);
        EngineLoop.Run(0.3f);
        Assert.Equal(new[] { 1f, 1f, 0f, 0f }, new[] { "EyesHappy", "MouthHappy", "EyesSad", "MouthSad" }.Select(f => Part(karamelka, f).color.a));

        // Walk flags on the animator.
        korzik.StartWalk(3f);
        Animator animator = korzik.GetComponent<Animator>();
        Assert.True(animator.GetBool("walk"));
        Assert.Equal(3f, animator.GetFloat("walkSpeed"));
        korzik.StopWalk();
        Assert.False(animator.GetBool("walk"));
    }

    [Fact]
    public void AnEndlessRowSpawnsAheadAndRecyclesItsChunks()
    {
        List<SimpleSpawnObject> chunks = new List<SimpleSpawnObject>();
        using (Prefabs.Building())
        {
            // Two chunk prefabs, 4 and 3 units wide.
            chunks.Add(new GameObject("Wall").AddComponent<SimpleSpawnObject>().Set("_wight", 4f));
            chunks.Add(new GameObject("Window").AddComponent<SimpleSpawnObject>().Set("_wight", 3f));
        }
        Transform view = null, left = null, right = null;
        SceneManager.RegisterScene("Row", () =>
        {
            GameHost.SceneContext();
            view = new GameObject("View").transform;
            left = Bind(At(view.gameObject, "MiddleLeft", -8.9f, 0f), "MiddleLeft");
            right = Bind(At(view.gameObject, "MiddleRight", 8.9f, 0f), "MiddleRight");
            GameObject spawner = new GameObject("Spawner");
            // Generation starts at x -10, left of the left edge at -8.9.
            spawner.AddComponent<SimpleSpawner>().Set("startChunkGenerationPoint", At(spawner, "Start", -10f, 0f)).Set("_spawnObjects", chunks);
        });
        SceneManager.LoadScene("Row");
        EngineLoop.RunFrames(2);

        // 600 steps of 0.1 move the view 60 units; at each step the chunks must touch end to end,
        // cover the left edge and reach past the right one.
        for (int step = 0; step < 600; step++)
        {
            List<SimpleSpawnObject> row = Object.FindObjectsOfType<SimpleSpawnObject>().OrderBy(c => c.transform.position.x).ToList();
            for (int i = 1; i < row.Count; i++) Assert.Equal(row[i - 1].NextSpawnPoint.x, row[i].transform.position.x, 3);
            Assert.True(row[0].transform.position.x <= left.position.x);
            Assert.True(row.Last().NextSpawnPoint.x >= right.position.x, "the row must reach past the right edge");
            view.position += Vector3.right * 0.1f;
            EngineLoop.Frame();
        }
        // Recycled: the view passed 60 units, which takes 20 or more chunks when none is reused.
        Assert.InRange(Object.FindObjectsOfType<SimpleSpawnObject>(true).Length, 6, 16);
    }
}
