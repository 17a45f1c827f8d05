/*
 * Creates the customizable egg for the currently chosen egg id under a pivot. When a save is
 * requested, it logs first-time completion analytics and appends the egg's sticker layout to the
 * saved egg list in GameSettings.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using Analytics;

public class CustomEggSceneController : MonoBehaviour
{
	[Inject] private DiContainer _container;
	[Inject] private EasterEggsConfigHolder _easterEggsConfigHolder;
	[SerializeField] private Transform _eggPivot;
	[Inject] private IAnalyticsService _analyticsService;
	[Inject] private AppTimeCounterService _appTimeCounterService;
	
	private CustomEggEggController _egg;
	private float _timeStartGame;

	private void Start()
	{
		_timeStartGame = _appTimeCounterService.CurrentSessionTimer;
		InstantiateEgg();
	}

	private void InstantiateEgg()
	{
		// List.Find returns null when no config matches ChooseEggId, and the property access would
		// then throw. The chosen id must therefore exist in the config.
		var eggPrefab = _easterEggsConfigHolder.EasterEggsConfig.Find(obj => obj.EggId == GameSettings.ChooseEggId).EggPrefabCustomizable;
		
		_egg = _container.InstantiatePrefabForComponent<CustomEggEggController>(eggPrefab);
		_egg.transform.SetParent(_eggPivot);
		_egg.transform.localPosition = Vector3.zero;
	}

	public void SaveStickerConfig()
	{
		// A missing PlayerPrefs key reads as 0, so the completion time is logged only the first
		// time a layout is saved.
		if(PlayerPrefs.GetInt("Time_to_finish_mini_game_stickers") == 0)
		{
			PlayerPrefs.SetInt("Time_to_finish_mini_game_stickers", 1);
			_analyticsService.LogEvent("GAME", new List<string>
			{
				"Time_to_finish_mini_game_stickers",
				_appTimeCounterService.GetTimeStringForAnalytics(_appTimeCounterService.CurrentSessionTimer - _timeStartGame)
			});
		}
		
		var config = new EasterEggData();
		config.EggId = GameSettings.ChooseEggId;
		config.StickerData = _egg.GetStickersData();

		// Each save adds a new entry rather than replacing earlier ones. The list is then assigned
		// back through the property.
		var totalList = GameSettings.SavedEggsConfig;
		totalList.Add(config);

		GameSettings.SavedEggsConfig = totalList;
	}
}
