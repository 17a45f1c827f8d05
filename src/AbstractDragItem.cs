/*
 * Base for draggable touch objects. A press sets the drag flag and calls StartDrag, and a release
 * clears it and calls EndDrag. While the flag is set, Update calls OnDrag every frame, and a tap's
 * Action does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIItem))]
[RequireComponent(typeof (BoxCollider))]
[RequireComponent(typeof (tk2dUIDragItem))]
public abstract class AbstractDragItem : AbstractToucheObject
{
    protected tk2dUIDragItem _dragItem;
    private bool _isDrag;
    private bool _isDragAvalibal = true;

    public virtual bool DragEnabled
    {
        get
        {
            return _isDragAvalibal;
        }
        // Needs Awake to have run first, since _dragItem is assigned there; the flag, the collider
        // and the drag component always change together.
        set
        {
            _isDragAvalibal = value;

            Collider.enabled = value;
            _dragItem.enabled = value;
        }
    }

    public bool IsDrag
    {
        get { return _isDrag; }
        set { _isDrag = value; }
    }

    protected virtual void Awake()
	{
		base.Awake ();
		_dragItem = transform.GetComponent<tk2dUIDragItem> ();
	}

	protected override void Presed()
	{
        _isDrag = true;
        StartDrag();
    }

    protected override void Action()
	{
        
    }

	protected override void Released()
	{
        _isDrag = false;
        EndDrag();
    }

    protected abstract void StartDrag();
    protected abstract void EndDrag();

    protected virtual void Update()
    {
        if (_isDrag)
            OnDrag();
    }

    protected virtual void OnDrag()
	{
    }
}
