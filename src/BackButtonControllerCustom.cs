/*
 * Handles the back button by ignoring it during scene loads, closing an open popup first, then
 * pressing the back button or the close-app button.
 */
using UnityEngine;
using Zenject;

public class BackButtonControllerCustom : BackButtonController
{
    [Inject]
    private LevelChanger _levelChanger;

    protected override void OnBackButtonPressed()
    {
        if (this._isSceneLoading)
        {
            return;
        }
        if (this._popupManager.IsAnyPopupsOpened)
        {
            this._popupManager.ClosePopup(null);
            return;
        }
        if (this._backButton != null)
        {
            // If the pref is 1 and the level is Shop, the back click is skipped and control falls
            // through to the close-app button.
            if (PlayerPrefs.GetInt("BackButtonLock") != 1 || _levelChanger.CurrentLevel != LevelId.Shop)
            {
                this._backButton.SimulateClick();
                return;
            }
        }
        if (this._closeAppButton != null)
        {
            this._closeAppButton.SimulateClick();
        }
    }
}
