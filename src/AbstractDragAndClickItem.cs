using UnityEngine;

/// <summary>
/// Drag item that is dropped on a target: on release it looks for a target under its position
/// (OnTargetPlace) or reports a miss (OnTargetPlaceFailed). A release without moving is a click.
/// </summary>
public abstract class AbstractDragAndClickItem<T, U> : AbstractDragItem
    where U : AbstractDragAndDropTarget<T>
{
    /// <summary>
    /// A release closer than this (world units) to where the press began counts as a click.
    /// </summary>
    private const float ClickDistance = 0.1f;

    [SerializeField]
    protected T _id;
    protected Vector3 _originPos;

    private Vector3 _pressPos;

    protected override void Awake()
    {
        base.Awake();
        _originPos = transform.position;
    }

    protected override void StartDrag()
    {
        _pressPos = transform.position;
    }

    protected override void EndDrag()
    {
        if (Vector3.Distance(transform.position, _pressPos) < ClickDistance)
        {
            OnClick();
            return;
        }

        U target = AbstractDragAndDropTarget<T>.FindUnder<U>(transform.position, _id);
        if (target != null)
            OnTargetPlace(target);
        else
            OnTargetPlaceFailed();
    }

    protected virtual void GoToOriginPos()
    {
    }

    protected virtual void OnTargetPlace(U target)
    {
    }

    protected virtual void OnTargetPlaceFailed()
    {
        GoToOriginPos();
    }

    protected virtual void OnClick()
    {
    }
}
