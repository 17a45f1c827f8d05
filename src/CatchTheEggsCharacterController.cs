/*
 * Animates the catching character. Happy and Sad fire animator triggers, and the left and right
 * buttons face it by flipping the x scale. Turning is ignored while the basket is moving an egg
 * in. While any popup is open, the animator is frozen.
 */
using UnityEngine;
using Zenject;

public class CatchTheEggsCharacterController : MonoBehaviour
{
	[Inject] PopupManager _popupManager;
	
	[SerializeField] private CatchTheEggsBasketController _basketController;
	[SerializeField] private Animator _animator;

	public void Happy() { _animator.SetTrigger("Happy"); }
	public void Sad() { _animator.SetTrigger("Sad"); }

	public void PressRightButton()
	{
		if (_basketController.EggCatchInProgress == true)
			return;
		
		transform.localScale = new Vector3(-1, 1, 1);
	}

	public void PressLeftButton()
	{
		if (_basketController.EggCatchInProgress == true)
			return;
		
		transform.localScale = new Vector3(1, 1, 1);
	}


	#region PopupOpenCloseAnimationSpeed

	private void OnPopupShow(PopupId popupId)
	{
		_animator.speed = 0;
	}
	
	private void OnPopupClose(PopupId popupId)
	{
		// Speed returns to 1 only when the last open popup has closed.
		if (_popupManager.IsAnyPopupsOpened)
			return;

		_animator.speed = 1;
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

	#endregion
}
