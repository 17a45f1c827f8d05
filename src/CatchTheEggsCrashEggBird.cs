/*
 * Plays a bird sound, then faces and flies at 15 units per second to height 9 and an x of 7 to
 * 10.24 on the side opposite its start. It destroys itself on arrival.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class CatchTheEggsCrashEggBird : MonoBehaviour
{
	[Inject] SoundManager _soundManager;
	
    void Start()
    {
		_soundManager.PlaySfx("s_bird");

        var destincation = new Vector3
	    (
		    Random.Range(7f, 10.24f) * -1f * Mathf.Sign(transform.position.x), 9, // координаты тачки назначения
		    transform.position.z
	    );

        transform.rotation = Quaternion.LookRotation(destincation - transform.position, Vector3.up); // поворачиваем в сторону тачки назначения

        transform.DOMove(destincation, 15).SetSpeedBased().SetEase(Ease.Linear).OnComplete(() => Destroy(gameObject));
		
    }
}
