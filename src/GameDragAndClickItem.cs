using UnityEngine;

/// <summary>
/// Base for items that act on a drop: a drop on a target runs RightAction, and a failed drop falls
/// back to Target when it accepts the id.
/// </summary>
public class GameDragAndClickItem<T, U> : AbstractDragAndClickItem<T, U>
    where U : AbstractDragAndDropTarget<T>
{
    /// <summary>
    /// The default null makes every failed drop go to WrongAction and back to the origin unless a
    /// subclass supplies a target.
    /// </summary>
    protected virtual U Target { get { return default(U); } }

    protected virtual void RightAction(U target)
    {
    }

    protected virtual void WrongAction()
    {
    }

    protected override void OnTargetPlace(U target)
    {
        RightAction(target);
    }

    protected override void OnTargetPlaceFailed()
    {
        if (Target != null && Target.Compare(_id))
        {
            RightAction(Target);
        }
        else
        {
            WrongAction();
            GoToOriginPos();
        }
    }

    protected override void OnClick()
    {
    }
}
