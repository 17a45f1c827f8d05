using DG.Tweening;
using UnityEngine;

/// <summary>
/// Drag item placed on a target: on release FindTarget looks for one; when it finds none the item
/// slides back to its origin (local position) and can't be dragged until it is there.
/// </summary>
public abstract class AbstractDragAndDropItem<T, U> : AbstractDragItem
    where U : AbstractDragAndDropTarget<T>
{
    private const float GoToOriginTime = .3f;

    [SerializeField]
    protected T _id;

    private Vector3 _startLocalPos;

    protected override void Awake()
    {
        base.Awake();
        _startLocalPos = transform.localPosition;
    }

    protected virtual Vector3 GetOriginPos()
    {
        return _startLocalPos;
    }

    protected override void StartDrag()
    {
    }

    protected override void EndDrag()
    {
        if (!FindTarget()) GoToOriginPos();
    }

    /// <summary>
    /// Places the item on a target under it; false when there is none.
    /// </summary>
    protected abstract bool FindTarget();

    protected virtual void GoToOriginPos()
    {
        DragEnabled = false;
        transform.DOLocalMove(GetOriginPos(), GoToOriginTime).OnComplete(GoToOriginPosEnd);
    }

    protected virtual void GoToOriginPosEnd()
    {
        DragEnabled = true;
    }

    protected virtual void OnTargetPlace(U target)
    {
    }
}
