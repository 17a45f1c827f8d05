/*
 * Holds one shelf's eggs and animates its throws. PlaceEggs seats the initial eggs. Each
 * ThrowNewEgg moves a random egg to the hand, then sends it along the throw path while spinning
 * it. When that path tween completes or is killed, a new egg from the scene controller grows back
 * into the same pivot. Every running tween is tracked in _throwTweeners so that popups can pause
 * and resume them together with the animator.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class CatchTheEggsShelf : MonoBehaviour
{
	[Inject] private PopupManager _popupManager;
	[Inject] private CatchTheEggsSceneController _sceneController;
	[Inject] private SoundManager _soundManager;
	
	[SerializeField] private Animator _charAnimator;
	[SerializeField] private List<Transform> _eggsPivots;
	[SerializeField] private Transform _eggHandPivot;
	[SerializeField] private List<Transform> _eggThrowPath;
	private List<CatchTheEggsEggController> _eggs;

	private List<Tweener> _throwTweeners = new List<Tweener>();
	public bool ThrowAnimationInProgress { get; private set; }

	public bool HasEggs => !_eggs.IsNullOrEmpty();
	
	/// <summary>
	/// Each egg is parented to a pivot drawn from _eggsPivots by RemoveRandomItem, then snapped to
	/// it at unit scale.
	/// </summary>
	public void PlaceEggs(List<CatchTheEggsEggController> eggs)
	{
		_eggs = eggs;
		
		_eggs.ForEach(egg =>
		{
			var pivot = _eggsPivots.RemoveRandomItem();
			egg.transform.SetParent(pivot);
			egg.transform.localPosition = Vector3.zero;
			egg.transform.localScale = Vector3.one;
		});
	}

	public void AddNewEggToPlace(CatchTheEggsEggController newEgg, Transform pivot)
	{
		newEgg.transform.SetParent(pivot);
		newEgg.transform.localPosition = Vector3.zero;
		// The new egg starts at zero scale. It joins _eggs only when the 0.3 s grow tween
		// completes, so HasEggs and the thrower can't pick it while it grows.
		newEgg.transform.localScale = Vector3.zero;
		
		newEgg.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutSine).OnComplete(() =>
		{
			_eggs.Add(newEgg);
		});
	}

	public void ThrowNewEgg()
	{
		MoveEggToHand();
	}

	private void MoveEggToHand()
	{
		_charAnimator.SetTrigger("prepareEgg");
		// While this flag is set, the scene controller skips this shelf.
		ThrowAnimationInProgress = true;

		var eggToThrow = _eggs.RemoveRandomItem();
		
		// The egg moves 5 units toward negative z. newPos keeps that z, so the move to the hand
		// happens in x and y only, at 15 units per second.
		eggToThrow.transform.position -= Vector3.forward * 5f;
		var newPos = new Vector3(_eggHandPivot.position.x, _eggHandPivot.position.y, eggToThrow.transform.position.z);
		Tweener moveEggToHandTweener = null;
		// The tweener is captured in a local variable so its own callback can remove it from the
		// tracked list.
		moveEggToHandTweener = eggToThrow.transform.DOMove(newPos, 15f).SetSpeedBased().SetEase(Ease.Linear).OnComplete(() =>
		{
			ThrowNewEggAnimation(eggToThrow);
			_throwTweeners.Remove(moveEggToHandTweener);
		});
		_throwTweeners.Add(moveEggToHandTweener);
	}

	private void ThrowNewEggAnimation(CatchTheEggsEggController egg)
	{
		_charAnimator.SetTrigger("throwEgg");
		_soundManager.PlaySfx("s_flyegg", string.Empty);
		
		var completeCallbackCalled = false;
		// The flag is cleared once the throw starts, so this shelf can be chosen again while the
		// egg is in flight.
		ThrowAnimationInProgress = false;
		
		Tweener throwEggRotateTweener = null;
		// The spin adds 180 degrees every 0.75 s without end, and its direction follows the sign
		// of x. An egg at x = -2 turns by -180 degrees each loop.
		throwEggRotateTweener = egg.transform.DORotate(Vector3.forward * 180 * Mathf.Sign(egg.transform.position.x), 0.75f).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear).OnKill(() =>
		{
			_throwTweeners.Remove(throwEggRotateTweener);
		});
		_throwTweeners.Add(throwEggRotateTweener);
		
		Tweener throwEggTweener = null;
		throwEggTweener = egg.transform
				.DOPath(_eggThrowPath.Select(obj => obj.position).ToArray(), 11f, pathMode: PathMode.Full3D).SetSpeedBased().SetEase(Ease.InSine)
				.OnComplete(() =>
				{
					// With DOTween's default auto-kill, OnKill also fires after OnComplete. This
					// flag stops a second replacement egg from being added.
					if(completeCallbackCalled) return;
					egg.Crush();
					// The thrown egg was never reparented, so its parent is still the pivot it
					// left, and the replacement fills that pivot.
					AddNewEggToPlace(_sceneController.GetNewEgg(), egg.transform.parent);

					completeCallbackCalled = true;
					_throwTweeners.Remove(throwEggTweener);
				})
				.OnKill(() =>
				{
					if(completeCallbackCalled) return;
					// A throw that is killed early still refills the pivot, but doesn't crush the
					// egg.
					AddNewEggToPlace(_sceneController.GetNewEgg(), egg.transform.parent);
					
					completeCallbackCalled = true;
					_throwTweeners.Remove(throwEggTweener);
				});
		
		_throwTweeners.Add(throwEggTweener);
	}

	private void OnPopupShow(PopupId popupId)
	{
		var tweeners = _throwTweeners.Select(obj => obj).Where(obj2 => obj2 != null).ToList();
		tweeners.ForEach(obj => { obj.Pause(); });
		_charAnimator.speed = 0.0f;
	}
	
	private void OnPopupClose(PopupId popupId)
	{
		// Playback resumes only after the last open popup has closed.
		if(_popupManager.IsAnyPopupsOpened)
			return;
		
		var tweeners = _throwTweeners.Select(obj => obj).Where(obj2 => obj2 != null).ToList();
		tweeners.ForEach(obj => { obj.Play(); });
		_charAnimator.speed = 1.0f;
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
}
