/*
 * Plain toy. A failed drop tweens it back to HomePosition over one second. A successful drop hands
 * it to the target's SetItem, which places it.
 */
using DG.Tweening;
using UnityEngine;

public class CustomTreeToy : AbstractCustomTreeItem
{

    protected override void ItemReturn()
    {
        transform.DOMove(HomePosition, 1f);
    }

    protected override void ItemSet(CustomTreeGettingObject obj)
    {
        obj.SetItem(transform, this);
    }

    public override void SetToy(bool onTree,Vector3 setPositon,Transform parent)
    {
        this.onTree = onTree;
        transform.SetParent(parent);
        if (onTree)
        {
            // Toys that spawn on the tree start with zero local rotation, and cupboard toys keep
            // their prefab rotation.
            transform.localRotation=Quaternion.Euler(Vector3.zero);
            
        }
        transform.localPosition = setPositon;
        // The world position after parenting becomes the point a failed drop returns to.
        HomePosition = transform.position;
        transform.localScale = transform.parent.localScale;
    }

    /// <summary>
    /// Editing stops by switching off both this item's UI item and the tk2dUIDragItem on the same
    /// object.
    /// </summary>
    public override void DisableEditing()
    {
        base.DisableEditing();
        uiItem.enabled = false;
        GetComponent<tk2dUIDragItem>().enabled = false;
    }
}
