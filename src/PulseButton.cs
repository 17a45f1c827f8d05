/*
 * Scales the object to _power on every axis over half a second and back again, looping forever.
 */
using DG.Tweening;
using UnityEngine;

public class PulseButton : MonoBehaviour
{
	[SerializeField] private float _power;

	private void Awake()
	{
		this.transform.DOScale(new Vector3(_power, _power, _power), 0.5f)
			.SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
	}
}
