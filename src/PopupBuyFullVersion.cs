/*
 * Shows a full-version offer that is settled either by an in-app purchase or by an ad, and then
 * may start the shop level with a character. Init receives optional values from Zenject and uses
 * the purpose to choose between the buy form and the reward form and to pick the voice line.
 * Purchase, ad-close and ad-reward events are subscribed while the popup is enabled. Each success
 * path leads into PlayForCharacter, which runs the success callback, writes GameSettings and loads
 * the Shop level. Every purchase or ad close ends by closing the popup, and OnHide makes the
 * character on scene decline when no purchase happened.
 */
using UnityEngine;
using Zenject;
using Store;
using System;
using Shopping.Character;
using System.Collections.Generic;

public class PopupBuyFullVersion : PopupScreenWindow
{
    [Inject]
    private InAppController _inappController;
    [Inject]
    private AdvertismentController _advertismentController;
    [Inject]
    private PopupManager _popupManager;
    [Inject]
    private AppTimerCounterReporter _appTimerCounterReporter;
    [Inject]
    private LevelChanger _levelChanger;
    [Inject]
    private CharacterConfigHolder _characterConfig;

    [SerializeField]
    private GameObject _formBuy;
    [SerializeField]
    private GameObject _formReward;

    private System.Action _successCallback;
    private GameplayCharacterController _characterOnScene;
    private CharacterID _character;
    private Shopping.Categories.CategoryIDs _category;
    /// <summary>
    /// Its integer parity picks the form: even values show the buy form, odd values the reward
    /// form.
    /// </summary>
    private PopupPuppose _purpose;

    /// <summary>
    /// Compared without regard to case against the tag of each received reward.
    /// </summary>
    private const string advertismentRewardedTag = "Common.UnlockCharacter";
    /// <summary>
    /// Set by a matching reward and read when the ad closes; nothing in this class clears it.
    /// </summary>
    private bool advertismentRewardRecieved;

    private bool _purchaseSuccess;
 

    [SerializeField]
    private string showSound = "s_popupShow1";
    [SerializeField]
    private List<string> voiceLines = new List<string> { "v_d_buyFullVersion1", "v_d_buyFullVersion2" };

    /// <summary>
    /// Every parameter is optional, so values not bound for this popup stay at their type defaults;
    /// a missing purpose is 0, which shows the buy form.
    /// </summary>
    [Inject]
    private void Init([InjectOptional]CharacterID character, [InjectOptional]Shopping.Categories.CategoryIDs category, [InjectOptional]GameplayCharacterController characterOnScene, [InjectOptional]PopupPuppose purpose, [InjectOptional]System.Action successCallback)
    {
        _successCallback = successCallback;
        _purpose = purpose;
        _category = category;
        _character = character;
        _characterOnScene = characterOnScene;

        // Example: a purpose with value 3 gives 3 % 2 = 1, so the reward form shows and the buy
        // form hides; value 2 does the reverse.
        _formBuy.SetActive((int)_purpose % 2 == 0);
        _formReward.SetActive((int)_purpose % 2 != 0);

        // Stopping the voice group first keeps a line that is already playing from overlapping the
        // new one.
        _soundManager.StopSoundGroup(SoundGroup.Voice);

        // Index 0 for the two BuyAndReward purposes and index 1 otherwise, so voiceLines needs at
        // least two entries.
        _soundManager.PlayVoice(voiceLines[_purpose == PopupPuppose.CharacterBuyAndReward || _purpose == PopupPuppose.FigureBuyAndReward ? 0 : 1]);
    }

    protected override void OnShow(Action callback)
    {
        _soundManager.PlaySfx(showSound);
        base.OnShow(callback);
    }

    protected override void OnHide(Action callback)
    {
        base.OnHide(() =>
        {
            if (callback != null)
            {
                callback();
            }

            // DeclineBuy runs for the two character purposes, which have a character on scene.
            if (!_purchaseSuccess && (_purpose == PopupPuppose.CharacterBuy || _purpose == PopupPuppose.CharacterBuyAndReward))
            {
                _characterOnScene.DeclineBuy();
            }
        });
    }

    private void OnEnable()
    {
        _inappController.OnPurchaseSuccesses += OnPurchaseSuccess;
        _advertismentController.OnClosed += OnAdvertismentClose;
        _advertismentController.OnRewardRecieved += OnAdvertismentRewardRecieved;
        // The report fires on every enable, not only the first.
        _appTimerCounterReporter.ReportFullVersionPopupShowed();
    }

    private void OnDisable()
    {
        _inappController.OnPurchaseSuccesses -= OnPurchaseSuccess;
        _advertismentController.OnClosed -= OnAdvertismentClose;
        _advertismentController.OnRewardRecieved -= OnAdvertismentRewardRecieved;
    }

    private void OnPurchaseSuccess(InAppProduct inappProduct)
    {
        // Set before ClosePopup so that OnHide skips DeclineBuy.
        _purchaseSuccess = true;

        // The character is played only when the config reports it Free after the purchase, and
        // only for the two character purposes; other purposes just close.
        if (_characterConfig.Status(_character) == CharacterStatus.Free)
        {
            if (_purpose == PopupPuppose.CharacterBuy || _purpose == PopupPuppose.CharacterBuyAndReward)
            {
                PlayForCharacter();
            }
        }

        _popupManager.ClosePopup();
    }

    private void OnAdvertismentRewardRecieved(int amount, string tag)
    {
        // ToLower on both sides makes the match case-insensitive; rewards with other tags are
        // ignored.
        if (tag.ToLower() == advertismentRewardedTag.ToLower())
        {
            advertismentRewardRecieved = true;
        }
    }

    private void OnAdvertismentClose(Advertisment.AdType adType)
    {
        // An interstitial close counts as success by itself, while any other ad type needs a
        // matching reward first; only CharacterBuyAndReward then plays for the character, but the
        // popup closes after every ad close.
        if (adType == Advertisment.AdType.Interstitial || advertismentRewardRecieved)
        {
            if (_purpose == PopupPuppose.CharacterBuyAndReward)
            {
                PlayForCharacter();
            }
        }

        _popupManager.ClosePopup();
    }

    private void PlayForCharacter()
    {
        // The success callback runs before the sound and the level load.
        if (_successCallback != null)
        {
            _successCallback();
        }

        _soundManager.PlaySfx("s_rightInteract1");

        GameSettings.Character = _character;
        GameSettings.StartShelfCategory = _category;

        _levelChanger.StartLoadLevel(LevelId.Shop, true);
    }
} 
