/*
 * Sends the player to the shop with a given character after a rewarded ad or a purchase. Zenject
 * supplies the character, its shelf category and its scene controller through Init. While enabled,
 * the popup listens to ad and purchase events. A matching ad reward sets a flag that the ad's
 * close event then reads, and a purchase counts only if the character's status has become Free.
 * Both paths store the choice in GameSettings and load the shop level, and hiding the popup calls
 * DeclineBuy on the scene character.
 */
using System;
using System.Collections.Generic;
using Advertisment;
using Store;
using UnityEngine;
using Zenject;

public class PopupWatchAds : PopupScreenWindow
{
	[SerializeField, Inject]
	private InAppController _inappController;
	
	[Inject]
	private LevelChanger _levelChanger;

	[Inject]
	private CharacterConfigHolder _characterConfig;

	[Inject] 
	private AdvertismentController _advertismentController;

	private const string advertismentRewardedTag = "Common.UnlockCharacter";

	private Shopping.Character.GameplayCharacterController _characterOnScene;
	
	private CharacterID _character;

	private Shopping.Categories.CategoryIDs _category;

	private bool advertismentRewardRecieved;


	[SerializeField] private string showSound = "s_popupShow1";
	[SerializeField] private List<string> voiceLines = new List<string> {"v_d_buyFullVersion1", "v_d_popupAds1"};
	
	[Inject]
	private void Init(CharacterID character, Shopping.Categories.CategoryIDs category, Shopping.Character.GameplayCharacterController characterOnScene)
	{
		_category = category;
		_character = character;
		_characterOnScene = characterOnScene;
	}

	private void PlayForCharacter()
	{
		_soundManager.PlaySfx("s_rightInteract1");
		// GameSettings carries the character and its starting shelf category into the shop level
		// loaded next.
		GameSettings.Character = _character;
		GameSettings.StartShelfCategory = _category;
		_levelChanger.StartLoadLevel(LevelId.Shop);
	}
	
	protected override void OnShow(Action callback)
	{
		_soundManager.PlaySfx(showSound);
		_soundManager.PlayVoice(voiceLines.GetRandomItem());
		
		base.OnShow(callback);
	}
	
	protected override void OnHide(Action callback)
	{
		base.OnHide(() =>
		{
			callback?.Invoke();
			// Runs inside the callback handed to the base hide, after the caller's own callback.
			_characterOnScene.DeclineBuy();
		});
	}

	
	
	private void OnAdvertismentRewardRecieved(int amount, string tag)
	{
		// Both sides are lowered, so a tag that differs only in case still matches; rewards with
		// any other tag are ignored.
		if ( tag.ToLower() == advertismentRewardedTag.ToLower())
		{
			advertismentRewardRecieved = true;
		}
	}

	private void OnAdvertismentClose(AdType adType)
	{
		// Reward and close come as separate events, so the level loads only on close and only if a
		// matching reward came first.
		if (advertismentRewardRecieved)
		{
			PlayForCharacter();
		}
	}

	private void OnPurchaseSuccess(InAppProduct inappProduct)
	{
		// Every purchase success reaches here, so the character's status is checked instead of the
		// product, and the level loads only when it is now Free.
		if (_characterConfig.Status(_character) == CharacterStatus.Free)
		{
			PlayForCharacter();
		}
	}

	/// <summary>
	/// These subscriptions are paired with the removals in OnDisable, so a disabled popup stops
	/// reacting to ad and purchase events.
	/// </summary>
	private void OnEnable()
	{
		_inappController.OnPurchaseSuccesses += OnPurchaseSuccess;
		_advertismentController.OnClosed += OnAdvertismentClose;
		_advertismentController.OnRewardRecieved += OnAdvertismentRewardRecieved;
	}

	private void OnDisable()
	{
		_inappController.OnPurchaseSuccesses -= OnPurchaseSuccess;
		_advertismentController.OnClosed -= OnAdvertismentClose;
		_advertismentController.OnRewardRecieved -= OnAdvertismentRewardRecieved;
	}
}
