using UnityEngine;
using Zenject;

public class PopupCloseButton : AbstractButton
{
    [Inject]
    private readonly PopupManager _popupManager;

    /// <summary>
    /// Closes the open popup; a window that confirms before closing still asks first.
    /// </summary>
    protected override void ButtonAction()
    {
        _popupManager.ClosePopup();
    }
}
