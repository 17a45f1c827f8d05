/*
 * Cupboard drop target. It marks the item as off the tree and tweens it over one second to the
 * position and rotation of homeWps[item.ID], so every item ID must index homeWps.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;



public class CustomCupBoard : CustomTreeGettingObject
{
    [SerializeField]
    public List<Transform> homeWps;

    protected override void ChangeObject(AbstractCustomTreeItem item)
    {
        item.OnTree = false;
        item.HomePosition = homeWps[item.ID].position;
        item.transform.DOKill();
        item.transform.DOMove(item.HomePosition, 1f);
        item.transform.DOLocalRotate(homeWps[item.ID].transform.localRotation.eulerAngles, 1f);
    }
}
