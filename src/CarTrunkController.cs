/*
 * Runs the car trunk loading minigame. On start it builds the character who just finished
 * shopping, wraps each filled basket slot in a draggable product, and splits the product count
 * across the car buckets as free slots. After a short delay the products are initialised with this
 * controller, and a repeating check plays a hint whenever no slot was filled since the previous
 * check. As free slots drop, HalfCompareSlots and CheckAllokFull play voice lines. Once every
 * bucket is full they start a timed music sequence and then the win popup.
 */
using System.Collections;
using System.Collections.Generic;
using Advertisment;
using Analytics;
using Zenject;
using DG.Tweening;
using Shopping;
using Shopping.Character;
using Shopping.Config;
using UnityEngine;

public class CarTrunkController : MonoBehaviour
{
    [Inject]
    private DiContainer _diContainer;
    [Inject]
    private CharacterConfigHolder _charactersHolder;
    [Inject]
    private CycleCharacterConfigHolder _cycleHolder;
    [Inject]
    private GameplayConfig _gamePlayConfig;
    [Inject]
    private PopupManager _popupManager;

    [Inject] 
    private SoundManager _soundManager;

    [Inject] 
    private IAnalyticsService _analyticsService;
    [Inject]
    private AppTimeCounterService _appTimeCounterService;
    [Inject]
    private AppTimerCounterReporter _appTimerCounterReporter;

    [SerializeField]
    private Transform _playerSpawnPoint;
    [SerializeField]
    private DragProduct _dragProduct;
    [SerializeField]
    public List<CarBucket> CarBuckets;

    /// <summary>
    /// Draggable wrappers created in Start, one per filled basket slot. The hint, locking and
    /// initialisation code all share this list.
    /// </summary>
    private List<DragProduct> _dNdProducts = new List<DragProduct>();
    private GameplayCycle _currentCycle;
    /// <summary>
    /// Free-slot total seen at the last hint check. PlayTutorial compares against it to tell
    /// whether the player placed anything since then.
    /// </summary>
    private int _freeslots;
    /// <summary>
    /// Free-slot total when play starts. It is set to 0 after the half-way voice so that voice
    /// plays only once.
    /// </summary>
    private int _startFreeSlots;
    private float _timeStartGame;
    private GameplayCharacterController _player;

    /// <summary>
    /// Hint animation. It picks a random product still outside a bucket and a random bucket that
    /// has free slots, clones the product, flies the clone to the bucket over two seconds, and then
    /// destroys it. Each retry loop runs only when the scan before it found at least one candidate.
    /// </summary>
    private IEnumerator MoveRandomSpirit()
    {
        bool isFindUnBucket = false;
        _dNdProducts.ForEach(prod =>
        {
            if (!prod.InBucket)
            {
                isFindUnBucket = true;
            }
        });
        DragProduct randomProduct = new DragProduct();
        if (isFindUnBucket)
        {
            while (randomProduct.InBucket || randomProduct == null)
            {
                randomProduct = _dNdProducts.GetRandomItem();
            }
        }

        bool isFindFree = false;
        CarBuckets.ForEach(car =>
        {
            if (car.FreeSlots != 0)
            {
                isFindFree = true;
            }
        });
        CarBucket randomBucket = new CarBucket();
        if (isFindFree)
        {
            while (randomBucket.FreeSlots == 0 || randomBucket == null)
            {
                randomBucket = CarBuckets.GetRandomItem();
            }

        }

        if (randomProduct != null && randomBucket != null)
        {
            // The clone's collider is turned off so it cannot be grabbed or dropped. It is hidden
            // first and only placed over the real product two frames later.
            DragProduct spirit = Instantiate(randomProduct);
            spirit.Hide(0, 0);
            spirit.Collider.enabled = false;
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            spirit.Hide(0.75f, 2);
            spirit.transform.position = randomProduct.transform.position;
            spirit.transform.DOScale(new Vector3(1.35f, 1.35f, 1), 0);
            spirit.transform.DOMoveZ(-18, 0);
            spirit.transform.DOMove(new Vector3(randomBucket.transform.position.x, randomBucket.transform.position.y, -18),2).OnComplete( () =>
            {
                Destroy(spirit.gameObject);
            });
        }
    }

    /// <summary>
    /// Each cycle character in the JustCompleted state is built under the spawn point and gets its
    /// basket restored, and its filled slots are converted. With several such characters, _player
    /// ends as the last one and InitPackages runs once for each.
    /// </summary>
    private void Start()
    {
        _analyticsService.LogEvent("GAME", new List<string> { "start_L_4" });
        _timeStartGame = _appTimeCounterService.CurrentSessionTimer;
        _currentCycle = _cycleHolder.CurrentGameplayCycle;
        for (var i = 0; i < _currentCycle.CycleCharactersConfig.Count; i++)
        {
            var cycleCharacter = _currentCycle.CycleCharactersConfig[i];
            if (cycleCharacter.State == CycleCharacterConfigState.JustCompleted)
            {
                GameplayCharacterController tempPlayer = _charactersHolder.CharactersConfigs.Find(
                    config => config.Character == cycleCharacter.Character).InstantiateCharacter(_diContainer);

                tempPlayer.transform.SetParent(_playerSpawnPoint);
                tempPlayer.transform.DOScale(new Vector3(-1, 1, 1), 0);
                tempPlayer.transform.DOLocalMove(Vector3.zero, 0);
                tempPlayer.DeactivateBubble();
                _gamePlayConfig.RestoreBasketProducts(cycleCharacter.BoughtProducts);
                tempPlayer.RestoreBasket(cycleCharacter.BoughtProducts);
                _player = tempPlayer;
                var childCount = tempPlayer.AllProducts.childCount;
                int products = 0;
                var filledSlots = new List<GameObject>();
                // A slot counts as filled when it has at least one child. The number of filled
                // slots becomes the total number of free car slots.
                for (int j = 0; j <= childCount - 1; j++)
                {
                    if (tempPlayer.AllProducts.GetChild(j).childCount != 0)
                    {
                        filledSlots.Add(tempPlayer.AllProducts.GetChild(j).gameObject);
                        products++;
                    }
                }
                foreach (var child in filledSlots)
                {
                    // Each clone takes the slot's local position, and the slot object is
                    // re-parented inside it, so moving the clone moves the slot's contents.
                    // FindSprites runs only after that re-parent.
                    DragProduct newDragProduct = Instantiate(_dragProduct.gameObject, tempPlayer.AllProducts).GetComponent<DragProduct>();
                    _dNdProducts.Add(newDragProduct);
                    newDragProduct.gameObject.SetActive(true);
                    newDragProduct.transform.DOLocalMove(child.transform.localPosition, 0);
                    newDragProduct.name = "product";
                    child.transform.SetParent(newDragProduct.transform);
                    child.transform.DOLocalMove(Vector3.zero, 0);
                    newDragProduct.FindSprites();
                }
                InitPackages(products);
                Invoke("InitProducts", 0.212f);
            }
        }
    }

    /// <summary>
    /// Example: with 8 starting slots, the voice fires once the remaining total across all buckets
    /// is 4 or less. A zero _startFreeSlots blocks the voice, both before InitProducts runs and
    /// after the voice has played.
    /// </summary>
    public void HalfCompareSlots()
    {
        int tempfreeslots = 0;
        CarBuckets.ForEach(bucket => tempfreeslots += bucket.FreeSlots);
        if (_startFreeSlots / 2f >= tempfreeslots && _startFreeSlots != 0)
        {
            _soundManager.StopSoundGroup(SoundGroup.Voice);
            _soundManager.PlayVoice("v_carTrunk_half");
            _startFreeSlots = 0;
        }
    }

    /// <summary>
    /// Gives every drag product a reference to this controller. It then takes one free-slot total
    /// and uses it for both the hint snapshot and the half-way threshold.
    /// </summary>
    private void InitProducts()
    {
        _soundManager.PlayVoice("v_carTrunk_start");
        _freeslots = 0;
        foreach (var ndrag in _dNdProducts)
        {
            ndrag.Init(this);
        }
        CarBuckets.ForEach(bucket => _freeslots += bucket.FreeSlots);
        _startFreeSlots = _freeslots;
        // The first hint check comes 5 s after initialisation, then one every 10 s.
        InvokeRepeating("PlayTutorial", 5, 10);
    }

    /// <summary>
    /// A hint fires only when the free-slot total equals the last snapshot and is not zero, meaning
    /// nothing was placed since the previous check. Any change just updates the snapshot. Example:
    /// 6 then 6 gives a hint, while 6 then 4 stores 4 and gives no hint. The check is skipped while
    /// a popup is open.
    /// </summary>
    private void PlayTutorial()
    {
        if (_popupManager.IsAnyPopupsOpened)
        {
            return;
        }
        int tempfreeslots = 0;
        CarBuckets.ForEach(bucket => tempfreeslots += bucket.FreeSlots);
        if (tempfreeslots == _freeslots && _freeslots != 0)
        {
            StartCoroutine(MoveRandomSpirit());
            _soundManager.StopSoundGroup(SoundGroup.Voice);
            _soundManager.PlayVoice("v_t_catTrunk");
        }
        else
        {
            _freeslots = tempfreeslots;
        }
    }

    /// <summary>
    /// Every call plays the success sound and the happy pose, which needs _player to have been set
    /// in Start. EndGame runs only when no bucket has a free slot left.
    /// </summary>
    public void CheckAllokFull()
    {
        _soundManager.PlaySfx("s_rightInteract1");
        _player.CharacterAnimationController.StandHappy(true);
        bool isFindNotFull = false;
        CarBuckets.ForEach(pack =>
        {
            if (pack.FreeSlots != 0)
            {
                isFindNotFull = true;
            }
        });
        if (!isFindNotFull)
        {
            EndGame();
        }
    }

    private void EndGame()
    {
        // The time-to-finish event is sent only on the first completion on this device, guarded by
        // a PlayerPrefs flag. The time is measured from Start.
        if (PlayerPrefs.GetInt("Time_to_finish_L_4") == 0)
        {
            PlayerPrefs.SetInt("Time_to_finish_L_4", 1);
            _analyticsService.LogEvent("GAME",
                new List<string>
                {
                    "Time_to_finish_L_4",
                    _appTimeCounterService.GetTimeStringForAnalytics((_appTimeCounterService.CurrentSessionTimer - _timeStartGame))
                });
        }
        _soundManager.StopSoundGroup(SoundGroup.Voice);
        _soundManager.PlayVoice("v_carTrunk_end");
        // Timeline after the last placement: music stops at 1 s, the win track plays at 1.5 s and
        // the win popup opens at 2 s. Music stops again at 4 s and the main theme resumes at 6 s.
        Invoke("StopMusic", 1f);
        Invoke("PlayWinMusic", 1.5f);
        Invoke("StopMusic", 4f);
        Invoke("ContiniuMusic", 6f);
        Invoke("ShowFinishPopup", 2);
    }

    public void BadSound()
    {
        _soundManager.PlaySfx("s_popupShow1");
    }

    private void StopMusic()
    {
        _soundManager.StopSoundGroup(SoundGroup.Music);
    }

    private void PlayWinMusic()
    {
        _soundManager.PlayMusic("s_collectedLastItem1");
    }

    private void ContiniuMusic()
    {
        _soundManager.StopSoundGroup(SoundGroup.Music);
        _soundManager.PlayMusic("b_theme1");
    }

    /// <summary>
    /// CarCheatButton also calls this directly. TransitionLevel 1 is stored before the win popup
    /// opens.
    /// </summary>
    public void ShowFinishPopup()
    {
        PlayerPrefs.SetInt("TransitionLevel", 1);
        _popupManager.ShowPopup(PopupId.Win);
    }

    /// <summary>
    /// Only products still outside a bucket are toggled, so products already placed keep their
    /// collider state.
    /// </summary>
    public void LockProducts(bool isLock)
    {
        _dNdProducts.ForEach(prod =>
        {
            if (!prod.InBucket)
            {
                prod.Collider.enabled = !isLock;
            }
        });
    }

    /// <summary>
    /// Every bucket except the last gets maxProducts divided by the bucket count, rounded, and the
    /// last bucket takes whatever remains so the total equals maxProducts. Example: 7 products over
    /// 3 buckets gives 2, 2 and 3. Mathf.RoundToInt rounds halves to even, so 5 products over 2
    /// buckets gives 2 and 3. At least one bucket is required.
    /// </summary>
    private void InitPackages(int maxProducts)
    {
        int assignedSlots = 0;
        for (int i = 0; i < CarBuckets.Count - 1; i++)
        {
            CarBuckets[i].FreeSlots = Mathf.RoundToInt((float)maxProducts / CarBuckets.Count);
            assignedSlots += CarBuckets[i].FreeSlots;
        }
        CarBuckets[CarBuckets.Count - 1].FreeSlots = maxProducts - assignedSlots;
    }

    private void Update()
    {
    }
}
