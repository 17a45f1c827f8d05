/*
 * Adds an endless head sway to the base behavior. The head turns +10 degrees on z over 2.5 s, then
 * -10 degrees over 2.5 s, each relative to its current angle. Each 5 s cycle ends where it began,
 * and the callbacks then start the next one.
 */
using DG.Tweening;
using UnityEngine;

public class MMKaramelkaCharacterController : BaseCharacterController
{
    protected override void Start()
    {
        base.Start();
        HeadSway();
    }

    private void HeadSway()
    {
        head.DOLocalRotate(Vector3.forward * 10, 2.5f, RotateMode.LocalAxisAdd)
            .SetEase(Ease.OutSine)
            .OnComplete(() =>
            {
                head.DOLocalRotate(Vector3.forward * -10, 2.5f, RotateMode.LocalAxisAdd)
                    .SetEase(Ease.OutSine)
                    .OnComplete(() =>
                    {
                        HeadSway();
                    });
            });
    }
}
