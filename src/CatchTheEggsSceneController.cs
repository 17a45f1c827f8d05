/*
 * Runs the egg-catching mini-game. Start records the session time, fills each shelf with random
 * eggs and starts a coroutine that asks one eligible shelf to throw every 1 to 2.5 seconds.
 * Shelves call GetNewEgg to refill a pivot after each throw. Popup events stop and restart the
 * coroutine. EndGame stops it for good, logs a first-time analytics event and shows the win popup
 * two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zenject;
using Analytics;

public class CatchTheEggsSceneController : MonoBehaviour
{
	[Inject] private DiContainer _diContainer;
	[Inject] private PopupManager _popupManager;
	[Inject] private CatchTheEggsCharacterController _character;
	[Inject] private EasterEggsConfigHolder _eggsConfigHolder; 
	[Inject] private SoundManager _soundManager;
	[Inject] private IAnalyticsService _analyticsService;
	[Inject] private AppTimeCounterService _appTimeCounterService;

	private const int _eggsOnOneThrower = 5;
	/// <summary>
	/// This is the longest run of throws one shelf may make before another shelf must be chosen.
	/// </summary>
	private const int _eggsInARowMaxCount = 3;
	
	[Inject] private List<CatchTheEggsShelf> _eggsThrowers;
	private Dictionary<EasterEggID, CatchTheEggsEggController> _defaultEggsPrefabs = new Dictionary<EasterEggID, CatchTheEggsEggController>();
	private List<CatchTheEggsEggController> _loadedEggsPrefabs = new List<CatchTheEggsEggController>();

	private bool _gameEnded;
	private CatchTheEggsShelf _lastEggThrowShelf;
	private int _eggsShelfThrowCount;
	private float _timeStartGame;
	
	private void Start()
	{
		_timeStartGame = _appTimeCounterService.CurrentSessionTimer;
		InitGame();
		StartGame();
	}

	private void InitGame()
	{
		List<CatchTheEggsEggController> initList = new List<CatchTheEggsEggController>();
        
		// Entries are keyed by EggId, so Dictionary.Add throws if two configs share an id.
		_eggsConfigHolder.EasterEggsConfig.ForEach(config => { _defaultEggsPrefabs.Add(config.EggId, config.EggPrefabThrowable); });

		// Three shelves need 15 eggs. The int overload of Random.Range excludes its maximum, so
		// the index stays within 0 to Count-1.
		while(initList.Count < _eggsThrowers.Count * _eggsOnOneThrower)
		{
			var randomItem = _defaultEggsPrefabs.ElementAt(UnityEngine.Random.Range(0, _defaultEggsPrefabs.Count));
			var item = _diContainer.InstantiatePrefabForComponent<CatchTheEggsEggController>(randomItem.Value);
			item.Init(randomItem.Key);
			initList.Add(item); 
		}

		for(int i = 0; i < _eggsThrowers.Count; i++)
		{
			// The list is cut into blocks of five, so shelf 1 gets items 5 to 9.
			_eggsThrowers[i].PlaceEggs(initList.Skip(i * _eggsOnOneThrower).Take(_eggsOnOneThrower).ToList());
		}
	}

	public CatchTheEggsEggController GetNewEgg()
	{
		var randomItem = _defaultEggsPrefabs.ElementAt(UnityEngine.Random.Range(0, _defaultEggsPrefabs.Count));
		var item = _diContainer.InstantiatePrefabForComponent<CatchTheEggsEggController>(randomItem.Value);
		item.Init(randomItem.Key);
		return item;
	}
	
	private IEnumerator ThrowNewEggCycle()
	{
		while(true)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f, 2.5f));

			// After shelf A throws three times in a row, A is excluded. If no other shelf
			// qualifies, the loop waits and tries again.
			var availableThrowers = _eggsThrowers.FindAll(thrower => thrower.HasEggs && !thrower.ThrowAnimationInProgress && (_eggsShelfThrowCount < _eggsInARowMaxCount || thrower != _lastEggThrowShelf));
			if(availableThrowers.IsNullOrEmpty()) continue;
						
			var newThrower = availableThrowers.GetRandomItem();
			// Switching shelves resets the streak to 1, and repeating the same shelf extends it.
			if(_lastEggThrowShelf != newThrower)
			{
				_lastEggThrowShelf = newThrower;
				_eggsShelfThrowCount = 1;
			}
			else
				_eggsShelfThrowCount++;
			
			newThrower.ThrowNewEgg();
		}
	}

	public void EndGame()
	{
		// Repeated calls return here, so the sounds, analytics and win popup happen once.
		if(_gameEnded)
			return;
		
		_gameEnded = true;
		StopCoroutine("ThrowNewEggCycle");
		
		_soundManager.PlaySfx("s_collectedLastItem1", string.Empty);
		_soundManager.PlayVoice("v_d_catchTheEggs_Win", string.Empty);

		// GetInt returns 0 for a missing key, so the timing event is logged only on the first
		// finish stored in PlayerPrefs.
		if (PlayerPrefs.GetInt("Time_to_finish_mini_game_eggs") == 0)
		{
			PlayerPrefs.SetInt("Time_to_finish_mini_game_eggs", 1);
			_analyticsService.LogEvent("GAME", new List<string>
			{
				"Time_to_finish_mini_game_eggs",
				_appTimeCounterService.GetTimeStringForAnalytics(_appTimeCounterService.CurrentSessionTimer - _timeStartGame)
			});
		}
		
		Invoke(nameof(ShowWinPopup), 2f);
	}

	private void StartGame()
	{
		// The coroutine is started by name because StopCoroutine with a string stops only
		// coroutines started with that same string.
		StartCoroutine("ThrowNewEggCycle");
		_soundManager.PlayVoice("v_d_catchTheEggs_Intro", string.Empty);
	}

	private void ShowWinPopup()
	{
		_popupManager.ShowPopup(PopupId.Win);
	}
	
	private void OnPopupShow(PopupId popupId)
	{
		StopCoroutine("ThrowNewEggCycle");
	}
	
	private void OnPopupClose(PopupId popupId)
	{
		// Throwing resumes only after the last popup closes and while the game isn't over, so
		// closing the win popup doesn't restart it.
		if(_popupManager.IsAnyPopupsOpened || _gameEnded)
			return;
		
		StartCoroutine("ThrowNewEggCycle");
	}
	
	private void OnEnable()
	{
		_popupManager.OnPopupShow += OnPopupShow;
		_popupManager.OnPopupClose += OnPopupClose;
	}

	private void OnDisable()
	{
		_popupManager.OnPopupShow -= OnPopupShow;
		_popupManager.OnPopupClose -= OnPopupClose;
	}
}
