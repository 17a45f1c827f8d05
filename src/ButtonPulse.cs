/*
 * Pulses this object's scale toward scale times one and back, taking time seconds each way,
 * looping forever.
 */
using UnityEngine;
using DG.Tweening;

public class ButtonPulse : MonoBehaviour 
{
    [SerializeField] private float time = 0.5f;
    [SerializeField] private float scale = 1.1f;

    void Start() 
    {
        transform.DOScale( Vector3.one * scale, time).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);	
    }   
}
