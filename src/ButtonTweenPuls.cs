/*
 * Pulses the object between scale 1 and 1.1 forever, shrinks it to 0.9 on press, and restores it
 * on release before pulsing again.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class ButtonTweenPuls : MonoBehaviour
{
	[SerializeField] tk2dUIItem uiItem;

	[Inject] private Store.InAppDictionary _inappDictionary;
	
	private void Awake()
	{
		uiItem.OnDown += TweenPress;
		uiItem.OnRelease += TweenRelease;
	}

	private void Start()
	{
		StartPuls();
	}

	void StartPuls()
	{
		transform.DOScale(1.1f, 0.7f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
	}

	void TweenPress()
	{
		// DOKill stops the endless pulse first so the two tweens do not fight over the scale.
		transform.DOKill();
		transform.DOScale(0.9f, 0.1f);
	}

	void TweenRelease()
	{
		transform.DOKill();
		transform.DOScale(1f, 0.1f).OnComplete(() =>
		{
			StartPuls();
		});
	}
}
