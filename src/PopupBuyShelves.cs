/*
 * Shelves purchase popup that plays an effect, the show sound and a voice line when shown, and
 * closes itself when any in-app purchase succeeds while it is enabled.
 */
using UnityEngine;
using Zenject;
using Store;
using System;

public class PopupBuyShelves : PopupScreenWindow
{
    [Inject]
    private InAppController _inappController;
    [Inject]
    private PopupManager _popupManager;

    [SerializeField]
    private string showSound = "s_popupShow1";
    [SerializeField]
    private string voiceLine = "v_d_goodChoice1";
    [SerializeField]
    private string showSfx = "s_badInteract1";

    protected override void OnShow(Action callback)
    {
        _soundManager.PlaySfx(showSfx);
        _soundManager.PlaySfx(showSound);
        _soundManager.PlayVoice(voiceLine);
        base.OnShow(callback);
    }

    private void OnPurchaseSuccess(InAppProduct inappProduct)
    {
        _popupManager.ClosePopup();
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so only an enabled popup closes on a purchase.
        _inappController.OnPurchaseSuccesses += OnPurchaseSuccess;
    }

    private void OnDisable()
    {
        _inappController.OnPurchaseSuccesses -= OnPurchaseSuccess;
    }
}
