using UnityEngine;

/// <summary>
/// Base of every button and drag item: the tk2dUIItem on the object reports a press (OnDown ->
/// Presed), a click (OnClick -> Action) and a release (OnRelease -> Released).
/// </summary>
[RequireComponent(typeof(tk2dUIItem))]
[RequireComponent(typeof(BoxCollider))]
public abstract class AbstractToucheObject : MonoBehaviour
{
    private tk2dUIItem _uiItem;
    private Collider _collider;

    /// <summary>
    /// Taken on first use, so it is there even for a subclass whose Awake skips the base one.
    /// </summary>
    public Collider Collider
    {
        get
        {
            if (_collider == null) _collider = GetComponent<Collider>();
            return _collider;
        }
    }

    private tk2dUIItem UIItem
    {
        get
        {
            if (_uiItem == null) _uiItem = GetComponent<tk2dUIItem>();
            return _uiItem;
        }
    }

    public void SetColliderState(bool state)
    {
        Collider.enabled = state;
    }

    protected virtual void Awake()
    {
    }

    protected virtual void OnEnable()
    {
        UIItem.OnDown += Presed;
        UIItem.OnClick += Action;
        UIItem.OnRelease += Released;
    }

    protected virtual void OnDisable()
    {
        // The item may be gone already when the whole object is being destroyed.
        if (UIItem == null) return;

        UIItem.OnDown -= Presed;
        UIItem.OnClick -= Action;
        UIItem.OnRelease -= Released;
    }

    protected abstract void Presed();
    protected abstract void Action();
    protected abstract void Released();
}
