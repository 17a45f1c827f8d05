/*
 * A button whose press asks the injected popup manager to show the popup type chosen in the
 * inspector.
 */
using UnityEngine;
using Zenject;

public class OpenPopupRate : AbstractButton
{
	[SerializeField]
	[Inject]
	private PopupManager _popupManager;

	[SerializeField] private PopupId _popupType;

	protected override void ButtonAction()
	{
		_popupManager.ShowPopup(_popupType);
	}
}
