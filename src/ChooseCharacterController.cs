/*
 * Drives the character-choice store scene. On Start it rebuilds the current gameplay cycle from
 * saved state: it places each unfinished character on a shelf, restores their baskets, and turns
 * finished characters into product or shelf unlocks. Cycle state lives in the cycle holder and is
 * saved after each change, while _productForUnlock, the egg and _charactersOnScene carry choices
 * between Init, the unlock methods and the shelf-shuffling timer. A character paid out of the
 * store walks to the door by a tween and then a coroutine, with tree, panel, scroll, characters
 * and shelf buttons locked until it has left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Analytics;
using ChooseCharacter.Panel;
using ChooseCharacter.Shelf;
using DG.Tweening;
using Shopping;
using Shopping.Categories;
using Shopping.Character;
using Shopping.Config;
using Shopping.Products;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

public class ChooseCharacterController : MonoBehaviour
{
    [Inject] private DiContainer _diContainer;
    [Inject] private EasterEggsConfigHolder _eggsConfigHolder;
    [Inject] private IAnalyticsService _analyticsService;
    [Inject] private LevelChanger _levelChanger;
    [Inject] private CharacterConfigHolder _charactersHolder;
    [Inject] private CycleCharacterConfigHolder _cycleHolder;
    [Inject] private ProductsConfigHolder _productsHolder;
    [Inject] private ShelfConfigHolder _shelvesHolder;
    [Inject] private GameplayConfig _gamePlayConfig;
    [Inject] private PopupManager _popupManager;
    [Inject] private PushRequestPopupRequestChecker _pushRequestPopupRequestChecker;
    [Inject] private VotePopupRequestChecker _votePopupRequestChecker;

    /// <summary>
    /// Its Value is treated as a normalised scroll position by MoveScrollToTarget, and its enabled
    /// flag doubles as a "scroll busy" guard there.
    /// </summary>
    [Inject(Id = "MainScroll")] private tk2dUIScrollableArea _mainScroll;
    [SerializeField] private Transform _leftAnchor;
    [SerializeField] private Transform _rightAnchor;

    [Inject] private ChooseCharacterPanel _panel;

    [Inject(Id = "TreeButtonCollider")] private BoxCollider _treeButtonCollider;

    [Inject] private List<ChooseCharacterShelf> _shelves;
    [Inject] SoundManager _soundManager;
    [SerializeField] Transform _doorPivot;

    /// <summary>
    /// Cached from the cycle holder and replaced whenever the cycle is refreshed, so it must be
    /// re-read after RefreshCycle.
    /// </summary>
    private GameplayCycle _currentCycle;
    /// <summary>
    /// Characters currently standing in the store. Lock, unlock, sign calculation and the random
    /// shuffle act only on this list, so removing a character here takes it out of all of them.
    /// </summary>
    private List<GameplayCharacterController> _charactersOnScene = new List<GameplayCharacterController>();
   
    [Space(10)]
    [SerializeField] [Header("Move character out path")]
    private Transform wpsParent;
    [SerializeField] private Transform startPoint; //  point near door  
    [SerializeField] private List<Transform> way1;   //  path to the door
    [SerializeField] private List<Transform> way2;   //  path to the zone where it will disappear
    [SerializeField] private List<Transform> doors;  //1 is left door , 2- right one  
    [SerializeField] private string doorSound = "s_doorOpen1";
    [SerializeField] private string breakeShoppingSound = "s_breakShopping1";

    /// <summary>
    /// Product chosen for the next unlock. It is set in CheckCycleBeforeInit or Init and read by
    /// shelf placement and UnlockNewProduct; null means nothing to unlock.
    /// </summary>
    private ProductConfig _productForUnlock;
    private bool _eggSpawned;
    private ChooseCharacterEggController _eggController;

    /// <summary>
    /// Shown while a character is walking out of the store and hidden again at the end of
    /// MoveCharOut.
    /// </summary>
    public GameObject LockUi;

  
    /// <summary>
    /// The visible length must be set before Init, because MoveScrollToTarget divides by
    /// ContentLength minus VisibleAreaLength when it scrolls to the first character.
    /// </summary>
    private void Start()
    {
        
        LockUi.SetActive(false);
        _mainScroll.VisibleAreaLength = this._rightAnchor.position.x - this._leftAnchor.position.x;
        _analyticsService.LogEvent("GAME", new List<string>() {"start_L_1"});
        Init();
    }

    /// <summary>
    /// Picks the egg after the last saved one, for example last saved Egg_03 gives Egg_04, and
    /// stops once the id would pass Egg_10. With no saved eggs it starts at Egg_01.
    /// </summary>
    private void InstantiateNewEgg()
    {
        List<EasterEggData> savedEggs = GameSettings.SavedEggsConfig;

        EasterEggID newEggIdForInstall = EasterEggID.Egg_01;

        if (savedEggs.IsNullOrEmpty() == false)
            newEggIdForInstall = savedEggs.Last().EggId + 1;

        if (newEggIdForInstall > EasterEggID.Egg_10)
            return;

        ChooseCharacterEggController eggController =
            _eggsConfigHolder.EasterEggsConfig.Find(obj => obj.EggId == newEggIdForInstall).EggPrefabOnShelf;

        // The instance stays inactive and unplaced until SetupEggAt puts it on a shelf pivot.
        this._eggController = _diContainer.InstantiatePrefabForComponent<ChooseCharacterEggController>(eggController);

        _eggController.SetID(newEggIdForInstall);
        _eggController.gameObject.SetActive(false);
    }

    /// <summary>
    /// Acts only while an egg exists and has no parent, so the first call places it and every later
    /// call leaves it where it is.
    /// </summary>
    private void SetupEggAt(Transform point)
    {
        if (this._eggController == null || this._eggController.transform.parent != null)
            return;
        
        this._eggController.transform.SetParent(point);
        this._eggController.transform.localPosition = Vector3.zero;
        this._eggController.transform.localScale = Vector3.one;
        this._eggController.transform.localRotation = Quaternion.identity;

        this._eggController.gameObject.SetActive(true);
    }

  
    /// <summary>
    /// Rebuilds the scene in one pass over the cycle's characters. Unlock checks run first, then
    /// each character is spawned or finalised, and signs and the panel are set up only after every
    /// character is on the scene.
    /// </summary>
    private void Init()
    {
        _currentCycle = _cycleHolder.CurrentGameplayCycle;

        CheckCycleBeforeInit();

        if (_productForUnlock == null)
            _productForUnlock = ShouldUnlockNewProduct();

        // True until the first spawned or just-completed character has claimed the initial scroll
        // target and egg placement.
        bool notCompletedCycleExists = true;

        if (GameSettings.CanShowNewEgg)
            InstantiateNewEgg();

        for (int i = 0; i < _currentCycle.CycleCharactersConfig.Count; i++)
        {
            CycleCharacterConfig savedCharacterInfo = _currentCycle.CycleCharactersConfig[i];

            if (!savedCharacterInfo.BoughtProducts.IsNullOrEmpty())
            {
                // A character whose every product is bought but who is not yet marked done becomes
                // JustCompleted here, so the JustCompleted branch further down handles them in
                // this same iteration.
                if (savedCharacterInfo.BoughtProducts.TrueForAll(obj2 => obj2.Status == ProductStatus.Bought) &&
                    savedCharacterInfo.State != CycleCharacterConfigState.Completed &&
                    savedCharacterInfo.State != CycleCharacterConfigState.JustCompleted)
                {
                    savedCharacterInfo.State = CycleCharacterConfigState.JustCompleted;

                    _cycleHolder.CurrentGameplayCycle.ShouldUnlockSomething = true;
                    _cycleHolder.SaveCycle();
                }
            }

            if (savedCharacterInfo.State == CycleCharacterConfigState.NotCompleted || savedCharacterInfo.State == CycleCharacterConfigState.ExitWithoutFinish)
            {
                // A character that left without finishing plays the break sound once, then goes
                // back to NotCompleted and is saved so the sound does not repeat on the next load.
                if (savedCharacterInfo.State == CycleCharacterConfigState.ExitWithoutFinish)
                {
                    _soundManager.PlaySfx(breakeShoppingSound);
                    savedCharacterInfo.State = CycleCharacterConfigState.NotCompleted;
                    _cycleHolder.SaveCycle();
                }

                GameplayCharacterController gameplayChar = _charactersHolder.CharactersConfigs
                    .Find(characterConfig => characterConfig.Character == savedCharacterInfo.Character)
                    .InstantiateCharacter(_diContainer);
                
                // With no product to unlock, this simply yields the first shelf in the list, which
                // is still used for the egg below.
                ChooseCharacterShelf suitableShelf =
                    _shelves.Find(shelf => _productForUnlock == null || shelf.Category == _productForUnlock.Category);

                ChooseCharacterShelf randomShelf = _shelves.FindAll(shelf => !shelf.Occupied && shelf.Unlocked).GetRandomItem();

                // If the product's category shelf is free, the character is pinned there with
                // MovementRestriction so the 10-second shuffle never moves it away. Otherwise it
                // takes a random free unlocked shelf.
                if (_productForUnlock != null && !suitableShelf.Occupied)
                {
                    SetupEggAt(suitableShelf.EggsPivots.GetRandomItem());
                    
                    gameplayChar.SetupToShelf(suitableShelf, i);
                    gameplayChar.MovementRestriction = true;
                }
                else
                {
                    gameplayChar.SetupToShelf(randomShelf, i);
                }

                _charactersOnScene.Add(gameplayChar);

                if (!savedCharacterInfo.BoughtProducts.IsNullOrEmpty())
                {
                    if (savedCharacterInfo.BoughtProducts.Any(product => product.Status == ProductStatus.Bought))
                    {
                        // Baskets are restored only if at least one product was already bought.
                        _gamePlayConfig.RestoreBasketProducts(savedCharacterInfo.BoughtProducts);
                        gameplayChar.RestoreBasket(savedCharacterInfo.BoughtProducts);
                    }
                }

                if (notCompletedCycleExists)
                {
                    SetupEggAt(suitableShelf.EggsPivots.GetRandomItem());

                    MoveScrollToTarget(gameplayChar.transform, true);
                    notCompletedCycleExists = false;
                }
            }

            if (savedCharacterInfo.State == CycleCharacterConfigState.JustCompleted)
            {
                // The finished character's products are restored, but the character itself is not
                // spawned. The scroll jumps to the door and the exit path is reset to its
                // unmirrored scale before the unlock check.
                _gamePlayConfig.RestoreBasketProducts(savedCharacterInfo.BoughtProducts);

                savedCharacterInfo.State = CycleCharacterConfigState.Completed;
                _cycleHolder.SaveCycle();

                MoveScrollToTarget(_doorPivot, true);
                this.wpsParent.localScale = new Vector3(1, 1, 1);

                CheckUnlockNewProductOrShelf();

                notCompletedCycleExists = false;
            }
        }

        _charactersOnScene.ForEach(obj => obj.CalculateSigns());

        _panel.Init(_currentCycle.CycleCharactersConfig, _charactersOnScene);

        // The shuffle starts 10 seconds after Init and repeats every 10 seconds for the life of
        // this component.
        InvokeRepeating(nameof(MoveRandomCatToAnotherShelf), 10, 10);
    }

    /// <summary>
    /// Resolves a pending unlock or a finished cycle before characters are spawned. When no
    /// character is JustCompleted but ShouldUnlockSomething is still set, the unlock is replayed
    /// here. A complete cycle with nothing pending is counted and replaced by a fresh cycle.
    /// </summary>
    private void CheckCycleBeforeInit()
    {
        bool cycleJustCompleted = _currentCycle.CycleCharactersConfig.Any(obj => obj.State == CycleCharacterConfigState.JustCompleted);

        if (!cycleJustCompleted && _cycleHolder.CurrentGameplayCycle.ShouldUnlockSomething)
        {
            _productForUnlock = ShouldUnlockNewProduct();

            if (_cycleHolder.CurrentGameplayCycleComplete)
            {
                // For a multi-character cycle whose shelf table yields None, there is no shelf to
                // unlock. The cycle is counted and refreshed without a popup.
                if (_currentCycle.CycleCharactersConfig.Count > 1 &&
                    _shelvesHolder.FindShelfForUnlock(_currentCycle.CycleNumber) == CategoryIDs.None)
                {
                    // Counts the cycle only when its number equals the stored count, so loading
                    // the same finished cycle twice does not add it twice.
                    if (_currentCycle.CycleNumber == GameSettings.CompleteGameplayCycles)
                        GameSettings.CompleteGameplayCycles++;
                    
                    _currentCycle.ShouldUnlockSomething = false;
                    _cycleHolder.RefreshCycle();
                    _currentCycle = _cycleHolder.CurrentGameplayCycle;
                    _cycleHolder.SaveCycle();
                }
                else
                {
                    CheckUnlockNewProductOrShelf();
                }
            }
            else
            {
                CheckUnlockNewProductOrShelf();
            }
        }
        else if (_cycleHolder.CurrentGameplayCycleComplete)
        {
            if (_currentCycle.CycleNumber == GameSettings.CompleteGameplayCycles)
                GameSettings.CompleteGameplayCycles++;

            _cycleHolder.RefreshCycle();
            _currentCycle = _cycleHolder.CurrentGameplayCycle;
            _cycleHolder.SaveCycle();
        }
    }

    /// <summary>
    /// Needs at least two characters not already moving. The mover is chosen only from those
    /// without MovementRestriction, so a character pinned to the unlock shelf stays put.
    /// </summary>
    private void MoveRandomCatToAnotherShelf()
    {
        if (_popupManager.IsAnyPopupsOpened)
            return;

        if (_charactersOnScene.FindAll(obj => obj.InMoveBetweenShelves == false).Count < 2)
            return;

        ChooseCharacterShelf shelfInfo = _shelves.FindAll(shelf => !shelf.Occupied && shelf.Unlocked).GetRandomItem();

        GameplayCharacterController character = _charactersOnScene
            .FindAll(obj => obj.InMoveBetweenShelves == false && obj.MovementRestriction == false).GetRandomItem();

        character.MoveToNewShelf(shelfInfo);
    }
    
    /// <summary>
    /// Sets the sad standing pose before moving, so the character walks to a random free unlocked
    /// shelf looking sad.
    /// </summary>
    public void MoveSadCatToAnotherShelf(GameplayCharacterController character)
    {
        ChooseCharacterShelf shelfInfo = _shelves.FindAll(shelf => !shelf.Occupied && shelf.Unlocked).GetRandomItem();
        
        character.CharacterAnimationController.StandSad(true);
        character.MoveToNewShelf(shelfInfo);
    }
    
    
    /// <summary>
    /// Sends a paid character out of the store. State is saved as PaidMoveOutFromStore right away,
    /// so a reload mid-walk will not spawn the character again, and the ShouldUnlockSomething flag
    /// survives until the unlock popup actually runs.
    /// </summary>
    public void MoveOutCatFromStore(GameplayCharacterController character)
    {
        LockTree();
        LockPanel();
        LockScroll();
        // Characters are locked before the leaving one is removed, so it stays locked and the
        // later UnlockCharacters calls never re-enable it.
        LockCharacters();
        LockButtonsUnlockShelves();

        var charConfig = _cycleHolder.CurrentGameplayCycle.CycleCharactersConfig.Find(obj => obj.Character == character.Character);
        charConfig.State = CycleCharacterConfigState.PaidMoveOutFromStore;
        // Gone from the store: no longer chosen, unlocked or moved with the others.
        _charactersOnScene.Remove(character);
        
        if (_cycleHolder.CurrentGameplayCycleComplete)
            _currentCycle.ShouldUnlockSomething = true;

        _cycleHolder.SaveCycle();
        this._panel.ReinitAllPanel();
        
        character.MovementRestriction = true;
        character.HideBubble(true);
        character.CharacterAnimationController.StandSad(false);
        
          
        // A character right of the path's origin mirrors both the path and itself, so the same
        // waypoints lead to the door from either side.
        if (character.transform.position.x > this.wpsParent.position.x)
        {
            this.wpsParent.localScale = new Vector3(-1, 1, 1);
            character.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            this.wpsParent.localScale = new Vector3(1, 1, 1);
            character.transform.localScale = new Vector3(1, 1, 1);
        }
        this.LockUi.SetActive(true);
        
        character.transform.SetParent(wpsParent);
        // Speed-based, so 6 is the walk speed in units per second and the time depends on
        // distance. The scroll follows to the door at the same linear pacing.
        character.transform.DOLocalMove(new Vector3(startPoint.localPosition.x, startPoint.localPosition.y, startPoint.localPosition.z), 6)
            .SetSpeedBased(true).SetEase(Ease.Linear)
            .OnStart(() =>
            {
                character.CharacterAnimationController.StartWalk(6);
                MoveScrollToTarget(_doorPivot, false, null, 6f, true, Ease.Linear);
            }).OnComplete(() =>
            {
                // A zero delay starts the exit walk as soon as the approach ends. After it
                // finishes, any pending unlock runs only if this departure completed the cycle.
                StartCoroutine(MoveCharOut(character.CharacterAnimationController, character.transform, () =>
                { 
                   UnlockTree();
                   UnlockPanel();
                   UnlockScroll();
                   UnlockCharacters();
                   UnlockButtonsUnlockShelves();

                   if (_cycleHolder.CurrentGameplayCycleComplete)
                       CheckUnlockNewProductOrShelf();
                }, 0f));
            });
    }

    /// <summary>
    /// Disables only the background collider, so touch scrolling stops but MoveScrollToTarget still
    /// works. ForceLockScroll below disables the whole component, which also makes
    /// MoveScrollToTarget return early.
    /// </summary>
    public void LockScroll()
    {
        _mainScroll.backgroundUIItem.GetComponent<BoxCollider>().enabled = false;
    }

    public void UnlockScroll()
    {
        _mainScroll.backgroundUIItem.GetComponent<BoxCollider>().enabled = true;
    }

    public void ForceLockScroll()
    {
        this._mainScroll.enabled = false;
    }

    public void ForceUnlockScroll()
    {
        this._mainScroll.enabled = true;
    }

    public void LockPanel()
    {
        _panel.Lock();
    }

    public void UnlockPanel()
    {
        _panel.Unlock();
    }

    public void LockCharacters()
    {
        _charactersOnScene.ForEach(obj => obj.LockChoose());
    }

    public void UnlockCharacters()
    {
        _charactersOnScene.ForEach(obj => obj.UnlockChoose());
    }

    public void LockTree()
    {
        _treeButtonCollider.enabled = false;
    }

    public void UnlockTree()
    {
        _treeButtonCollider.enabled = true;
    }

    public void LockButtonsUnlockShelves()
    {
        _shelves.ForEach(obj => obj.DisableUnlockButton());
    }

    public void UnlockButtonsUnlockShelves()
    {
        _shelves.ForEach(obj => obj.EnableUnlockButton());
    }

    public void LockAll()
    {
        LockScroll();
        LockPanel();
        LockCharacters();
        LockTree();
        LockButtonsUnlockShelves();
    }

    public void UnlockAll()
    {
        UnlockScroll();
        UnlockPanel();
        UnlockCharacters();
        UnlockTree();
        UnlockButtonsUnlockShelves();
    }

    /// <summary>
    /// While the cycle is still in progress, returns a random locked product. Once every character
    /// is Completed or paid out, only a single-character cycle gets one. Returns null when no
    /// product is locked.
    /// </summary>
    private ProductConfig ShouldUnlockNewProduct()
    {
        if (_currentCycle.CycleCharactersConfig.TrueForAll(obj =>
                obj.State == CycleCharacterConfigState.Completed || obj.State == CycleCharacterConfigState.PaidMoveOutFromStore))
        {
            if (_currentCycle.CycleCharactersConfig.Count == 1)
            {
                List<ProductConfig> lockedProductsList = _productsHolder.LockedProducts;

                if (lockedProductsList.IsNullOrEmpty() == false)
                {
                    return lockedProductsList.GetRandomItem();
                }
            }
        }
        else
        {
            List<ProductConfig> lockedProductsList = _productsHolder.LockedProducts;

            if (lockedProductsList.IsNullOrEmpty() == false)
            {
                return lockedProductsList.GetRandomItem();
            }
        }

        return null;
    }

    /// <summary>
    /// A complete cycle is counted here unconditionally. A single-character cycle unlocks a product
    /// with cycleCompleted true, and a multi-character cycle unlocks a shelf or, failing that,
    /// clears the flag and shows Win. An unfinished cycle offers a product popup with
    /// cycleCompleted false.
    /// </summary>
    private void CheckUnlockNewProductOrShelf()
    {
        bool productUnlocked = false;
        bool shelfUnlocked = false;

        if (_cycleHolder.CurrentGameplayCycleComplete)
        {
            GameSettings.CompleteGameplayCycles++;

            if (_currentCycle.CycleCharactersConfig.Count == 1)
            {
                productUnlocked = UnlockNewProduct(true);
            }
            else
            {
                shelfUnlocked = UnlockNewShelf();

                if (shelfUnlocked == false)
                {
                    _currentCycle.ShouldUnlockSomething = false;
                    _popupManager.ShowPopup(PopupId.Win);
                }
            }
        }
        else
        {
            productUnlocked = UnlockNewProduct(false);
        }

        // Analytics fire only when a popup for a product or shelf was actually shown.
        if (shelfUnlocked || productUnlocked)
        {
            _analyticsService.LogEvent("GAME", new List<string>() {"finish_L_6"});
        }
    }

    /// <summary>
    /// Shows at most one of push or vote request, push taking priority, and records the
    /// shopping-cycle count at which it appeared. Win is shown directly, or from the action handed
    /// to the push or vote popup, only when completeGameplayCycle is true.
    /// </summary>
    public void CheckFeedbackOrRate(bool completeGameplayCycle)
    {
        "WAS CHECKED".LogEditor(Color.white);
        
        if (_pushRequestPopupRequestChecker.RequestAvailable)
        {
            "_pushRequestPopupRequestChecker".LogEditor(Color.white);
            GameSettings.LastPushShowShoppingCycle = GameSettings.CompleteShoppingCycles;
            _popupManager.ShowPopup(PopupId.Push, null, new Action(() =>
            {
                if (completeGameplayCycle)
                    _popupManager.ShowPopup(PopupId.Win);
            }));
        }
        else if (_votePopupRequestChecker.RequestAvailable)
        {
            "_votePopupRequestChecker".LogEditor(Color.white);
            GameSettings.LastVoteShowShoppingCycle = GameSettings.CompleteShoppingCycles;
            _popupManager.ShowPopup(PopupId.Vote, null, new Action(() =>
            {
                if (completeGameplayCycle)
                    _popupManager.ShowPopup(PopupId.Win);
            }));
        }
        else if (completeGameplayCycle)
        {
            _popupManager.ShowPopup(PopupId.Win);
        }
    }
    
    /// <summary>
    /// Returns false and leaves ShouldUnlockSomething set when no product was chosen, so the unlock
    /// can be retried on a later load.
    /// </summary>
    private bool UnlockNewProduct(bool cycleCompleted)
    {
        if (_productForUnlock != null)
        {
            // The basket product and its category shelf are looked up before the config is marked
            // unlocked, and both are handed to the popup along with the scroll.
            BaseBasketProduct productForUnlock = _gamePlayConfig.GetProduct(_productForUnlock.Category, _productForUnlock.ProductID);
            ChooseCharacterShelf shelf = _shelves.Find(obj => obj.Category == _productForUnlock.Category);

            _productForUnlock.IsUnlocked = true;

            _popupManager.ShowPopup(PopupId.UnlockNewProduct, null, productForUnlock, shelf, _mainScroll,
                cycleCompleted);

            _cycleHolder.CurrentGameplayCycle.ShouldUnlockSomething = false;
            _cycleHolder.SaveCycle();

            Debug.Log("Unlocked product: " + _productForUnlock.Category + " " + _productForUnlock.ProductID);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The shelf depends only on the cycle number. On success the flag is cleared and saved, so the
    /// popup is not repeated on the next load.
    /// </summary>
    private bool UnlockNewShelf()
    {
        var shelfForUnlock = _shelvesHolder.FindShelfForUnlock(_currentCycle.CycleNumber);

        // None marks that this cycle has no shelf to unlock.
        if (shelfForUnlock != CategoryIDs.None)
        {
            _shelvesHolder.UnlockShelf(_currentCycle.CycleNumber);

            ChooseCharacterShelf shelf = _shelves.Find(obj => obj.Category == shelfForUnlock);

            _popupManager.ShowPopup(PopupId.UnlockNewShelf, null, shelf);
            _cycleHolder.CurrentGameplayCycle.ShouldUnlockSomething = false;
            _cycleHolder.SaveCycle();

            Debug.Log("UnlockedShelf: " + shelfForUnlock);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Maps the target's x inside the content to a scroll value that centres it. For example,
    /// content 40, visible 10 and target at 25 gives (25 − 5) / (40 − 10) ≈ 0.67. The value is not
    /// clamped here.
    /// </summary>
    public void MoveScrollToTarget(Transform target, bool immediate = false, Action onComplete = null, float timeScroll = 0.5f, bool speedBased = false, Ease easeType= Ease.Unset)
    {
        // Also returns while an earlier animated scroll is running, since every tween disables the
        // scroll until it completes.
        if (this._mainScroll.enabled == false)
            return;
        
        var coordinate = _mainScroll.contentContainer.transform.InverseTransformPoint(target.transform.position).x;
        var towardPoint = (coordinate - _mainScroll.VisibleAreaLength / 2) /
                          (_mainScroll.ContentLength - _mainScroll.VisibleAreaLength);

        if (immediate)
        {
            _mainScroll.Value = towardPoint;
        }
        else
        {
            if (speedBased)
            {
                // With SetSpeedBased, the duration argument is a speed. Dividing by ContentLength
                // turns content units per second into scroll-value units per second, for example 6
                // / 40 = 0.15 per second.
                DOTween.To(() => this._mainScroll.Value, (newValue) => this._mainScroll.Value = newValue, towardPoint,
                        timeScroll/_mainScroll.ContentLength)
                    .SetSpeedBased(true)
                    .SetEase(easeType)
                    .OnStart(() =>
                    {
                        _mainScroll.enabled = false;
                    })
                    .OnComplete(() =>
                    {
                        _mainScroll.enabled = true;
                        onComplete?.Invoke();
                    });
            }
            else
            {
                DOTween.To(() => this._mainScroll.Value, (newValue) => this._mainScroll.Value = newValue, towardPoint,
                        timeScroll)
                    .SetEase(easeType)
                    .OnStart(() =>
                    {
                        _mainScroll.enabled = false;
                    })
                    .OnComplete(() =>
                    {
                        _mainScroll.enabled = true;
                        onComplete?.Invoke();
                    });

            }
        }
    }
    
    #region Move character off

    /// <summary>
    /// Plays the exit in fixed timings: a 3 s walk along way1, shrinking to 0.8 during its second
    /// half, then the doors opening for 1.5 s and closing for 1.5 s. The second walk along way2
    /// starts 0.7 s after the doors begin moving, and everything unlocks 3 s after that.
    /// </summary>
    IEnumerator MoveCharOut(BaseCharacterController character, Transform SelectedCharacter, Action onComplete,
        float DelayStart = 1)
    {
        LockTree();
        LockPanel();
        LockScroll();
        LockCharacters();
        LockButtonsUnlockShelves();

        SelectedCharacter.transform.SetParent(wpsParent);
        // Snaps to the door start point in world space after reparenting, so callers need not have
        // placed the character there exactly.
        SelectedCharacter.transform.position = startPoint.position;
        yield return new WaitForEndOfFrame();


        LockPanel();
        yield return new WaitForSeconds(DelayStart);
        
        SelectedCharacter.DOLocalPath(TransformsToPositions(way1), 3, PathType.CatmullRom, PathMode.Ignore)
            .OnStart(() => { character.StartWalk(6); })
            .SetEase(Ease.Linear)
            .OnComplete(() => { character.StopWalk(); });

        yield return new WaitForSeconds(1.5f);

        SelectedCharacter.DOScale(0.8f, 1.5f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(1.5f);
        
        _soundManager.PlaySfx(doorSound);

        // Both doors slide out, then back to the same closed local x. The open sound plays again
        // as the left door starts closing.
        doors[0].DOLocalMoveX(-6, 1.5f).OnComplete(() =>
        {
            doors[0].DOLocalMoveX(-0.75f, 1.5f);
            _soundManager.PlaySfx(doorSound);    
        });
        doors[1].DOLocalMoveX(4.6f, 1.5f).OnComplete(() => { doors[1].DOLocalMoveX(-0.75f, 1.5f);});  
        

        yield return new WaitForSeconds(0.7f);

        SelectedCharacter.DOLocalPath(TransformsToPositions(way2), 2, PathType.CatmullRom, PathMode.Ignore)
            .OnStart(() => { character.StartWalk(3); })
            .SetEase(Ease.Linear)
            .OnComplete(() => { character.StopWalk(); });

        yield return new WaitForSeconds(3);


        UnlockTree();
        UnlockPanel();
        UnlockScroll();
        UnlockCharacters();
        UnlockButtonsUnlockShelves();
        
        this.LockUi.SetActive(false);
        onComplete?.Invoke();
    }
    
    
    /// <summary>
    /// Uses each waypoint's local position as given. DOLocalPath reads them in wpsParent's space,
    /// so they line up only when the waypoints share that frame; the mirroring scale on wpsParent
    /// then applies to the path as well.
    /// </summary>
    Vector3[] TransformsToPositions(List<Transform> points) {
        var positions = new List<Vector3>();
        foreach (var t in points) {
            positions.Add(t.localPosition);
        }

        return positions.ToArray();
    }

    #endregion
}
