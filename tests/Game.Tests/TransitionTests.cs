/*
 * Minigame holds helpers shared by the minigame tests: cat rigs, a UI camera, positioned children,
 * empty scenes, a staged finished shopping round, the win popup prefab, a back key press and a
 * spawner. TransitionTests registers a transition scene built from a given number of parents and
 * palettes, stores the stage in TransitionLevel and loads the level. Stage 0 walks the cat to the
 * car and loads CarTrunk. Stage 1 drives the car away and loads SnowFigures when the ticket is
 * tapped. Stage 2 shows the created figure and loads ChooseCharacter. PlayerPrefs written before
 * Start decide which parent and palette appear.
 */
using System.Collections.Generic;
using System.Linq;
using GameTransition;
using Shopping.Categories;
using Shopping.Character;
using Shopping.Config;
using Shopping.Products;
using Shopping.ShoppingList;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>What the minigame scenes share: cats, the UI camera, the finished round (Kompot with bread bought).</summary>
public static class Minigame
{
    /// <summary>
    /// Adds the controller and gives it a sprite child for every face part and for waveHand, plus
    /// head and tail transforms and an Animator. The fields are set by string, so these names must
    /// match the controller's own fields.
    /// </summary>
    public static T Cat<T>(GameObject go) where T : BaseCharacterController
    {
        T cat = go.AddComponent<T>();
        foreach (string part in new[] { "eyesBase", "eyesHappy", "eyesSad", "eyesClosed", "mouthBase", "mouthHappy", "mouthSad", "waveHand" })
            cat.Set(part, go.Child(part).AddComponent<tk2dSprite>());
        return cat.Set("head", go.Child("head").transform).Set("tail", go.Child("tail").transform).Set("charAnimator", go.AddComponent<Animator>());
    }

    /// <summary>
    /// Resolves from the project container, so it only works after GameHost.Launch.
    /// </summary>
    private static T Resolve<T>() => Zenject.ProjectContext.Instance.Container.Resolve<T>();

    /// <summary>
    /// Places the camera at z -500 and gives it both tk2dCamera and tk2dUICamera, which callers
    /// fetch with GetComponent.
    /// </summary>
    public static Camera UiCamera()
    {
        GameObject go = new GameObject("UICamera");
        go.transform.position = new Vector3(0, 0, -500);
        Camera camera = go.AddComponent<Camera>();
        go.AddComponent<tk2dCamera>();
        go.AddComponent<tk2dUICamera>();
        return camera;
    }

    /// <summary>
    /// Extension on GameObject: takes the named child and sets its world position, with z
    /// defaulting to 0.
    /// </summary>
    public static Transform At(this GameObject parent, string name, float x, float y, float z = 0)
    {
        Transform t = parent.Child(name).transform;
        t.position = new Vector3(x, y, z);
        return t;
    }

    /// <summary>
    /// Registers a scene that holds nothing but its context, so a level can be loaded as a plain
    /// destination.
    /// </summary>
    public static void EmptyScene(LevelId level) => SceneManager.RegisterScene(level.ToString(), () => GameHost.SceneContext());

    /// <summary>The shop's end (as ShoppingGameplayController leaves it): Kompot JustCompleted with bread 1..n on pivots 0..n-1.</summary>
    public static void FinishedRound(int bought)
    {
        GameplayCharacterController kompot;
        List<BaseBasketProduct> products = new List<BaseBasketProduct>();
        using (Prefabs.Building())
        {
            GameObject go = new GameObject("Kompot");
            GameObject pivots = go.Child("Pivots");
            List<Transform> pivotList = new List<Transform>();
            // This builds one more pivot than there are products. For example, bought 2 gives
            // pivots at x -3, -1.5 and 0.
            for (int i = 0; i < bought + 1; i++) pivotList.Add(pivots.At("Pivot" + i, i * 1.5f - 3, 0));
            kompot = go.AddComponent<GameplayCharacterController>()
                .Set("_characterAnimationController", Cat<BaseCharacterController>(go.Child("Body")))
                .Set("_productPreviewBubble", go.Child("Bubble").transform)
                .Set("_pivotsParent", pivots.transform).Set("_cartProductPivots", pivotList);
            // Bread IDs run from 1 to bought and come from casting i to BreadProductsIDs.
            for (int i = 1; i <= bought; i++)
            {
                GameObject bread = new GameObject("Bread" + i);
                bread.AddComponent<tk2dSprite>();
                products.Add(bread.AddComponent<BreadBasketProduct>().Set("_productID", (BreadProductsIDs)i));
            }
        }
        // Uses Resolve, so FinishedRound has to run after GameHost.Launch, which both tests'
        // setups keep.
        Resolve<CharacterConfigHolder>().CharactersConfigs.Find(a => a.Character == CharacterID.Kompot).Set("_prefab", kompot);
        Resolve<GameplayConfig>().Set("_basketProducts", products);
        // The first character of the current cycle becomes JustCompleted with bread i + 1 on pivot
        // i. For example, bought 3 puts IDs 1, 2 and 3 on pivots 0, 1 and 2, and stage 0 then
        // finds three breads.
        CycleCharacterConfig config = Resolve<CycleCharacterConfigHolder>().CurrentGameplayCycle.CycleCharactersConfig[0];
        config.State = CycleCharacterConfigState.JustCompleted;
        config.BoughtProducts = Enumerable.Range(0, bought)
            .Select(i => new ShoppingListProduct(CategoryIDs.Bread, i + 1) { Status = ProductStatus.Bought, BasketPivotNumber = i }).ToList();
    }

    public static void WinPopup()
    {
        using (Prefabs.Building())
        {
            GameObject go = new GameObject("PopupWin");
            go.AddComponent<PopupWin>().Set("miuAnimation", go.Child("Miu").AddComponent<tk2dSpriteAnimator>())
                .Set("faces", new List<tk2dSprite> { go.Child("Face").AddComponent<tk2dSprite>() });
            Resources.Register("Popups/PopupWin", go);
        }
    }

    public static void BackKey()
    {
        // Escape is held down for one frame and released on the next, so the key is seen pressed
        // once.
        Input.SetKey(KeyCode.Escape, true);
        EngineLoop.Frame();
        Input.SetKey(KeyCode.Escape, false);
        EngineLoop.Frame();
    }

    public static PlayerSpawner Spawner(GameObject go, Transform point)
    {
        BaseCharacterController prefab;
        // The spawner's only prefab is a cat built under Prefabs.Building.
        using (Prefabs.Building()) prefab = Cat<BaseCharacterController>(new GameObject("KompotCat"));
        return go.AddComponent<PlayerSpawner>().Set("_characterPrefabs", new List<BaseCharacterController> { prefab }).Set("_spawnPoint", point);
    }
}

/// <summary>TransitionController stages 0/1/2 with ParentController and CarColorController.</summary>
public class TransitionTests : EngineTest
{
    /// <summary>
    /// The two palettes differ in every colour, but the tests compare only ColorBase (red versus
    /// blue).
    /// </summary>
    private static readonly CarPallete[] Palettes =
    {
        new CarPallete(new Color32(200, 0, 0, 255), new Color32(1, 1, 1, 255), new Color32(2, 2, 2, 255), new Color32(3, 3, 3, 255)),
        new CarPallete(new Color32(0, 0, 200, 255), new Color32(4, 4, 4, 255), new Color32(5, 5, 5, 255), new Color32(6, 6, 6, 255)),
    };

    private Camera _camera;
    private Transform _spawnPoint, _target, _ticket, _car;
    private List<ParentModel> _parents;
    private List<Transform> _figures;
    private tk2dSprite _carBase;
    private Animator _carAnimator;

    /// <summary>
    /// Registers the builder for the next load. Only the first parents and palettes entries are
    /// used, so registering again with fewer rebuilds the scene smaller.
    /// </summary>
    private void Scene(int parents, int palettes)
    {
        SceneManager.RegisterScene(LevelId.MinigameTransition.ToString(), () =>
        {
            GameHost.SceneContext();
            _camera = Minigame.UiCamera();
            GameObject root = new GameObject("Transition");
            _car = root.At("Car", 4, -2);
            _carAnimator = _car.gameObject.AddComponent<Animator>();
            _carBase = _car.gameObject.AddComponent<tk2dSprite>();
            GameObject trunk = _car.gameObject.Child("Trunk");
            _spawnPoint = root.At("SpawnPoint", -6, -2);
            _target = root.At("CarWp", 2, -2);
            // The ticket starts at z -5 with zero scale; stage 1 later moves it to (0, 1.25,
            // -199).
            _ticket = root.At("Ticket", 4, -2, -5);
            _ticket.localScale = Vector3.zero;
            ArtistCharacterController artist = Minigame.Cat<ArtistCharacterController>(root.Child("Artist"));
            artist.transform.position = new Vector3(-5, 2, 0);
            tk2dSprite dummy = root.Child("Dummy").AddComponent<tk2dSprite>();
            // The dummy sprite starts inactive and is handed to the animation as is.
            dummy.gameObject.SetActive(false);
            // The two figures sit at x 0 and 2 with zero scale; stage 2 grows only the created
            // figure to full scale.
            _figures = Enumerable.Range(0, 2).Select(i => root.At("Figure" + i, i * 2, 0)).ToList();
            _figures.ForEach(f => f.localScale = Vector3.zero);
            _parents = Enumerable.Range(0, parents).Select(i =>
            {
                // Parents are children of the car, and each one has a cat in the street and a cat
                // in the car, whose active flags the tests read.
                GameObject go = _car.gameObject.Child("Parent" + i);
                ParentModel model = go.AddComponent<ParentModel>();
                model.CatInStreet = Minigame.Cat<BaseCharacterController>(go.Child("Street"));
                model.CatInCar = Minigame.Cat<BaseCharacterController>(go.Child("InCar"));
                return model;
            }).ToList();

            GameTransitionAnimation animation = root.AddComponent<GameTransitionAnimation>()
                .Set("_carAnimator", _carAnimator).Set("_car", _car).Set("_carTrunk", trunk.transform).Set("_ticket", _ticket)
                .Set("_dummy", dummy).Set("_snowShovels", root.Child("Shovels")).Set("_artCat", artist).Set("_figures", _figures)
                .Set("_camera", _camera.GetComponent<tk2dCamera>()).Set("_figureEffectPrefab", root.Child("Effect").AddComponent<ParticleSystem>());
            ParentController parentController = root.AddComponent<ParentController>().Set("_parents", _parents).Set("_transitionAnimator", animation);
            // Only the base sprite list has a sprite in it, so a palette can only be seen through
            // _carBase's colour.
            CarColorController colors = root.AddComponent<CarColorController>().Set("_spriteBase", new List<tk2dSprite> { _carBase })
                .Set("_spriteContour", new List<tk2dSprite>()).Set("_spriteTrunk", new List<tk2dSprite>()).Set("_spriteRoof", new List<tk2dSprite>())
                .Set("_carPalletes", Palettes.Take(palettes).ToList());
            TransitionController controller = root.AddComponent<TransitionController>()
                .Set("_playerSpawnPoint", _spawnPoint).Set("_targetWp", _target).Set("_ticket", _ticket).Set("_artist", artist.transform)
                .Set("_parentController", parentController).Set("_spawner", Minigame.Spawner(root, _spawnPoint))
                .Set("_transitionAnimation", animation).Set("_carColorController", colors);
            // TicketButton lets a tap on the ticket reach the controller; stage 1 taps it through
            // _camera.
            _ticket.gameObject.AddComponent<TicketButton>().Set("_transitionController", controller);
        });
    }

    private void Start(int stage)
    {
        // The stage has to be stored before the scene is loaded.
        PlayerPrefs.SetInt("TransitionLevel", stage);
        Scene(2, 2);
        // Registers every destination a stage can load, so each stage's ending can happen.
        Minigame.EmptyScene(LevelId.CarTrunk);
        Minigame.EmptyScene(LevelId.SnowFigures);
        Minigame.EmptyScene(LevelId.ChooseCharacter);
        GameHost.Launch();
        Minigame.FinishedRound(3);
        LoadLevel(LevelId.MinigameTransition);
    }

    private static LevelId Level => Resolve<LevelChanger>().CurrentLevel;

    [Fact]
    public void Stage0TheCatWalksToTheCarAndCarTrunkLoads()
    {
        // With both indexes preset to 1, stage 0 keeps them: parent 1's street cat is shown and
        // palette 1 is applied.
        PlayerPrefs.SetInt("LastParentIndex", 1);
        PlayerPrefs.SetInt("CarPalleteIndex", 1);
        Start(0);
        GameplayCharacterController kompot = _spawnPoint.GetComponentInChildren<GameplayCharacterController>();
        Assert.Equal(3, kompot.AllProducts.GetComponentsInChildren<BreadBasketProduct>().Length);
        Assert.Equal(new[] { false, true }, _parents.Select(p => p.CatInStreet.gameObject.activeSelf));
        // The palette colour is only checked after one frame has run.
        EngineLoop.Frame();
        Assert.Equal(Palettes[1].ColorBase, (Color32)_carBase.color);

        // At 2.5 seconds the cat is walking. By 4.5 seconds it has stopped exactly on CarWp while
        // the level is still the transition, and CarTrunk follows within 2 more seconds.
        EngineLoop.Run(2.5f);
        Assert.True(kompot.GetComponentInChildren<Animator>().GetBool("walk"));
        EngineLoop.Run(2f);
        Assert.False(kompot.GetComponentInChildren<Animator>().GetBool("walk"));
        Assert.Equal(_target.position, kompot.transform.position);
        Assert.Equal(LevelId.MinigameTransition, Level);
        Assert.True(EngineLoop.RunUntil(() => Level == LevelId.CarTrunk, 2f));
    }

    [Fact]
    public void Stage1TheCarLeavesTheTicketShowsAndItsTapLoadsSnowFigures()
    {
        // No indexes are preset here, and parent 0's street cat shows.
        Start(1);
        Assert.True(_parents[0].CatInStreet.gameObject.activeSelf);
        // After 6 seconds the cat is in the car, the car's move flag is set and the ticket has
        // reached its shown position.
        EngineLoop.Run(6f);
        Assert.True(_parents[0].CatInCar.gameObject.activeSelf);
        Assert.True(_carAnimator.GetBool("move"));
        Assert.Equal(new Vector3(0, 1.25f, -199), _ticket.position);
        Assert.Equal(LevelId.MinigameTransition, Level);

        Tap(_camera, _ticket.position);
        Assert.True(EngineLoop.RunUntil(() => Level == LevelId.SnowFigures, 2f));
    }

    [Fact]
    public void Stage2NewParentAndCarColoursShowTheFigureAndChooseCharacterLoads()
    {
        // Created figure index 1 decides which figure is scaled up.
        PlayerPrefs.SetInt("CreatedFigureIndex", 1);
        Start(2);
        // Starting without preset indexes, stage 2 stores 1 for both the parent and the palette
        // and applies palette 1.
        Assert.Equal(1, PlayerPrefs.GetInt("LastParentIndex"));
        Assert.Equal(1, PlayerPrefs.GetInt("CarPalleteIndex"));
        Assert.Equal(Palettes[1].ColorBase, (Color32)_carBase.color);
        Assert.NotNull(_spawnPoint.GetComponentInChildren<BaseCharacterController>());
        Assert.True(_parents[1].CatInCar.gameObject.activeSelf);
        EngineLoop.Run(2f);
        Assert.Equal(Vector3.one, _figures[1].localScale);
        Assert.Equal(Vector3.zero, _figures[0].localScale);
        // ChooseCharacter loads within 14 seconds, and IsNotCompleteSomeCycle is left at 0.
        Assert.True(EngineLoop.RunUntil(() => Level == LevelId.ChooseCharacter, 14f));
        Assert.Equal(0, PlayerPrefs.GetInt("IsNotCompleteSomeCycle"));

        // With one parent and one palette, the last ones (index 0) are kept instead of rerolled forever.
        PlayerPrefs.SetInt("LastParentIndex", 0);
        PlayerPrefs.SetInt("CarPalleteIndex", 0);
        PlayerPrefs.SetInt("TransitionLevel", 2);
        // Registers the builder again with one parent and one palette before loading the level a
        // second time.
        Scene(1, 1);
        LoadLevel(LevelId.MinigameTransition);
        Assert.True(_parents[0].CatInCar.gameObject.activeSelf);
        Assert.Equal(Palettes[0].ColorBase, (Color32)_carBase.color);
    }
}
