/*
 * Tree drop target. After killing the item's tweens, it sends garland IDs 14, 7, 12 and 4 to
 * garalndsWp slots 0 to 3, and slots 2 and 3 also set the rotation. Any other item stays where it
 * was dropped and starts an endless sway. In every case it records HomePosition and marks the item
 * as on the tree.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class CustomTree : CustomTreeGettingObject
{
    [SerializeField]
    private List<Transform> garalndsWp;

    protected override void ChangeObject(AbstractCustomTreeItem item)
    {
        Debug.Log("Tree getting toy!");
        item.transform.DOKill();

        switch (item.ID)
        {
            case 14 :
                Debug.Log("IT'S A GARLAND OK!");
                item.HomePosition = garalndsWp[0].position;
                item.transform.DOMove(garalndsWp[0].position, 1f);
                break;
            case 7:
                item.HomePosition = garalndsWp[1].position;
                item.transform.DOMove(garalndsWp[1].position, 1f);
                break;
            case 12:
                item.HomePosition = garalndsWp[2].position;
                item.transform.DOMove(garalndsWp[2].position, 1f);
                item.transform.DOLocalRotate(garalndsWp[2].localEulerAngles, 1f);
                break;
            case 4:
                item.HomePosition = garalndsWp[3].position;
                item.transform.DOMove(garalndsWp[3].position, 1f);
                item.transform.DOLocalRotate(garalndsWp[3].localEulerAngles, 1f);
                break;

            default:
                // The magnitude lies between 2 and 6 degrees. Mathf.Sign(0) is 1, so the sign is
                // negative only when the draw is -1, one time in three.
                var Amplituda = Random.Range(6f, 2f) * Mathf.Sign(Random.Range(-1, 2));
                // For swaying toys the drop point itself becomes the home position.
                item.HomePosition = item.transform.position;
                // First rotates to z = A, then keeps adding -2A and going back. For A = 4 it
                // swings between 4 and -4 degrees forever.
                item.transform.DOLocalRotate(new Vector3(0, 0, Amplituda), 1f).OnComplete(() =>
                {
                    item.transform.DOLocalRotate(new Vector3(0, 0, Amplituda) * -2f, Random.Range(2f, 2.5f), RotateMode.LocalAxisAdd)
                        .SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
                });
                break;
        }
        item.OnTree = true;
    }
}
