/*
 * Home button for the shopping level that may show an interstitial ad before leaving. If nothing
 * has been purchased, it tries to show an available interstitial and loads the level only when
 * that ad closes; otherwise it loads at once. When leaving the Shop level, the current character's
 * cycle entry is marked as exited without finishing.
 */
using UnityEngine;
using Zenject;

public class ShoppingHomeButton : LevelChangerButton
{
    [Inject]
    private Store.InAppDictionary _inappDictionary;
    [Inject]
    private CycleCharacterConfigHolder _cycleHolder;
    [Inject]
    private AdvertismentController _advertismentController;
    [Inject]
    private LevelChanger _levelChanger;

    protected override void ButtonAction()
    {
        // Subscribed on each press; LoadLevel and OnDisable remove it again.
        _advertismentController.OnClosed += OnAdvertismentClose;

        var purchased = _inappDictionary.IsAnyPurchased();
        var adShown = false;

        if (!purchased)
        {        
            if (_advertismentController.IsAvailable(Advertisment.AdType.Interstitial))
            {
                adShown = _advertismentController.Show(Advertisment.AdType.Interstitial);
            }
        }
        
        // Without an ad the level loads at once; after an ad the close handler loads it.
        if (!adShown) LoadLevel();

        // Turning the collider off blocks a second press while an ad or load is pending.
        Collider.enabled = false;
    }

    private void OnAdvertismentClose(Advertisment.AdType adType)
    {
        // Closes of other ad types are ignored.
        if (adType == Advertisment.AdType.Interstitial)
        {
            LoadLevel();
        }
    }

    protected override void LoadLevel()
    {
        if (_levelChanger.CurrentLevel == LevelId.Shop)
        {
            // Find returns null when no cycle entry has the current character, and the next line
            // would then throw.
            var character = _cycleHolder.CurrentGameplayCycle.CycleCharactersConfig.Find(obj => obj.Character == GameSettings.Character);
            character.State = CycleCharacterConfigState.ExitWithoutFinish;
        }

        base.LoadLevel();

        _advertismentController.OnClosed -= OnAdvertismentClose;
    }

    protected override void OnDisable()
    {
        _advertismentController.OnClosed -= OnAdvertismentClose;

        base.OnDisable();
    }
}
