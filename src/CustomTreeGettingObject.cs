/*
 * Base for drop targets. SetItem makes the item a child of the target, then lets the subclass
 * place it through ChangeObject.
 */
using UnityEngine;

public abstract class CustomTreeGettingObject : MonoBehaviour
{
    public void SetItem(Transform obj, AbstractCustomTreeItem item)
    {
        obj.SetParent(transform);
        ChangeObject(item);
    }

    protected abstract void ChangeObject(AbstractCustomTreeItem item);
}
