/*
 * Plays a show sound and a random voice line when shown, like the character ad popup, but its only
 * action is to close itself. Any ad reward, whatever its tag, or any purchase success makes the
 * popup manager close the popup. The ad close handler is subscribed but empty, and hiding adds
 * nothing beyond the caller's callback.
 */
using System;
using System.Collections.Generic;
using Advertisment;
using Store;
using UnityEngine;
using Zenject;

public class PopupWatchAdsForFigure : PopupScreenWindow
{
	[Inject] private InAppController _inappController;
	[Inject] private AdvertismentController _advertismentController;
	[Inject] private PopupManager _popupManager;

	private const string advertismentRewardedTag = "Common.UnlockCharacter";

	private bool advertismentRewardRecieved;


	[SerializeField] private string showSound = "s_popupShow1";
	[SerializeField] private List<string> voiceLines = new List<string> {"v_d_buyFullVersion1", "v_d_popupAds1"};
	 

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
			
		});
	}

	
	
	private void OnAdvertismentRewardRecieved(int amount, string tag)
	{
		// Neither amount nor tag is checked, so a reward from any ad closes the popup.
		_popupManager.ClosePopup();
	}

	private void OnAdvertismentClose(AdType adType)
	{
	}

	private void OnPurchaseSuccess(InAppProduct inappProduct)
	{
		_popupManager.ClosePopup();
	}

	private void OnEnable()
	{
		// Subscribed while enabled and removed in OnDisable, so only an active popup closes on
		// these events.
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
